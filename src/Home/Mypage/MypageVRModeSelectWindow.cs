/*
 * Common-style window that hosts the VR mode select content. OnAwake builds the content and sets
 * both of its buttons to call Close. SetContent then appends the caller's actions to those
 * delegates, so on a click Close is invoked before the caller's action.
 */
using UnityEngine;

namespace Home.Mypage {
    /**
     *	@brief	MyPage VRモード選択用ウィンドウ
     */
    public class MypageVRModeSelectWindow : DalnomexCommonWindowBase
    {
        #region インスタンス変数
        private MypageVRModeSelectContent _content;
        #endregion

        #region 作成
        static public MypageVRModeSelectWindow Create(GameObject parent)
        {
            return Create<MypageVRModeSelectWindow>(parent);
        }

        // 作成時
        override protected void OnAwake()
        {
            base.OnAwake();
            isShowCloseButton = false;
            this.SetTitle<DalnomexCommonWindowBase>(Localize.Get("mypage.popup.vr_select"))
                .SetWindowSize<DalnomexCommonWindowBase>(WindowSize.SIZE_M)
                .AddButton<DalnomexCommonWindowBase>(ButtonType.SINGLE_CLOSE, Close);

            // コンテンツ
            {
                _content = MypageVRModeSelectContent.Create(gameObject);
                // Plain assignment replaces any earlier handler. SetContent relies on these
                // handlers already being in place, because it only appends with +=.
                _content.onMypageVRButtonClick = Close;
                _content.onVrKaraokeButtonClick = Close;
            }
        }

        public void SetContent(System.Action onMypageVRButtonClick, System.Action onVrKaraokeButtonClick)
        {
            // += keeps Close in the delegate, so passing null leaves Close as the only handler.
            _content.onMypageVRButtonClick += onMypageVRButtonClick;
            _content.onVrKaraokeButtonClick += onVrKaraokeButtonClick;
        }
        #endregion
    }
}
