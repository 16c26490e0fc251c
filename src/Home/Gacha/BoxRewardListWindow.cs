/*
 * Opens a common popup listing box gacha prizes for a gacha group. The appearance list is fetched
 * first, and the window is built only if that request succeeds. Then a BoxRewardListContent is
 * added to the window and set up at the requested round. The popup opens only after that setup
 * coroutine finishes, so it appears already filled. Closing runs the OnCloseWindow callback before
 * the popup closes.
 */
using TalsaRa;
using Dalnomex.Api;
using System.Collections;
using UnityEngine;

namespace Home.Gacha
{
	public class BoxRewardListWindow : MonoBehaviour
	{
		[SerializeField] private BoxRewardListContent _contentPrefab;
		BoxRewardListContent _content;

		DalnomexCommonWindowBase _selectPopup;
		int _currentIndex;

		public System.Action OnCloseWindow { get; set; }

		/// <summary>
		/// index is the 1-based round to show first; an empty group ID only logs an error.
		/// </summary>
		public void OpenWindow(GameObject parent, string gachaGroupId, int index)
		{
			if (string.IsNullOrEmpty(gachaGroupId))
			{
				Debug.LogError("gachaSeries ID is null.");
				return;
			}

			StartCoroutine(_OpenWindow(parent, gachaGroupId, index));
		}
		
		public void CloseWindow()
		{
			if (OnCloseWindow != null)
			{
				OnCloseWindow();
			}

			_selectPopup.Close();
		}

		#region privates
		IEnumerator _OpenWindow(GameObject parent, string gachaGroupId, int index)
		{
			_currentIndex = index;

			Network.BoxgachaAppearanceConnection connection = null;
			Network.BoxgachaAppearanceListInfo prizeInfo = null;
			// The callback returns false on a null DTO, and the failure is then read through
			// IsSuccess below.
			yield return connection = new Network.BoxgachaAppearanceConnection( 
				gachaGroupId, (BoxgachaGetAppearanceListResponseDto dto) =>
				{
					if (dto == null)
					{
						return false;
					}
					prizeInfo = new Network.BoxgachaAppearanceListInfo(dto);
					return true;
				});

			if ( !connection.IsSuccess )
			{
				Debug.LogError("GachaAppearanceRateConnection failed.");
				yield break;
			}
			
			// The window is created only after a successful fetch, so a failed request leaves
			// _selectPopup unset.
			_selectPopup = DalnomexCommonWindowBase.CreateCommonWindow(parent);
	 
			_selectPopup.SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_L)
			.SetTitle(Localize.Get("gacha_box.reward_list_popup.title"))
			.AddButton(
				DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE,
				() =>
				{
					CloseWindow();
				});
			_content = Instantiate(_contentPrefab);
			_selectPopup.AddContents(_content.gameObject);
			yield return StartCoroutine(_content.SetupGachaPrizeList(prizeInfo, _currentIndex));

			_selectPopup.Open();
		}
		#endregion
	}
}
