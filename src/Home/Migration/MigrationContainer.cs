/*
 * Builds the account-migration list and handles its buttons. Awake wires the transfer button to
 * send the current user's name and level to the account API, with ChangeDevice as the result
 * callback. It also wires the title button to refresh the token and go back to the title scene.
 * The button dictionary is the one source for the list cells: the widget and transform getters
 * walk it, so Initialize hides every mapped cell and AppearListAnimation shows them again and
 * animates them in. Awake must run before Initialize, because Initialize reads the dictionary that
 * Awake creates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace Home.Migration
{
	/// <summary>
	/// 移轉一覽容器
	/// </summary>
	public class MigrationContainer : TalsaRa.MonoBehaviourExtend
	{
		private enum MigrationListType
		{
			/// <summary>
			/// 帳號同步
			/// </summary>
			ACCOUNT_SYNC,
			/// <summary>
			/// 密碼認證發行
			/// </summary>
			GENERATE_PASSWORD,
			/// <summary>
			/// 密碼認證輸入
			/// </summary>
			PASSWORD_INPUT,
		}

		// 移轉一覽
		[SerializeField] DalnomexButtonBase _changeDeviceInputBtn;

		// タイトルボタン(右下)
		[SerializeField] private DalnomexButtonBase _titleBtn;

		// シーン遷移用のハンドラ
		private Action onSceneChangeHandler;

		// リストキャラ(ボタン)データ
		private Dictionary<MigrationListType, DalnomexButtonBase> _migrationButtonDict;

		void Awake()
		{
			// アカウント同期(パスワード認証発行)ボタン
			_changeDeviceInputBtn.onClick = () =>
			{
				// The level is turned into a string before it is sent, and ChangeDevice receives
				// the outcome of the transfer.
				GalleTec.API.TransferAccount(DalnomexDataManager.GetUser().name, DalnomexDataManager.GetUser().level.ToString(), ChangeDevice, null);
			};

			// PASSWORD_INPUT is the only entry, so the show/hide and animation helpers affect this
			// one button; a new entry here puts another button under both.
			_migrationButtonDict = new Dictionary<MigrationListType, DalnomexButtonBase>
			{
				{ MigrationListType.PASSWORD_INPUT, _changeDeviceInputBtn },
			};

			// タイトルボタン
			_titleBtn.onClick = () =>
			{
				// The token is refreshed first, and then the scene goes back to the title.
				GalleTec.API.RefreshToken();
				DalnomexErrorUtility.ReturnToTitleScene();
			};
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public void Initialize(Action onSceneChangeHandler)
		{
			this.onSceneChangeHandler = onSceneChangeHandler;

			// The cells start inactive so that AppearListAnimation can later reveal them with the
			// fade-slide.
			_ActiveCellList(false);
		}

		/// <summary>
		/// リストセルが出現するアニメーション
		/// </summary>
		public void AppearListAnimation()
		{
			// The cells are activated before the sequence is built from their widgets, so the
			// faded-in objects are visible.
			_ActiveCellList(true);

			Sequence seq = DalnomexCommonAnimation.CommonTransition.FadeSlideIn(_GetCellWidgetList());
			seq.Play();
		}

		/// <summary>
		/// リストに使われている UIWidgetのリストを取得
		/// </summary>
		/// <returns>リストに使われている UIWidgetのリスト</returns>
		private List<UIWidget> _GetCellWidgetList()
		{
			// The capacity equals the number of mapped buttons, so the list is filled in
			// dictionary order without resizing.
			List<UIWidget> widgetList = new List<UIWidget>(_migrationButtonDict.Count);
			foreach (var pair in _migrationButtonDict) widgetList.Add(pair.Value.widget);

			return widgetList;
		}

		/// <summary>
		/// リストに使われている Transformのリストを取得
		/// </summary>
		/// <returns>リストに使われている Transformのリスト</returns>
		private List<Transform> _GetCellTransformList()
		{
			List<Transform> transList = new List<Transform>(_migrationButtonDict.Count);
			foreach (var pair in _migrationButtonDict) transList.Add(pair.Value.transform);

			return transList;
		}

		/// <summary>
		/// リストに使われているオブジェクトのアクティブ状態を設定する
		/// </summary>
		/// <param name="active">アクティブ状態</param>
		private void _ActiveCellList(bool active)
		{
			List<Transform> transList = _GetCellTransformList();
			transList.ForEach((Transform cell) => { cell.gameObject.SetActive(active); });
		}

		private void GalleTecAccountSwitch(bool _isSuccess, object _userData)
		{
			if (_isSuccess)
			{
                Debug.Log("切換成功！");
				OpenSuccessMsgWindow(transform.parent.gameObject, "切換帳號成功，請重啟遊戲");
			}
			else
			{
				// On failure, the switch/bind info from the API separates a user cancellation from
				// any other failure, and each gets its own message.
				GalleTec.API.SwitchAndBindInfo switchAndBindInfo = GalleTec.API.GetSwitchAndBindInfo();
				if (switchAndBindInfo.isCancelled)
				{
					OpenErrorMsgWindow(transform.parent.gameObject, "帳號已取消");
				}
				else
				{
					OpenErrorMsgWindow(transform.parent.gameObject, "帳號切換失敗，請稍候再試");
				}
			}
		}

		// エラーウィンドウを開く
		private void OpenErrorMsgWindow(GameObject parent, string message)
		{
			// The window is created under the given parent and gets the fatal-error title, with no
			// button added here.
			DalnomexCommonWindowBase window = DalnomexCommonWindowBase.CreateCommonWindow(parent);

			window.SetTitle(Localize.Get("error_fatal.title"))
						.SetMessage(message)
						.SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S)
						.Open();
		}
		private void OpenSuccessMsgWindow(GameObject parent, string message)
		{
			// The success window adds a single OK button, and pressing it restarts the app, as the
			// success messages ask the user to do.
			DalnomexCommonWindowBase window = DalnomexCommonWindowBase.CreateCommonWindow(parent);

			window.SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S)
						.SetTitle(Localize.Get("date_check.title"))
						.SetMessage(message)
						.AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, () => { GalleTec.API.RestartApp(); })
						.Open();
		}

		/// <summary>
		/// The transfer call in Awake passes this method as its result callback, and _userData is
		/// not read.
		/// </summary>
		private void ChangeDevice(bool _isSuccess, object _userData)
		{
			if (_isSuccess)
			{
				OpenSuccessMsgWindow(transform.parent.gameObject, "帳號移轉成功，請重啟遊戲");
			}
			else{
				OpenErrorMsgWindow(transform.parent.gameObject, "帳號移轉失敗，請稍候再試");
			}
		}
	}
}
