/*
 * Shows the favorite character picker inside a common popup: a coroutine sizes and titles the
 * window, wires onCancel to its single close button, fills a content instance from the prefab with
 * the ids and onSelect, and opens the popup only after the list has repositioned.
 */
using TalsaRa;
using Network;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Home
{
	public class FavoriteCharacterSelectWindow : MonoBehaviourExtend
	{
		[SerializeField]
		private FavoriteCharacterSelectContent _contentPrefab;

		private DalnomexCommonWindowBase _selectPopup = null;
		private FavoriteCharacterSelectContent _content = null;

		public void OpenWindow(GameObject parent, List<string> idList, Action<string> onSelect, Action onCancel)
		{
			StartCoroutine(_OpenWindow(parent, idList, onSelect, onCancel));
		}

		private IEnumerator _OpenWindow(GameObject parent, List<string> idList, Action<string> onSelect, Action onCancel)
		{
			var selectPopup = DalnomexCommonWindowBase.CreateCommonWindow(parent);

			_selectPopup = selectPopup;

			_selectPopup.SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_WEB)
			.SetTitle(Localize.Get("charaselectpopup.label.title"))
			.AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE, onCancel);

			_content = UnityEngine.Object.Instantiate(_contentPrefab);
			_content.SetupCharacterList<CharacterSelectCell>(idList, onSelect);
			_content.SetupTeamMenu(_selectPopup.baseSprite.gameObject);


			_selectPopup.AddContents(_content.gameObject);
			// Open runs only after this nested coroutine completes, so the list layout is settled
			// before the window appears.
			yield return StartCoroutine(_content.WaitForListReposition());
			_selectPopup.Open();
		}

		/// <summary>
		/// Usable as soon as OpenWindow returns, since StartCoroutine runs _OpenWindow up to its
		/// first yield and _selectPopup is set before that.
		/// </summary>
		public void CloseWindow()
		{
			_selectPopup.Close();
		}
	}
}
