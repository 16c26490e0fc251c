/*
 * Routes taps on the my-page control buttons to the linked MypageDisplay according to the
 * serialized button type. It switches view mode, returns to the top view, changes the centre
 * character or opens the VR mode popup. Enabled and Disable also tint the button's own sprite,
 * fully opaque when enabled and faded when disabled.
 */
using TalsaRa;
using System.Collections;
using UnityEngine;

namespace Home.Mypage
{
    public class MypageDisplayButton : DalnomexButtonBase
    {
        public enum ButtonType
        {
            NONE = 0,
            VIEW_MODE_CHANGE = 1,   // ビューモード切り替え
            BACK = 2,               // トップモードに戻る
            CHARACTER_CHANGE = 3,
            VR = 4, // VRモード
            ANDROID_BACK = 5, // アンドロイドの戻るボタン
        }

        [SerializeField] private ButtonType _type;
        [SerializeField] private MypageDisplay _disp;

        /// <summary>
        /// This sprite may be absent from the object, which is why Enabled and Disable both check
        /// it for null.
        /// </summary>
        private UISprite _btnSprite;

        protected override void OnAwake()
        {
            _btnSprite = GetComponent<UISprite>();
        }

        protected override void OnClickPreTask()
        {
            // When a click callback is assigned, the type-based action is skipped entirely. NONE
            // and ANDROID_BACK fall to the default case and do nothing here.
            if (_onClick != null)
            {
                return;
            }

            switch (_type)
            {
                case ButtonType.VIEW_MODE_CHANGE:
                    StartCoroutine(ViewModeChange());
                    break;

                case ButtonType.BACK:
                    _disp.ChangeViewMode(MypageDisplay.ViewMode.TOP);
                    break;

                case ButtonType.CHARACTER_CHANGE:
                    StartCoroutine(_disp.ChangeCenterCharacter());
                    break;

                case ButtonType.VR:
                    _disp.CreateVRModeSelectPopup();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The tutorial popup is shown first, and the switch to VIEW mode waits until the popup
        /// reports it is no longer showing.
        /// </summary>
        private IEnumerator ViewModeChange()
        {
            _disp.popupTutorial.Show(PopupTutorialType.MYPAGE_CHANGE_VIEW);
            yield return new WaitUntil(() => !_disp.popupTutorial.isShowing);
            _disp.ChangeViewMode(MypageDisplay.ViewMode.VIEW);
        }

        public override void Enabled()
        {
            base.Enabled();
            if (_btnSprite != null)
            {
                _btnSprite.color = Color.white;
            }
        }

        public override void Disable()
        {
            base.Disable();
            if (_btnSprite != null)
            {
                // The white tint keeps the sprite's colours and drops its opacity to 30%.
                _btnSprite.color = new Color(1, 1, 1, 0.3f);
            }
        }
    }
}
