/*
 * Builds a confirmation popup that shows a character's body-dress card icon and a localized
 * message containing the character's Japanese name. FavoriteConfirmWindow creates a common window
 * with a gray cancel button and an OK button. It instantiates the content prefab, fills it through
 * SetView and then opens the window. Either button starts a coroutine that closes the window and
 * waits until it compares equal to null before running the stored callback. The callbacks live in
 * fields, so a second OpenWindow call on the same instance replaces them.
 */
using System.Collections;
using TalsaRa;
using UnityEngine;

namespace Home
{
	/// <summary>
	/// お気に入りキャラ設定確認ウィンドウ
	/// </summary>
	public class FavoriteConfirmContent : MonoBehaviourExtend
	{
		[SerializeField] private GameObject _icon;
		[SerializeField] private UILabel _label;
		
		public void SetView(Network.CharacterInfo info)
		{
			// The thumbnail is created under _icon at size L, and its picture is the card icon of
			// the character's BODY dress id.
			var thumb = DalnomexThumbnailController.Create(_icon, DalnomexThumbnailController.ThumbSize.SIZE_L);
			var picturePath = DalnomexResourceDefine.Image.GetCardIcon(info.dresses.GetDressId(GameEnum.DressType.BODY));
			thumb.UpdateReward(picturePath);
			_label.text = Localize.Get("tutorial.window.favorite_confirm", info.name.ja);
		}
	}

	/// <summary>
	/// お気に入りキャラ設定確認ウィンドウ
	/// </summary>
	public class FavoriteConfirmWindow : MonoBehaviourExtend
	{
		[SerializeField] private FavoriteConfirmContent _contentPrefab;

		private System.Action _onConfirm;
		private System.Action _onCancel;

		private DalnomexCommonWindowBase _window;

		public void OpenWindow(GameObject parent, Network.CharacterInfo info, System.Action onConfirm, System.Action onCancel = null)
		{
			_onConfirm = onConfirm;
			_onCancel = onCancel;

			_window = DalnomexCommonWindowBase.CreateCommonWindow(parent);
			_window.isShowCloseButton = false;

			_window
				.SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_M)
				.SetTitle(Localize.Get("tutorial.window.favorite_confirm.title"))
				.AddButton(DalnomexWindowButton.ButtonSide.DOUBLE_LEFT, DalnomexWindowButton.ButtonColor.GRAY, Localize.Get("tutorial.window.favorite_confirm.button.cancel"), OnCancel)
				.AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, OnConfirm);

			// The content is filled before AddContents, so the window receives an already
			// populated view.
			var content = Instantiate(_contentPrefab);
			content.SetView(info);

			_window
				.AddContents(content.gameObject);

			_window.Open();
		}

		private void OnConfirm()
		{
			StartCoroutine(OnCloseCroutine(_onConfirm));
		}

		private void OnCancel()
		{
			StartCoroutine(OnCloseCroutine(_onCancel));
		}

		private IEnumerator OnCloseCroutine(System.Action action)
		{
			_window.Close();
			// This polls once per frame, so the callback runs only after the window compares equal
			// to null; if that never happens, the callback never runs.
			while (_window != null)
			{
				yield return 0;
			}

			// onCancel defaults to null, so cancelling without a callback only closes the window.
			if (action != null)
			{
				action();
			}
		}
	}
}
