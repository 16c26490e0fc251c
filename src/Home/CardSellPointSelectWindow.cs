/*
 * Shows the sell payout choice in a medium common window. OpenWindow stores the submit and input
 * callbacks, builds the window with cancel and OK buttons, instantiates the content from the
 * prefab, fills it, and calls the input callback with false before opening. OK forwards whether
 * coin is chosen, and CloseWindow calls the input callback with true before closing. GetPrice
 * reads _content, so it is valid only after OpenWindow has run.
 */
using System;
using UnityEngine;

namespace Home
{
    public class CardSellPointSelectWindow : MonoBehaviour
    {
        [SerializeField]
        private CardSellPointSelectContent _contentPrefab;

        private DalnomexCommonWindowBase _window;
        private CardSellPointSelectContent _content;

        private Action<bool> _onSubmit;
        private Action<bool> _setEnableInputAction;

        public void OpenWindow(GameObject parent, int luna, Tuple<int, bool> point, Action<bool> onSubmit, Action<bool> SetEnableInputAction)
        {
            _onSubmit = onSubmit;
            _setEnableInputAction = SetEnableInputAction;

            // A new window and content are made on each open; the fields point to the latest pair.
            _window = DalnomexCommonWindowBase.CreateCommonWindow(parent);
            _window
                .SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_M)
                .SetTitle(Localize.Get("home.card_sell.select.title"))
                .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, CloseWindow)
                .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, OnSubmit);

            _content = Instantiate(_contentPrefab);
            _content.SetView(luna, point);
            _window.AddContents(_content.gameObject);

            _setEnableInputAction(false);

            _window.Open();
        }

        private void OnSubmit()
        {
            if (_onSubmit != null)
            {
                // The window is not closed here; the submit handler decides when to call
                // CloseWindow.
                _onSubmit(_content.IsSelectPoint);
            }
        }

        public void CloseWindow()
        {
            // Calls the input callback with true before closing, which is the counterpart of the
            // false call made in OpenWindow.
            _setEnableInputAction(true);
            _window.Close();
        }

        public int GetPrice(bool isPoint)
        {
            return _content.GetPrice(isPoint);
        }
    }
}
