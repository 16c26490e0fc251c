/*
 * Opens a large common window holding a new instance of the intimacy list content, showing either
 * the rewards gained between two levels or a character's full list. Each open replaces the stored
 * popup, content and callback, so only the latest window is tracked. The coroutines fill the
 * content, then wait one frame before resetting its position and opening. The single button goes
 * through CloseWindow, which runs the callback first.
 */
using System;
using System.Collections;
using UnityEngine;
using TalsaRa;

namespace Home
{
	/// <summary>
	/// 親密度報酬ウィンドウ. レベルアップで得た報酬、またはキャラクターの報酬一覧を表示する.
	/// </summary>
	public class IntimacyRewardWindow : MonoBehaviourExtend
	{
		[SerializeField]
		IntimacyListContent _contentPrefab;

		DalnomexCommonWindowBase _selectPopup;
		IntimacyListContent _content;

		/// <summary>
		/// 閉じた時に呼ぶ. 開くたびに置き換わる.
		/// </summary>
		Action OnCallBack;

		/// <summary>
		/// レベルアップで得た報酬を表示する. buttonActiveがfalseの時はButtonActive(true)までボタンを押せない.
		/// </summary>
		public void OpenWindow(GameObject parent, string characterId, int beforeLv, int afterLv, Action oncallback = null, bool buttonActive = true)
		{
			OnCallBack = oncallback;
			StartCoroutine(_OpenWindow(parent, characterId, beforeLv, afterLv, buttonActive));
		}

		/// <summary>
		/// キャラクターの報酬一覧を表示する.
		/// </summary>
		public void OpenListWindow(GameObject parent, string characterId, Action oncallback = null)
		{
			OnCallBack = oncallback;
			StartCoroutine(_OpenListWindow(parent, characterId));
		}

		IEnumerator _OpenWindow(GameObject parent, string characterId, int beforeLv, int afterLv, bool buttonActive)
		{
			CreatePopup(parent, "storymap.intimacy_reward.get.title", DalnomexCommonWindowBase.ButtonType.SINGLE_OK);

			_content.SetupIntimacyList(characterId, beforeLv, afterLv);
			_content.SetMessage(Localize.Get("storymap.intimacy_reward.get.message", afterLv));

			// Must come after CreatePopup, because ButtonActive does nothing while _selectPopup is
			// null.
			ButtonActive(buttonActive);

			// The content is filled in this frame, but it is only positioned and shown in the next
			// frame.
			yield return null;

			_content.ResetPosition();

			_selectPopup.Open();
		}

		IEnumerator _OpenListWindow(GameObject parent, string characterId)
		{
			CreatePopup(parent, "storymap.intimacy_reward.list.title", DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE);

			_content.SetupIntimacyList(characterId);

			yield return null;

			_content.ResetPosition();

			_selectPopup.Open();
		}

		private void CreatePopup(GameObject parent, string titleKey, DalnomexCommonWindowBase.ButtonType buttonType)
		{
			_selectPopup = DalnomexCommonWindowBase.CreateCommonWindow(parent);
			_selectPopup.SetWindowSize<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.WindowSize.SIZE_L)
				.SetTitle<DalnomexCommonWindowBase>(Localize.Get(titleKey))
				.AddButton<DalnomexCommonWindowBase>(buttonType, CloseWindow);

			_content = Instantiate(_contentPrefab);
			_selectPopup.AddContents<DalnomexCommonWindowBase>(_content.gameObject);
		}

		/// <summary>
		/// ウィンドウの大きさ(チュートリアルのハイライト用)
		/// </summary>
		public Vector2 GetWindowSize()
		{
			// Before any window is opened, or after one is closed, the size is zero.
			if (_selectPopup == null)
			{
				return Vector2.zero;
			}
			return new Vector2(_selectPopup.baseSprite.width, _selectPopup.baseSprite.height);
		}

		public void ButtonActive(bool active)
		{
			if (_selectPopup != null)
			{
				_selectPopup.ButtonEnabled = active;
			}
		}

		/// <summary>
		/// コールバックを呼んでから閉じる.
		/// </summary>
		public void CloseWindow()
		{
			if (null != OnCallBack)
				OnCallBack();
			_selectPopup.Close();
			// Clearing the field makes GetWindowSize and ButtonActive treat the window as gone.
			_selectPopup = null;
		}
	}
}
