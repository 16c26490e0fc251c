/*
 * Opens a popup with the character selection list and passes the chosen id or a cancel on to
 * callbacks the caller supplies. OpenWindow stores the callbacks and starts a coroutine. The
 * coroutine builds the popup and its content, waits until the list is laid out, and only then
 * opens the popup. CloseWindow closes the popup and drops the reference to it.
 */
namespace Home
{
    using System.Collections;
    using System.Collections.Generic;
    using TalsaRa;
    using UnityEngine;

    public class CharacterSelectWindow : MonoBehaviourExtend
    {
        [SerializeField]
        private CharacterSelectContent _contentPrefab;

        private DalnomexCommonWindowBase _selectPopup;

        private CharacterSelectContent _content;

        public System.Action<string> SelectAction { get; set; }

        public System.Action CancelAction { get; set; }

        public void OpenWindow(GameObject parent, System.Action<string> onSelect, System.Action onCancel = null, CharacterSelectCell.ViewType viewType = CharacterSelectCell.ViewType.INTIMACY, List<string> favList = null)
        {
            SelectAction = onSelect;
            CancelAction = onCancel;
            StartCoroutine(_OpenWindow(parent, viewType, favList));
        }

        /// <summary>
        /// Needs the popup that _OpenWindow created. After this call _selectPopup is null, so a
        /// second call throws NullReferenceException.
        /// </summary>
        public void CloseWindow()
        {
            _selectPopup.Close();
            _selectPopup = null;
        }

        private IEnumerator _OpenWindow(GameObject parent, CharacterSelectCell.ViewType viewtype, List<string> favList)
        {
            _selectPopup = DalnomexCommonWindowBase.CreateCommonWindow(parent);
            // The single close button calls _OnCancel. Closing the window itself is left to the
            // caller's cancel handling.
            _selectPopup.SetWindowSize<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.WindowSize.SIZE_WEB)
                .SetTitle<DalnomexCommonWindowBase>(Localize.Get("charaselectpopup.label.title"))
                .AddButton<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE, _OnCancel);
            _content = Instantiate(_contentPrefab);
            // The team menu is anchored to the popup's base sprite, so it follows the popup's
            // frame.
            _content.SetupCharacterList<CharacterSelectCell>(_selectPopup.baseSprite.gameObject, _OnSelect, viewtype, favList);
            _selectPopup.AddContents<DalnomexCommonWindowBase>(_content.gameObject);
            // The popup opens only after the content reports that the scroll position has been
            // reset.
            yield return StartCoroutine(_content.WaitForListReposition());
            _selectPopup.Open();
        }

        private void _OnSelect(string charaId)
        {
            // Both handlers read the current property values, so callbacks swapped after
            // OpenWindow are the ones that get called.
            if (SelectAction != null)
            {
                SelectAction(charaId);
            }
        }

        private void _OnCancel()
        {
            if (CancelAction != null)
            {
                CancelAction();
            }
        }
    }
}
