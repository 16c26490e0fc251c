#if INCLUDE_NETWORK_DALNOMEX
using UnityEngine;
using System;
using Network;
using TalsaRa;

namespace Home.GiftBox
{
    public class GiftComfirmWindow : MonoBehaviourExtend
    {
        private DalnomexCommonWindowBase _window;
        public Action<bool> OnClose;

        private event Action<bool> onChangedBusy;

        private GiftBoxDisplay _display
        {
            get { return GetComponentInParent<GiftBoxDisplay>(); }
        }

        private void Start()
        {
            onChangedBusy += _display.SetBusy;
        }

        public static void CreateWindow(GameObject parent, Action<bool> onClose)
        {
            DalnomexCommonWindowBase window = DalnomexCommonWindowBase.CreateCommonWindow(parent);

            GiftComfirmWindow confirmWindow = window.AddComponent<GiftComfirmWindow>();
            confirmWindow.OnClose = onClose;
            confirmWindow._window = window;
            window.baseSprite.depth = -3;
            window.isShowCloseButton = false;

            window.SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S)
                .SetTitle(Localize.Get("giftbox.warning_other_platform.title"))
                .SetMessage(Localize.Get("giftbox.warning_other_platform.message"));

            //--------------------------------------------------
            // ボタン
            //--------------------------------------------------
            DalnomexWindowButton cancel = DalnomexWindowButton.CreateWindowButton(window.gameObject);
            cancel.SetButtonColor(DalnomexWindowButton.ButtonColor.GRAY);
            cancel.Setup(window.baseSprite.cachedTransform,
                DalnomexWindowButton.ButtonSide.DOUBLE_LEFT,
                Localize.Get("ui.popup.cancel"),
                () => { confirmWindow.Close(false); });

            DalnomexWindowButton ok = DalnomexWindowButton.CreateWindowButton(window.gameObject);
            ok.SetButtonColor(DalnomexWindowButton.ButtonColor.ORANGE);
            ok.Setup(window.baseSprite.cachedTransform,
                DalnomexWindowButton.ButtonSide.DOUBLE_RIGHT,
                Localize.Get("ui.popup.ok"),
                () => { confirmWindow.Close(true); });

            window.AddButton(cancel);
            window.AddButton(ok);
            //--------------------------------------------------

            confirmWindow.Open();
        }

        public void Open()
        {
            if (_window != null) {
                _window.Open();
            }
        }

        public void Close(bool enable)
        {
            if (_window != null) {
                _window.Close();
                _window.OnCloseAction = () => _DestoryWindow();
            }

            InvokeExtension.InvocationHelper.InvokeSafe(OnClose, enable);
            InvokeExtension.InvocationHelper.InvokeSafe(onChangedBusy, false);
        }

        private void _DestoryWindow()
        {
            Destroy(gameObject);
        }
    }
}
#endif
