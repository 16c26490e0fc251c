/*
 * Builds the chain of modal windows for account migration by password, device-link token issue and
 * entry, and account restore. Each step is a DalnomexCommonWindowBase created under the caller's
 * parent, with a content object attached to its baseSprite. Button callbacks move the flow on by
 * closing the current window and calling the next Show method, so the path through these methods
 * is decided only by which button is pressed. Steps that talk to the server let the content or an
 * executor run the request first, then open the finished window or tear it down in the callback.
 * The onSceneChangeHandler passed into the input and restore paths is carried from step to step
 * and invoked only from a few final OK buttons.
 */
using TalsaRa;
using TalsaRa.InvokeExtension;
using Network;
using NativePlatform;
using UnityEngine;

using System;

namespace Migration
{
	/// <summary>
	/// MigrationおよびAccountRestoreHelper
	/// </summary>
	public static class MigrationHelper
	{
		/// <summary>
		/// アカウント復元前確認ウィンドウのパネル深度
		/// </summary>
		private const int BEFORE_ACCOUNT_RESTORE_WINDOW_DEPTH = 6000;

		/// <summary>
		/// OKボタン非アクティブ時のアルファ値(Widget表示非アクティブ)
		/// </summary>
		private const float OK_BUTTON_INACTIVE_ALPHA = 0.3f;

		/// <summary>
		/// OKボタンアクティブ時のアルファ値(Widget表示アクティブ)
		/// </summary>
		private const float OK_BUTTON_ACTIVE_ALPHA = 1.0f;

		#region Migration Start

		/// <summary>
		/// 引き継ぎ発行情報確認画面表示
		/// </summary>
		public static void ShowConfirmMigrationGenerationWindow(GameObject parent)
		{
			// The content is added before the request, but the window is opened only inside the
			// callback, once the user id hash lookup has succeeded.
			DalnomexCommonWindowBase window = DalnomexCommonWindowBase.CreateCommonWindow(parent);
			MigrationPasswordConfirmContent content = MigrationPasswordConfirmContent.Create(window.baseSprite.gameObject);
			window.AddContents (content.gameObject);
			// On success the returned id is captured by the OK button and handed to the password
			// generation window. On failure the content is destroyed and the window is closed
			// without ever having been opened.
			content.ExecuteGetUserIdHash((bool isSuccess, string id) => {
				if(isSuccess) {
					window.SetTitle(Localize.Get("migration.generate_password_confirm.window.title"))
						  .SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_M, DalnomexCommonWindowBase.WINDOW_M_MIN_HEIGHT)
						  .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, () => {
							  // Cancel does not end the flow: it goes back to the
							  // Migration/DeviceLink selection window.
							  window.Close();
							  ShowDeviceLinkTokenSelecter(parent);
						  })
						  .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, () => {
							  window.Close();
							  ShowMigrationPasswordGenerationWindow(parent, id);
						  })
						  .Open();
				}
				else {
					UnityEngine.Object.Destroy(content.gameObject);
					window.Close();
				}
			});
		}

		/// <summary>
		/// 引き継ぎパスワード生成画面確認ウィンドウ
		/// </summary>
		public static void ShowMigrationPasswordGenerationWindow(GameObject parent, string id)
		{
			DalnomexCommonWindowBase window = DalnomexCommonWindowBase.CreateCommonWindow(parent);
			// The id from the hash lookup goes into the content. The second message argument is
			// false here, where the device-link generation window passes true.
			MigrationPasswordGenerationContent content = MigrationPasswordGenerationContent.Create(window.baseSprite.gameObject, id);
			content.SetMessage(Localize.Get("migration.generate_password.window.message1"), false);

			// 引き継ぎウィンドウはボタン用途によって表示アルファ値を変えたいので以下ボタンの生成処理はここで記述する
			DalnomexWindowButton checkButton = _CreateDoubleOKControllableButton( 
				window,
				Localize.Get("ui.popup.ok"),
				() => {
					// The typed password is read when OK is clicked, not when the window is built,
					// and is paired with the id in the info that the result window uses to issue
					// the token.
					Network.AccountMigrationInfo accountMigrationInfo = new Network.AccountMigrationInfo(id, content.passwordInputValue);
					ShowMigrationPasswordGenerationResultWindow(parent, accountMigrationInfo);
					window.Close();
				}
			);

			/* OKボタンを条件でアクティブにできるように */
			content.CheckOK += (bool canCheck) => {
				// CheckOK carries the content's validation result. True makes the button clickable
				// at alpha 1.0, and false disables its collider and dims it to 0.3, so the two
				// settings always change together.
				if (canCheck) {
					checkButton.enabledCollider = true;
					checkButton.widget.alpha = OK_BUTTON_ACTIVE_ALPHA;
				}
				else {
					checkButton.enabledCollider = false;
					checkButton.widget.alpha = OK_BUTTON_INACTIVE_ALPHA;
				}
			};

			// Cancel is added by ButtonType, while OK is the prebuilt checkButton, whose colour,
			// side and sound were set in _CreateDoubleOKControllableButton.
			window.SetTitle (Localize.Get("migration.generate_password.window.title"))
				  .SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_M,DalnomexCommonWindowBase.WINDOW_M_MIN_HEIGHT)
				  .AddContents(content.gameObject)
				  .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, () => {
					  window.Close();
				  })
				  .AddButton(checkButton)
				  .Open();

			/* OKボタンをあらかじめ非アクティブにしておく */
			checkButton.enabledCollider = false;
			// After Open the button is forced into the disabled 0.3-alpha state, so OK stays
			// unusable until the content raises CheckOK with true.
			checkButton.widget.alpha = OK_BUTTON_INACTIVE_ALPHA;
		}

		/// <summary>
		/// 引き継ぎパスワード生成入力結果画面ウィンドウ
		/// </summary>
		public static void ShowMigrationPasswordGenerationResultWindow(GameObject parent, IAccountMigrationInfo accountMigrationInfo)
		{
			// The window is created here but opened only if the token request reports a token.
			DalnomexCommonWindowBase window = DalnomexCommonWindowBase.CreateCommonWindow(parent);
			// With the close button turned off, an opened result window offers only its SINGLE_OK
			// button.
			window.isShowCloseButton = false;
			MigrationPasswordGenerationResultContent content = MigrationPasswordGenerationResultContent.Create(window.baseSprite.gameObject);
			// If hasToken is true, the window opens with the result content anchored. If it is
			// false, the content is destroyed and the unopened window is closed.
			content.ExecuteGenerateMigrationToken(accountMigrationInfo, (bool hasToken) => {
				if (hasToken) {
					window.SetTitle(Localize.Get("migration.generate_password.complete_window.title"))
						  .SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_M)
						  .AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, () =>	{
							window.Close();
						})
					    .SetContentsAnchor(content.gameObject);
					window.Open();
				}
				else {
					UnityEngine.Object.Destroy(content.gameObject);
					window.Close();
				}
			});
		}
		#endregion

		#region Migration Input

		/// <summary>
		/// 引き継ぎパスワード入力画面ウィンドウ
		/// </summary>
		public static void ShowMigrationPasswordInputWindow(GameObject parent, Action onSceneChangeHandler)
		{
			DalnomexCommonWindowBase window = DalnomexCommonWindowBase.CreateCommonWindow(parent);
			MigrationPasswordInputContent content = MigrationPasswordInputContent.Create(window.baseSprite.gameObject);
			content.SetMessage1(Localize.Get("migration.password_input.window.message1"));
			content.SetMessage2(Localize.Get("migration.password_input.window.message2"));
			// A height of 820 is passed with size M, the same value the device-link input window
			// and the generation selector use.
			window.SetTitle(Localize.Get("migration.password_input.window.title"))
				  .SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_M, 820)
				  .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, () => {
						window.Close();
				  })
				  .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, () => {
						// Only the password is checked for emptiness here, so an empty user id
						// goes on to the request. On an empty password a separate size S error
						// window opens, and this handler does not close the input window.
						if (string.IsNullOrEmpty(content.PasswordInputVal)) {
							DalnomexCommonWindowBase windowBase = DalnomexCommonWindowBase.CreateCommonWindow(parent);
							windowBase.SetTitle(Localize.Get("migration.password_input.fail_window.title"))
								  .SetMessage(Localize.Get("migration.password_input.fail_window.message"))
								  .SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S).Open();
					  	}
						else {
							// Both fields are read at click time. The result window is started
							// before this input window closes.
							Network.AccountMigrationInfo accountMigrationInfo = new Network.AccountMigrationInfo(content.UserIdInputVal, content.PasswordInputVal);
							ShowMigrationPasswordInputResultWindow(accountMigrationInfo, parent, onSceneChangeHandler);
							window.Close();
						}
				  })
				  .SetContentsAnchor(content.gameObject);
			window.Open();
		}

		/// <summary>
		/// 引き継ぎパスワード入力結果画面ウィンドウ
		/// </summary>
		public static void ShowMigrationPasswordInputResultWindow(IAccountMigrationInfo accountMigrationInfo, GameObject parent, Action onSceneChangeHandler)
		{
			DalnomexCommonWindowBase window = DalnomexCommonWindowBase.CreateCommonWindow(parent);
			MigrationPasswordInputResultContent content = MigrationPasswordInputResultContent.Create(window.baseSprite.gameObject);
			// ExecuteMigration sends the entered id and password. Success opens a size S window
			// whose OK leads on to the device-link check. Failure destroys the content and closes
			// the window unopened.
			content.ExecuteMigration(accountMigrationInfo, (bool isSuccess) => {
				if (isSuccess) {
					window.SetTitle(Localize.Get("migration.password_input.result_window.title"))
						  .SetWindowSize (DalnomexCommonWindowBase.WindowSize.SIZE_S)
						  .AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, () => {
							// The handler is passed on to the device-link check instead of being
							// invoked, so the scene change waits for that check's status.
							ShowConfirmDeviceLinkForMigration(parent, onSceneChangeHandler);
							window.Close();
						})
					    .SetContentsAnchor(content.gameObject);
					window.Open();
				}
				else {
					UnityEngine.Object.Destroy(content.gameObject);
					window.Close();
				}
			});
		}

		/// <summary>
		/// アカウント復元結果画面ウィンドウ
		/// </summary>
		public static void ShowAccountRestoreResultWindow(GameObject parent, Action onSceneChangeHandler)
		{
			// The remove-self request runs before any window exists. The result window is built
			// only on success, and on failure this method shows nothing.
			MigrationRemoveSelfExecutor removeSelf = MigrationRemoveSelfExecutor.Create(parent);
			removeSelf.ExecuteRemoveSelf((bool isSuccess) => {
				if (isSuccess) {
					DalnomexCommonWindowBase window = DalnomexCommonWindowBase.CreateCommonWindow(parent);
					MigrationAccountRestoreResultContent content = MigrationAccountRestoreResultContent.Create(window.baseSprite.gameObject);
					window.SetTitle(Localize.Get("migration.account_restore.result_window.title"))
						  .SetWindowSize (DalnomexCommonWindowBase.WindowSize.SIZE_S)
						  .AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, () => {
							// As after a password migration, confirming the restore result
							// continues to the device-link check.
							ShowConfirmDeviceLinkForMigration(parent, onSceneChangeHandler);
							window.Close();
						})
					    .SetContentsAnchor(content.gameObject);
					window.Open();
				}
			});
		}
		#endregion

		#region DeviceLink/Migration Confirm

		/// <summary>
		/// Migration/DeviceLink確認実行結果ウィンドウ
		/// </summary>
		public static void ShowConfirmDeviceLinkForMigration(GameObject parent, Action onSceneChangeHandler)
		{
			// An executor created under parent runs the check instead of window content. Its
			// callback delivers the status that picks the next window.
			MigrationConfirmDeviceLinkExecutor migrationConfirm = MigrationConfirmDeviceLinkExecutor.Create(parent);
			migrationConfirm.ExecuteConfirmDeviceLink((CheckAndDeviceLinkConnection.Status ConnectionStatus) => {
				// SUCCESS_ALL and NO_DEVICE_LINK lead to windows whose OK triggers the scene
				// change. The two FAILURE statuses lead to size M windows that only close. NONE
				// and any other value open a back-to-title error window with a contact button.
				switch (ConnectionStatus)
				{
					case CheckAndDeviceLinkConnection.Status.SUCCESS_ALL:
						Debug.Log(TextUtility.GetUnityColorString(Color.cyan, "Result: SUCCESS ALL."));
						ShowConfirmDeviceLinkForMigrationSuccessAllResult(parent, onSceneChangeHandler);
						break;
					case CheckAndDeviceLinkConnection.Status.NO_DEVICE_LINK:
						Debug.Log(TextUtility.GetUnityColorString(Color.cyan, "Result: NO DEVICE."));
						ShowConfirmDeviceLinkForMigrationNoDeviceResult(parent, onSceneChangeHandler);
						break;
					case CheckAndDeviceLinkConnection.Status.FAILURE_CHECK_MIGRATION_KEY:
						Debug.Log(TextUtility.GetUnityColorString(Color.cyan, "Result: FAILURE CHECK MIGRATION KEY."));
						ShowConfirmDeviceLinkForMigrationFailureCheckMigrationResult(parent, onSceneChangeHandler);
						break;
					case CheckAndDeviceLinkConnection.Status.FAILURE_CREATE_MIGRATION_KEY:
						Debug.Log(TextUtility.GetUnityColorString(Color.cyan, "Result: FAILURE CREATE MIGRATION KEY."));
						ShowConfirmDeviceLinkForMigrationFailureCreateMigrationResult(parent, onSceneChangeHandler);
						break;
					// NONE is handled exactly like an unrecognised status, with the same
					// unknown-error title and message.
					case CheckAndDeviceLinkConnection.Status.NONE:
						Debug.Log(TextUtility.GetUnityColorString(Color.cyan, "Result: NONE."));
						DalnomexErrorUtility.CreateBackTitleWindowWithContactButton(
							Localize.Get("migration.confirm_device_link.unknown_error_result_window.title"),
							Localize.Get("migration.confirm_device_link.unknown_error_result_window.message"));
						break;
					default:
						Debug.Log(TextUtility.GetUnityColorString(Color.cyan, "Result: UNKNOWN."));
						DalnomexErrorUtility.CreateBackTitleWindowWithContactButton(
							Localize.Get("migration.confirm_device_link.unknown_error_result_window.title"),
							Localize.Get("migration.confirm_device_link.unknown_error_result_window.message"));
						break;
				}
			});
		}

		/// <summary>
		/// Migration/DeviceLink確認実行結果 SUCCESS ALL時ウィンドウ表示
		/// </summary>
		public static void ShowConfirmDeviceLinkForMigrationSuccessAllResult(GameObject parent, Action onSceneChangeHandler)
		{
			// This is the size S end window for a fully successful check.
			DalnomexCommonWindowBase window = DalnomexCommonWindowBase.CreateCommonWindow(parent);
			MigrationConfirmDeviceLinkSuccessAllResultContent content = MigrationConfirmDeviceLinkSuccessAllResultContent.Create(window.baseSprite.gameObject);
			window.SetTitle(Localize.Get("migration.confirm_device_link.success_all_result_window.title"))
				  .SetWindowSize (DalnomexCommonWindowBase.WindowSize.SIZE_S)
				  .AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, () => {
					  window.Close();
					  // The window closes first, then the handler is run through
					  // InvocationHelper.InvokeSafe.
					  InvocationHelper.InvokeSafe(onSceneChangeHandler);
				  })
				  .SetContentsAnchor(content.gameObject);
			window.Open();
		}

		/// <summary>
		/// Migration/DeviceLink確認実行結果 NoDevice時ウィンドウ表示
		/// </summary>
		public static void ShowConfirmDeviceLinkForMigrationNoDeviceResult(GameObject parent, Action onSceneChangeHandler)
		{
			// A missing device link ends the same way as full success: OK closes the window and
			// triggers the scene change.
			DalnomexCommonWindowBase window = DalnomexCommonWindowBase.CreateCommonWindow(parent);
			MigrationConfirmDeviceLinkNoDeviceResultContent content = MigrationConfirmDeviceLinkNoDeviceResultContent.Create(window.baseSprite.gameObject);
			window.SetTitle(Localize.Get("migration.confirm_device_link.no_device_result_window.title"))
				  .SetWindowSize (DalnomexCommonWindowBase.WindowSize.SIZE_S)
				  .AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, () => {
					  window.Close();
					  // Same order as the success window: close, then invoke the handler.
					  InvocationHelper.InvokeSafe(onSceneChangeHandler);
				  })
				  .SetContentsAnchor(content.gameObject);
			window.Open();
		}

		/// <summary>
		/// Migration/DeviceLink確認実行結果 FAILURE CHECK MIGRATION KEY時ウィンドウ表示
		/// </summary>
		public static void ShowConfirmDeviceLinkForMigrationFailureCheckMigrationResult(GameObject parent, Action onSceneChangeHandler)
		{
			DalnomexCommonWindowBase window = DalnomexCommonWindowBase.CreateCommonWindow(parent);
			MigrationConfirmDeviceLinkMigrationFailureCheckMigrationResultContent content = MigrationConfirmDeviceLinkMigrationFailureCheckMigrationResultContent.Create(window.baseSprite.gameObject);
			window.SetTitle(Localize.Get("migration.confirm_device_link.failure_check_migration_result_window.title"))
				  .SetWindowSize (DalnomexCommonWindowBase.WindowSize.SIZE_M)
				  .AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, () => {
					  // OK only closes the window, so no scene change is triggered from a
					  // migration-key check failure.
					  window.Close();
				  })
				  .SetContentsAnchor(content.gameObject);
			window.Open();
		}

		/// <summary>
		/// Migration/DeviceLink確認実行結果 FAILURE CREATE MIGRATION KEY時ウィンドウ表示
		/// </summary>
		public static void ShowConfirmDeviceLinkForMigrationFailureCreateMigrationResult(GameObject parent, Action onSceneChangeHandler)
		{
			DalnomexCommonWindowBase window = DalnomexCommonWindowBase.CreateCommonWindow(parent);
			MigrationConfirmDeviceLinkMigrationFailureCreateMigrationResultContent content = MigrationConfirmDeviceLinkMigrationFailureCreateMigrationResultContent.Create(window.baseSprite.gameObject);
			window.SetTitle(Localize.Get("migration.confirm_device_link.failure_create_migration_result_window.title"))
				  .SetWindowSize (DalnomexCommonWindowBase.WindowSize.SIZE_M)
				  .AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, () => {
					  // As with the check failure, OK only closes the window and the handler is
					  // not invoked.
					  window.Close();
				  })
				  .SetContentsAnchor(content.gameObject);
			window.Open();
		}

		/// <summary>
		/// Migration/DeviceLink確認実行結果 FAILURE時ウィンドウ表示
		/// </summary>
		public static void ShowConfirmDeviceLinkForMigrationErrorResult(GameObject parent, Action onSceneChangeHandler)
		{
			// Shares the failure layout: size M with a single OK that only closes the window.
			DalnomexCommonWindowBase window = DalnomexCommonWindowBase.CreateCommonWindow(parent);
			MigrationConfirmDeviceLinkErrorResultContent content = MigrationConfirmDeviceLinkErrorResultContent.Create(window.baseSprite.gameObject);
			window.SetTitle(Localize.Get("migration.confirm_device_link.error_result_window.title"))
				  .SetWindowSize (DalnomexCommonWindowBase.WindowSize.SIZE_M)
				  .AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, () => {
					  window.Close();
				  })
				  .SetContentsAnchor(content.gameObject);
			window.Open();
		}
		#endregion

		/// <summary>
		/// 1.Migration 2.DeviceLink選択ウィンドウ表示
		/// </summary>
		public static void ShowDeviceLinkTokenSelecter(GameObject parent)
		{
			DalnomexCommonWindowBase window = DalnomexCommonWindowBase.CreateCommonWindow(parent);
			// The GENERATION content type tells this selector apart from the INPUT one built by
			// ShowPasswordInputSelecter with the same content class.
			MigrationPasswordSelectContent content = MigrationPasswordSelectContent.Create(window.baseSprite.gameObject, MigrationPasswordSelectContent.ContentType.GENERATION);
			window.SetTitle(Localize.Get("migration.generate_select_window.title"))
				  .SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_M, 820)
				  .AddContents(content.gameObject)
				  .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, () => {
					  window.Close();
				  })
				  .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, () => {
					  // The selection is read at click time. A SelectedType other than Migration
					  // or DeviceLink closes the window with no next step.
					  window.Close();
					  switch(content.SelectedType)
					  {
						  case MIGRATION_SELECT_TYPE.Migration:
							  // Both branches can come back here, because each issue-confirm
							  // window's cancel reopens this selector.
							  ShowConfirmMigrationGenerationWindow(parent);
							  break;
						  case MIGRATION_SELECT_TYPE.DeviceLink:
							  ShowConfirmDeviceLinkTokenGenerationWindow(parent);
							  break;
					  }
				  })
				  .Open();
		}

		#region DeviceLink Generate Start

		/// <summary>
		/// 端末連携情報発行確認ウィンドウ表示
		/// </summary>
		public static void ShowConfirmDeviceLinkTokenGenerationWindow(GameObject parent)
		{
			DalnomexCommonWindowBase window = DalnomexCommonWindowBase.CreateCommonWindow(parent);
			MigrationDeviceLinkTokenConfirmContent content = MigrationDeviceLinkTokenConfirmContent.Create(window.baseSprite.gameObject);
			window.AddContents (content.gameObject);
			// Mirrors the migration confirm flow: the window opens only after a successful id hash
			// lookup, and failure destroys the content and closes the window unopened.
			content.ExecuteGetUserIdHash((bool isSuccess, string id) => {
				if(isSuccess) {
					window.SetTitle(Localize.Get("migration.confirm_generate_device_link_token.window.title"))
						  .SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_M, DalnomexCommonWindowBase.WINDOW_M_MIN_HEIGHT)
						  .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, () => {
							  window.Close();
						  	  // Cancel returns to the selector, the same as in the migration
						  	  // branch.
						  	  ShowDeviceLinkTokenSelecter(parent);
						  })
						  .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, () => {
							  window.Close();
							  ShowDeviceLinkTokenGenerationWindow(parent, id);
						  })
						  .Open();
				}
				else {
					UnityEngine.Object.Destroy(content.gameObject);
					window.Close();
				}
			});
		}

		/// <summary>
		/// 端末連携情報確認ウィンドウ
		/// </summary>
		public static void ShowDeviceLinkTokenGenerationWindow(GameObject parent, string id)
		{
			DalnomexCommonWindowBase window = DalnomexCommonWindowBase.CreateCommonWindow(parent);
			MigrationPasswordGenerationContent content = MigrationPasswordGenerationContent.Create(window.baseSprite.gameObject, id);
			// Uses the same generation content as the migration password window, but with true as
			// the second message argument. The typed value is used as a device-link token, not a
			// migration password.
			content.SetMessage(Localize.Get("migration.generate_device_link_token.window.message1"), true);

			// 引き継ぎウィンドウはボタン用途によって表示アルファ値を変えたいので以下ボタンの生成処理はここで記述する
			DalnomexWindowButton checkButton = _CreateDoubleOKControllableButton( 
				window,
				Localize.Get("ui.popup.ok"),
				() => {
					// Builds a DeviceLinkInfo instead of an AccountMigrationInfo from the same id
					// and the value read at click time.
					Network.DeviceLinkInfo deviceLinkInfo = new Network.DeviceLinkInfo(id, content.passwordInputValue);
					ShowDeviceLinkTokenGenerationResultWindow(parent, deviceLinkInfo);
					window.Close();
				}
			);

			/* OKボタンを条件でアクティブにできるように */
			content.CheckOK += (bool canCheck) => {
				// The same CheckOK toggle as the migration window: collider and alpha 1.0 or 0.3
				// always change together.
				if (canCheck) {
					checkButton.enabledCollider = true;
					checkButton.widget.alpha = OK_BUTTON_ACTIVE_ALPHA;
				}
				else {
					checkButton.enabledCollider = false;
					checkButton.widget.alpha = OK_BUTTON_INACTIVE_ALPHA;
				}
			};

			// OK is again the prebuilt checkButton, and cancel only closes the window.
			window.SetTitle(Localize.Get("migration.generate_device_link_token.window.title"))
				  .SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_M,DalnomexCommonWindowBase.WINDOW_M_MIN_HEIGHT)
				  .AddContents(content.gameObject)
				  .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, () => {
					  window.Close();
				  })
				  .AddButton(checkButton)
				  .Open();

			/* OKボタンをあらかじめ非アクティブにしておく */
			checkButton.enabledCollider = false;
			// Forced to disabled and 0.3 alpha after Open, so OK waits for the content's first
			// CheckOK true.
			checkButton.widget.alpha = OK_BUTTON_INACTIVE_ALPHA;
		}

		/// <summary>
		/// 端末連携情報入力結果画面ウィンドウ
		/// </summary>
		public static void ShowDeviceLinkTokenGenerationResultWindow(GameObject parent, IDeviceLinkInfo deviceLinkInfo)
		{
			DalnomexCommonWindowBase window = DalnomexCommonWindowBase.CreateCommonWindow(parent);
			// The close button is off, so an opened result shows only SINGLE_OK.
			window.isShowCloseButton = false;
			MigrationDeviceLinkTokenGenerationResultContent content = MigrationDeviceLinkTokenGenerationResultContent.Create(window.baseSprite.gameObject);
			// The window opens only when the content reports a token. Otherwise the content is
			// destroyed and the unopened window is closed.
			content.ExecuteGenerateDeviceLinkTokenToken(deviceLinkInfo, (bool hasToken) => {
				if (hasToken) {
					window.SetTitle(Localize.Get("migration.generate_device_link_token.complete_window.title"))
						  .SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_M)
						  .AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, () => {
							window.Close();
						})
					    .SetContentsAnchor(content.gameObject);
					window.Open();
				}
				else {
					UnityEngine.Object.Destroy(content.gameObject);
					window.Close();
				}
			});
		}
		#endregion

		/// <summary>
		/// 1.引き継ぎパスワード 2.端末連携情報選択ウィンドウ表示
		/// </summary>
		public static void ShowPasswordInputSelecter(GameObject parent, Action onSceneChangeHandler)
		{
			DalnomexCommonWindowBase window = DalnomexCommonWindowBase.CreateCommonWindow(parent);
			// INPUT mode of the shared select content. The height is 780 here, against 820 for the
			// GENERATION selector.
			MigrationPasswordSelectContent content = MigrationPasswordSelectContent.Create(window.baseSprite.gameObject, MigrationPasswordSelectContent.ContentType.INPUT);
			window.SetTitle(Localize.Get("migration.password_input_select.window.title"))
				  .SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_M, 780)
				  .AddContents(content.gameObject)
				  .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, () => {
					  window.Close();
				  })
				  .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, () => {
					  // The selector closes before branching. Both next windows receive
					  // onSceneChangeHandler, and an unmatched selection ends the flow here.
					  window.Close();

					  switch(content.SelectedType)
					  {
						  case MIGRATION_SELECT_TYPE.Migration:
							  ShowMigrationPasswordInputWindow(parent, onSceneChangeHandler);
							  break;
						  case MIGRATION_SELECT_TYPE.DeviceLink:
							  ShowDeviceLinkTokenInputWindow(parent, onSceneChangeHandler);
							  break;
					  }
				  })
				  .Open();
		}

		#region DeviceLink Input Start

		/// <summary>
		/// 端末連携情報入力画面ウィンドウ
		/// </summary>
		public static void ShowDeviceLinkTokenInputWindow(GameObject parent, Action onSceneChangeHandler)
		{
			DalnomexCommonWindowBase window = DalnomexCommonWindowBase.CreateCommonWindow(parent);
			// Reuses the migration password input content with device-link messages. The two input
			// windows differ in their validation and in the info type they build.
			MigrationPasswordInputContent content = MigrationPasswordInputContent.Create(window.baseSprite.gameObject);
			content.SetMessage1(Localize.Get("migration.device_link_token_input.window.message1"));
			content.SetMessage2(Localize.Get("migration.device_link_token_input.window.message2"));
			window.SetTitle(Localize.Get("migration.device_link_token_input.window.title"))
				  .SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_M, 820)
				  .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, () => {
						window.Close();
				  })
				  .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, () => {
						// Unlike the migration input, both user id and token must be non-empty. If
						// either is empty an error window opens, and this handler leaves the input
						// window open.
						if (string.IsNullOrEmpty(content.UserIdInputVal) || string.IsNullOrEmpty(content.PasswordInputVal)) {
							DalnomexCommonWindowBase windowBase = DalnomexCommonWindowBase.CreateCommonWindow(parent);
							windowBase.SetTitle(Localize.Get("migration.device_link_token_input.error_window.title"))
								  .SetMessage(Localize.Get("migration.device_link_token_input.error_window.not_input.message"))
								  .SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S).Open();
					  	}
						else {
							// Built from the typed user id and token and passed to the result
							// window, which runs the device link.
							Network.DeviceLinkInfo accountMigrationInfo = new Network.DeviceLinkInfo(content.UserIdInputVal, content.PasswordInputVal);
							ShowDeviceLinkTokenInputResultWindow(accountMigrationInfo, parent, onSceneChangeHandler);
							window.Close();
						}
				  })
				  .SetContentsAnchor(content.gameObject);
			window.Open();
		}
		
		/// <summary>
		/// 端末連携情報入力結果画面ウィンドウ
		/// </summary>
		public static void ShowDeviceLinkTokenInputResultWindow(IDeviceLinkInfo deviceLinkInfo, GameObject parent, Action onSceneChangeHandler)
		{
			DalnomexCommonWindowBase window = DalnomexCommonWindowBase.CreateCommonWindow(parent);
			MigrationDeviceLinkTokenInputResultContent content = MigrationDeviceLinkTokenInputResultContent.Create(window.baseSprite.gameObject);
			// Success opens a size S window whose OK invokes the handler directly, with no
			// device-link check as there is after a password migration. Failure destroys the
			// content and closes the window unopened.
			content.ExecuteDeviceLink(deviceLinkInfo, (bool isSuccess) => {
				if (isSuccess) {
					window.SetTitle(Localize.Get("migration.device_link_token_input.result_window.title"))
						  .SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S)
						  .AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, () => {
							window.Close();
							InvocationHelper.InvokeSafe(onSceneChangeHandler);
						})
					    .SetContentsAnchor(content.gameObject);
					window.Open();
				}
				else {
					UnityEngine.Object.Destroy(content.gameObject);
					window.Close();
				}
			});
		}
		#endregion

		#region Account Restore Start

		/// <summary>
		/// 引き継ぎ前確認ウィンドウ表示
		/// </summary>
		public static void ShowBeforeMigrationWindow(GameObject parent, Action onSceneChangeHandler)
		{
			DalnomexCommonWindowBase window = DalnomexCommonWindowBase.CreateCommonWindow(parent);
			// The same content class serves both the before-migration and the before-restore
			// confirmations. Only the two message strings and the title differ.
			MigrationBeforeMigrationOrAccountRestoreContent content = MigrationBeforeMigrationOrAccountRestoreContent.Create(
				window.baseSprite.gameObject,
				Localize.Get("migration.before_migration.window.message1"),
				Localize.Get("migration.before_migration.window.message2")
				);
			window.SetTitle(Localize.Get("migration.before_migration.window.title"))
				  .SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_M)
				  .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, () => {
					  window.Close();
				  })
				  .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, () => {
					  // OK leads straight to the password input window, which is started before
					  // this window closes.
					  ShowMigrationPasswordInputWindow(parent, onSceneChangeHandler);
					  window.Close();
				  })
				  .SetContentsAnchor(content.gameObject);
			window.Open();
		}
		
		/// <summary>
		/// アカウント復元前確認ウィンドウ表示
		/// </summary>
		public static void ShowBeforeAccountRestoreWindow(GameObject parent, Action onSceneChangeHandler)
		{
			// Depth 6000 from BEFORE_ACCOUNT_RESTORE_WINDOW_DEPTH is applied right after creation,
			// before content and buttons are added. No other window in this class sets a depth.
			DalnomexCommonWindowBase window = DalnomexCommonWindowBase.CreateCommonWindow(parent);
			
			// パネル深度を設定
			window.SetPanelDepth(BEFORE_ACCOUNT_RESTORE_WINDOW_DEPTH);

			MigrationBeforeMigrationOrAccountRestoreContent content = MigrationBeforeMigrationOrAccountRestoreContent.Create(
				window.baseSprite.gameObject,
				Localize.Get("migration.before_account_restore.window.message1"),
				Localize.Get("migration.before_account_restore.window.message2")
				);
			window.SetTitle(Localize.Get("migration.before_account_restore.window.title"))
				  .SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_M)
				  .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, () => {
					  window.Close();
				  })
				  .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, () => {
					  // Confirming a restore opens no further window here. It only invokes the
					  // handler, then closes this window.
					  InvocationHelper.InvokeSafe(onSceneChangeHandler);
					  window.Close();
				  })
				  .SetContentsAnchor(content.gameObject);
			window.Open();
		}

		/// <summary>
		/// アカウント復元ウィンドウ表示
		/// </summary>
		public static void ShowMigrationRestoreWindow(Action onSceneChangeHandler, bool isAppReview)
		{
			// Delegates entirely to AccountRestoreWindow, passing the review flag first and the
			// handler second, the reverse of this method's parameter order.
			AccountRestoreWindow.Create(isAppReview, onSceneChangeHandler);
		}
		#endregion

		/// <summary>
		/// 連携促進ウィンドウ表示
		/// </summary>
		public static void ShowMigrationAccountSyncWindow(Action onSceneChangeHandler)
		{
			// Delegates entirely to AccountSyncWindow, which receives the handler unchanged.
			AccountSyncWindow.Create(onSceneChangeHandler);
		}
		
		#region Util
		
		/// <summary>
		/// 引き継ぎ情報バリデーションに対してアルファ値でWidget選択を出し分けするためのボタンを作成して返します
		/// ここで切り出したのは、冗長なコードを回避するため
		/// </summary>
		private static DalnomexWindowButton _CreateDoubleOKControllableButton(DalnomexCommonWindowBase window, string useBtnName, Action onClick)
		{
			// The button is created on the window's GameObject but set up against baseSprite's
			// transform in the DOUBLE_RIGHT slot. It is orange and plays the OK sound, so it
			// stands in for a DOUBLE_OK button while the caller keeps a reference for enabling and
			// dimming it.
			DalnomexWindowButton button = DalnomexWindowButton.CreateWindowButton(window.gameObject);
			button.SetButtonColor(DalnomexWindowButton.ButtonColor.ORANGE);
			button.Setup(window.baseSprite.cachedTransform, DalnomexWindowButton.ButtonSide.DOUBLE_RIGHT, useBtnName, onClick);
			button.playSEType = DalnomexButtonBase.ButtonSEType.OK;
			// The button is returned without being added to the window, so callers must pass it to
			// AddButton themselves.
			return button;
		}
		#endregion
	}
}
