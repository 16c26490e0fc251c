/*
 * Drives the tutorial name entry. OpenWindow wraps the input content in a common window, OK opens
 * a confirm window showing the entered name, and Yes starts a coroutine that sends the name with
 * the next tutorial step. The confirm window always closes once the request ends. Only success
 * also closes the input window and runs the completion callback.
 */
using System;
using UnityEngine;
using TalsaRa;

namespace Home.Tutorial
{
	/// <summary>
	/// チュートリアルでのユーザー名入力ウィンドウ.
	/// 入力 → 確認 → チュートリアル進行(名前を送る)の順に進み、送信に成功したら完了を返す.
	/// </summary>
	public class TutorialNameChangeWindow : MonoBehaviourExtend
	{
		private static readonly string CONFIRM_CONTENT_PATH = "Prefabs/Window/Tutorial/TutorialNameChangeConfirmContent";

		// 名前入力のコンテンツ(ウィンドウの中に移して使う)
		[SerializeField]
		private GameObject _inputContent;

		[SerializeField]
		private UIInput _nameInput;

		private DalnomexCommonWindowBase _inputWindow;

		private DalnomexCommonWindowBase _confirmWindow;

		private Network.UserTutorialInfo _tutorialInfo;

		private Action _onComplete;

		private bool _isConnecting;

		public void OpenWindow(GameObject parent, Network.UserTutorialInfo tutorialInfo, Action onComplete)
		{
			_tutorialInfo = tutorialInfo;
			_onComplete = onComplete;

			_nameInput.onValidate = global::Utility.InputValidate;
			// Cleared on every open so that a name left from an earlier attempt is not shown.
			_nameInput.value = string.Empty;

			_inputWindow = DalnomexCommonWindowBase.CreateCommonWindow(parent);
			_inputWindow.SetWindowSize<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.WindowSize.SIZE_M)
				.SetTitle<DalnomexCommonWindowBase>(Localize.Get("tutorial.window.name_input.title"))
				.AddContents<DalnomexCommonWindowBase>(_inputContent)
				.AddButton<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, OnClickInputOK);

			_inputWindow.Open();
		}

		/// <summary>
		/// 空の名前では先に進まない
		/// </summary>
		private void OnClickInputOK()
		{
			string userName = _nameInput.value;
			if (string.IsNullOrEmpty(userName))
			{
				return;
			}

			var content = Instantiate(Resources.Load<TutorialNameChangeConfirmContent>(CONFIRM_CONTENT_PATH));
			content.SetName(userName);

			// Made under this object rather than the given parent, so it stays separate from the
			// input window.
			_confirmWindow = DalnomexCommonWindowBase.CreateCommonWindow(gameObject);
			_confirmWindow.SetWindowSize<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.WindowSize.SIZE_S)
				.SetTitle<DalnomexCommonWindowBase>(Localize.Get("tutorial.window.name_confirm.title"))
				.AddContents<DalnomexCommonWindowBase>(content.gameObject)
				.AddButton<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.ButtonType.DOUBLE_NO, CloseConfirmWindow)
				.AddButton<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.ButtonType.DOUBLE_YES, () => OnClickConfirmYes(userName));

			_confirmWindow.Open();
		}

		private void OnClickConfirmYes(string userName)
		{
			// Blocks a second Yes while a request is running, because the confirm window stays
			// open until the request ends.
			if (_isConnecting)
			{
				return;
			}

			StartCoroutine(_SendName(userName));
		}

		/// <summary>
		/// 名前をチュートリアル進行と一緒に送る. 失敗したら確認ウィンドウだけ閉じて入力に戻る.
		/// </summary>
		private System.Collections.IEnumerator _SendName(string userName)
		{
			_isConnecting = true;

			// Sends the step after the stored one; for example, a stored step of 3 sends 4.
			var connection = new Network.TutorialProceedConnection(_tutorialInfo.tutorialId, _tutorialInfo.step + 1, null, userName);
			yield return connection;

			_isConnecting = false;

			CloseConfirmWindow();

			if (!connection.IsSuccess)
			{
				yield break;
			}

			if (_inputWindow != null)
			{
				_inputWindow.Close();
				_inputWindow = null;
			}

			if (_onComplete != null)
			{
				_onComplete();
			}
		}

		private void CloseConfirmWindow()
		{
			if (_confirmWindow != null)
			{
				_confirmWindow.Close();
				_confirmWindow = null;
			}
		}
	}
}
