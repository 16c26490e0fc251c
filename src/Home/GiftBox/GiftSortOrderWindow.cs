/*
 * Wraps the sort panel in a common window with a single bottom button that closes it. Create
 * clones the prefab under parent and builds the window, and Open only shows it. Closing passes the
 * shared sort option to the registered listener, raises OnClose and sends false to the parent gift
 * box display's busy handler.
 */
namespace Home.GiftBox
{
    using System;
    using TalsaRa;
    using UnityEngine;
    using TalsaRa.InvokeExtension;

    public class GiftSortOrderWindow : MonoBehaviourExtend
    {
        const string PREFAB_PATH = "Prefabs/Window/GiftBox/GiftSortOrderWindow";

        DalnomexCommonWindowBase _window;
        GiftSortOrderContents _contents;
        Action<GiftSortOption> _onFinished;

        public Action OnClose;

        private event Action<bool> onChangedBusy;

        /// <summary>
        /// Looked up through the parent hierarchy on every access, not cached.
        /// </summary>
        GiftBoxDisplay _display { get { return GetComponentInParent<GiftBoxDisplay>(); } }

        void Start()
        {
            // Subscribes the display's SetBusy to the busy event, which Close raises with false.
            this.onChangedBusy += _display.SetBusy;
        }

        public static GiftSortOrderWindow Create(GameObject parent)
        {
            GiftSortOrderWindow win = UnityEngine.Object.Instantiate<GiftSortOrderWindow>(Resources.Load<GiftSortOrderWindow>(PREFAB_PATH));

            win.AddChildWithLocalTransform(win.gameObject, parent);

            // The common window is created under the same parent as this object, not under this
            // object.
            win._CreateWindow(parent);

            return win;
        }

        void _CreateWindow(GameObject parent)
        {
            string btnName = Localize.Get("giftbox.sort_order_window.btn_name");

            //window
            _window = DalnomexCommonWindowBase.CreateCommonWindow(parent);
            _window.isShowCloseButton = false;
            _window
                .SetTitle(Localize.Get("giftbox.sort_order_window.title"))
                .SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_M, 780)
                .AddButton(_CreateButton(_window, btnName, () =>
                {
                    Close();
                    return;
                }));

            // The contents go under the window's base sprite, and they must exist before
            // SetContentsAnchor reads _contents.
            _CreateContent(_window.baseSprite.gameObject);
            // content位置決め
            _window.SetContentsAnchor(_contents.gameObject);
        }

        void _CreateContent(GameObject parent)
        {
            _contents = GiftSortOrderContents.Create(parent);
        }

        public void Open()
        {
            _window.Open();
        }

        public void Close()
        {
            if (_window != null)
            {
                _window.Close();
                // This window's own game object is destroyed from the window's close callback.
                _window.OnCloseAction = delegate ()
                {
                    if (gameObject != null)
                    {
                        GameObject.Destroy(gameObject);
                    }
                };
            }

            OnClose.InvokeSafe();
            // Listeners receive the static shared option, so they see whatever the panel last
            // stored.
            _onFinished.InvokeSafe(GiftSortOrderContents.GetGiftSortOption());

            this.onChangedBusy.InvokeSafe(false);
        }

        public void RegiserOnSortOptionListener(Action<GiftSortOption> onFinished)
        {
            // This is an assignment, so a later registration replaces the earlier listener.
            this._onFinished = onFinished;
        }

        DalnomexWindowButton _CreateButton(DalnomexCommonWindowBase window, string useBtnName, Action onClick)
        {
            DalnomexWindowButton helpTipsBtn = DalnomexWindowButton.CreateWindowButton(window.gameObject);
            helpTipsBtn.SetButtonColor(DalnomexWindowButton.ButtonColor.ORANGE);
            helpTipsBtn.Setup(window.baseSprite.cachedTransform, DalnomexWindowButton.ButtonSide.SINGLE_BOTTOM, useBtnName, onClick);
            return helpTipsBtn;
        }
    }
}
