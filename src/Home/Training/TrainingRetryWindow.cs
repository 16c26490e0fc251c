/*
 * Opens a medium popup that lists trainings to retry, with OK and Cancel buttons. The content is
 * built first, so its Height can be added to a base of 184 before the window is sized. Each button
 * closes the popup and then calls its callback through InvokeSafe. Passing buttonActive false
 * disables the buttons before the popup opens, and ButtonActive can enable them again later.
 */
using System.Collections.Generic;
using TalsaRa;
using TalsaRa.InvokeExtension;
using UnityEngine;

namespace Home.Training
{
	/// <summary>
	/// リトライポップアップ
	/// </summary>
	public class TrainingRetryWindow : MonoBehaviourExtend
	{
		[SerializeField] private TrainingRetryContent _contentPrefab;
		private DalnomexCommonWindowBase _selectPopup;

		/// <summary>
		/// ポップアップ開く
		/// </summary>
		public void OpenWindow(GameObject parent, List<TrainingFrameInfo> list, System.Action oncallbackOk = null, System.Action oncallbackCancel = null, bool buttonActive = true)
		{
			// This is the base height that the content height is added to; for example, content of
			// 488 gives a popup height of 672.
			int popupHeight = 184;
			var content = Instantiate<TrainingRetryContent>(_contentPrefab);
			content.SetParam(parent, list);
			popupHeight += content.Height;

			_selectPopup = DalnomexCommonWindowBase.CreateCommonWindow(parent);
			_selectPopup
				.SetTitle(Localize.Get("training.complete_title"))
				.SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_M, popupHeight)
				.AddContents(content.gameObject)
				.AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, () =>
				{
					// The popup is closed before the callback runs, in both buttons.
					_selectPopup.Close();
					oncallbackOk.InvokeSafe();
				})
				.AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, () =>
				{
					_selectPopup.Close();
					oncallbackCancel.InvokeSafe();
				});
			// Buttons are disabled before Open, so the popup never appears with them enabled when
			// buttonActive is false.
			if (!buttonActive)
			{
				ButtonActive(false);
			}
			_selectPopup.Open();
		}

		public void CloseWindow()
		{
			_selectPopup.Close();
		}

		public Vector2 GetWindowSize()
		{
			return _selectPopup.baseSprite.localSize;
		}

		public void ButtonActive(bool active)
		{
			_selectPopup.ButtonEnabled = active;
		}
	}
}
