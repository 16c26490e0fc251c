/*
 * Opens a medium popup that lists training rewards, with a single OK button. The OK button closes
 * the popup and then runs the callback if one was given. The popup is created before the content,
 * because its GameObject is passed to the content. The height is 184 plus the content's Height,
 * and it is applied only after the rows are built.
 */
using System.Collections.Generic;
using TalsaRa;
using UnityEngine;

namespace Home.Training
{
	/// <summary>
	/// 報酬ポップアップ
	/// </summary>
	public class TrainingRewardWindow : MonoBehaviourExtend
	{
		[SerializeField] private TrainingRewardItemContent _contentPrefab;
		private DalnomexCommonWindowBase _selectPopup;
		private TrainingRewardItemContent _content;
		private int _popupHeight;

		/// <summary>
		/// ポップアップ開く
		/// </summary>
		/// <param name="dto">報酬DTO</param>
		public void OpenWindow(GameObject parent, List<Dalnomex.Api.TrainingMultiEndListResponseData> dto, System.Action oncallback = null, bool buttonActive = true)
		{
			_selectPopup = DalnomexCommonWindowBase.CreateCommonWindow(parent);
			_selectPopup.SetTitle(Localize.Get("training.reward_popup_title"))
				.AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, () =>
				{
					_selectPopup.Close();
					if (oncallback != null)
					{
						oncallback();
					}
				});

			_popupHeight = 184;
			_content = Instantiate<TrainingRewardItemContent>(_contentPrefab);
			// The popup must already exist here, because its GameObject is passed as the parent
			// argument.
			_content.SetParamter(dto, _selectPopup.gameObject);
			_popupHeight += _content.Height;
			// The size can only be set now, since it depends on the content Height computed just
			// above.
			_selectPopup
				.SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_M, _popupHeight)
				.AddContents(_content.gameObject);
			// Buttons are disabled before Open when buttonActive is false, and ButtonActive can
			// enable them again later.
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
