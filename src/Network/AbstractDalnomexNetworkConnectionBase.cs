/*
 * Runs one network exchange as a Unity coroutine, and the same object serves as a yield
 * instruction that stays pending until that run ends. Connection drives _Execute, which first runs
 * the connect, wait and error loop and then, after a success, runs each chained interrupt step in
 * turn. Subclasses supply how to connect, wait, retry and build an error. The loop checks the
 * before-connection and after-connection intercepter chains. On an error the default handler opens
 * a dialog whose buttons set state to RETRY or CANCEL, and the loop polls state for that choice.
 */
using UnityEngine;
using System.Collections;
using CAB.DTO;
using TalsaRa;

namespace Network
{
	public abstract class AbstractDalnomexNetworkConnectionBase : CustomYieldInstruction, IDalnomexNetworkConnection
	{
		/// <summary>
		/// NONE means no choice has been made yet. The error loop waits while state is NONE, so a
		/// button, handler or callback must set RETRY or CANCEL before it can go on.
		/// </summary>
		public enum State {
			NONE,
			RETRY,
			CANCEL,
		}
		public State state{ get;protected set; }
		/// <summary>
		/// Set true only after OnConnectionSuccess passes, or by the OK button. A failing interrupt
		/// step sets it back to false.
		/// </summary>
		protected bool _isSuccess;
		public bool IsSuccess { get{ return _isSuccess; } }

		/// <summary>
		/// Unity keeps a coroutine that yields this object suspended while this is true. It starts
		/// true and Connection clears it only after _Execute finishes, so yielding the object waits
		/// for the whole run.
		/// </summary>
		public override bool keepWaiting{ get{ return _keeping; } }
		protected bool _keeping = true;

		/// <summary>
		/// A multicast delegate of follow-up coroutines. When it is non-null, the loop skips the
		/// subclass error check, and the steps run after a success.
		/// </summary>
		protected ConnectionInterruptHanlder _InterruptSteps;
		public ConnectionIntercepter Intercepter { get; set; }
		public ConnectionIntercepter BeforeConnectionIntercepter { get; set; }
		ConnectionErrorHandler _errorHandler;

		public AbstractDalnomexNetworkConnectionBase()
		{
			this.state = State.NONE;
		}

		public virtual IEnumerator Connection(MonoBehaviour executer)
		{
			_keeping = true;
			yield return _Execute(executer);

			_keeping = false;
		}

		protected virtual IEnumerator _Execute(MonoBehaviour executer)
		{
			yield return _ExecuteConnection(executer);
			yield return _InvokeInterruptSteps();
		}

		protected virtual IEnumerator _ExecuteConnection(MonoBehaviour executer)
		{
			// If a before-connection intercepter reports an error, _Connect is skipped and the
			// first pass goes straight to error handling.
			var error = GetBeforeConnectionIntercepterError();
			if (error == null || !error.IsError)
			{
				_Connect();
			}

			for (;;)
			{
				// Reset on every pass so that the poll below waits for a fresh choice, not the one
				// from the last dialog.
				this.state = State.NONE;
				if (error == null || !error.IsError)
				{
					yield return _WaitForConnection(executer);
					error = GetIntercepterError();

					if (error == null || !error.IsError)
					{
						// When interrupt steps exist, the subclass error is not consulted, so the
						// pass counts as a success and the steps run afterwards.
						if (_InterruptSteps == null)
						{
							error = _GetDalnomexConnectionError();
						}
					}
				}
				if (error != null && error.IsError)
				{
					// ネットワークで通信エラーになった後に、とりあえずエラーダイアログが連続してださないように一瞬待つ
					yield return new WaitForSeconds(0.3f);

					// ErrorHandler returns a coroutine. Yielding it runs it, normally opening the
					// dialog, before state is polled.
					yield return ErrorHandler.Invoke(error, executer);

					// Polls once per frame. The connection stays here until a button or handler
					// sets state.
					while (state == State.NONE)
						yield return 0;

					// RETRY clears the error and calls _Retry, so the next pass waits again
					// without calling _Connect. Any other state ends the loop with _isSuccess
					// still false.
					if (state == State.RETRY)
					{
						// Retry
						error = null;
						_Retry();
					}
					else
					{
						// Cancel
						break;
					}
				}
				else
				{
					// If the subclass rejects the received data, a "client.validation_error" is
					// reported and the loop ends at once. It does not wait for a state choice.
					if(false == OnConnectionSuccess(executer))
					{
						error = new DalnomexConnectionError("client.validation_error");
						yield return ErrorHandler.Invoke(error, executer);
						break;
					}

					_isSuccess = true;
					break;
				}
			}
		}

		/// <summary>
		/// Runs the steps in the order they were added. Each step reports through its callback, and
		/// the first one that reports failure clears _isSuccess and skips the remaining steps.
		/// </summary>
		protected virtual IEnumerator _InvokeInterruptSteps()
		{
			if (IsSuccess && _InterruptSteps != null)
			{
				// Splitting the multicast delegate lets each step run as its own coroutine and be
				// checked on its own.
				var steps = _InterruptSteps.GetInvocationList();

				foreach (ConnectionInterruptHanlder step in steps)
				{
					var success = false;
					//　終了後処理を実行。
					//　戻り値が失敗ならばLogin失敗とする
					yield return step((e) => success = e, true);
					if (!success)
					{
						_isSuccess = false;
						break;
					}
				}
			}

			yield break;
		}

		/// <summary>
		/// Calls the intercepters in order and returns the first error whose IsError is true; later
		/// intercepters are then not called. It returns null for a null chain or when no
		/// intercepter reports an error.
		/// </summary>
		protected virtual DalnomexConnectionError ExecuteIntercepter(ConnectionIntercepter intercepter)
		{
			if (intercepter != null)
			{
				var invocationList = intercepter.GetInvocationList ();
				foreach(ConnectionIntercepter i in invocationList){
					var error = i ();
					if (error != null && error.IsError)
					{
						//エラー中断
						return error;
					}
				}
			}

			return null;
		}

		protected virtual DalnomexConnectionError GetBeforeConnectionIntercepterError()
		{
			return ExecuteIntercepter (BeforeConnectionIntercepter);
		}

		protected virtual DalnomexConnectionError GetIntercepterError()
		{
			return ExecuteIntercepter (Intercepter);
		}

		protected abstract DalnomexConnectionError _GetDalnomexConnectionError();
		protected abstract void _Connect();
		protected abstract IEnumerator _WaitForConnection(MonoBehaviour executer);
		protected abstract void _Retry();


		/// <summary>
		/// Falls back to ErrorCoroutine on first read. Assigning null brings that default back on
		/// the next read.
		/// </summary>
		public virtual ConnectionErrorHandler ErrorHandler { 
			get {
				if (_errorHandler == null) {
					_errorHandler = this.ErrorCoroutine;
				}
				return _errorHandler;
			}
			set {
				_errorHandler = value;
			}
		}


		/// <summary>
		/// Waits for the common error handling, run as a coroutine on executer, and then logs the
		/// code, message and detail.
		/// </summary>
		protected IEnumerator ErrorCoroutine(DalnomexConnectionError error, MonoBehaviour executer)
		{
			yield return executer.StartCoroutine(this.OnDalnomexCommonError(error));

			LoggerManager.logger.Log(LogType.Error, string.Format("[NetworkError] code: {0}, message: {1}, detail: {2}",
				error.Error.code, error.Error.message, error.Error.detail));
		}


		/// <summary>
		/// Maintenance, Ban and ForceUpdate never reach OnDalnomexError, so subclass overrides of it do
		/// not see these results.
		/// </summary>
		IEnumerator OnDalnomexCommonError(DalnomexConnectionError error)
		{
			// Maintenance, Ban and ForceUpdate are handled here with their own windows or actions.
			// IgnoreError sets CANCEL at once, so the loop ends without a dialog. Every other
			// result goes through the subclass hooks and OnDalnomexError.
			switch (error.GetDisplay().Result)
			{
			case ConnectionResult.Maintenance:
				CreateMaintenanceWindow(error.Maintenance);
				break;

			case ConnectionResult.Ban:
				// The flag is set before leaving. State becomes CANCEL only once the title-scene
				// callback in BackTitle runs.
				DalnomexDataManager.BanFlag = true;
				BackTitle();
				break;

			case ConnectionResult.ForceUpdate:
				CreateForceUpateWindow(error.GetDisplay().Title, error.GetDisplay().Message);
				break;

			case ConnectionResult.IgnoreError:
				this.state = State.CANCEL;
				break;

			default:
				// The display is cleared before the subclass title, message and result handlers
				// are attached, and OnDalnomexError reads it again afterwards.
				error.ClearDisplay();
				if (GetErrorTitleHandler() != null)
				{
					error.TitleHandler += this.GetErrorTitleHandler();
				}

				if (GetErrorMessageHandler() != null)
				{
					error.MessageHandler += this.GetErrorMessageHandler();
				}

				if (GetErrorResultHandler() != null)
				{
					error.ResultHandler += this.GetErrorResultHandler();
				}
				yield return OnDalnomexError(error);
				break;
			}
		}

		/// <summary>
		/// Maps the display result to a dialog; results not listed get a single retry button. For
		/// Title, a contact button is added when IsErrorCodeHashed is true.
		/// </summary>
		protected virtual IEnumerator OnDalnomexError(DalnomexConnectionError error)
		{
			var errorDisplay = error.GetDisplay();
			switch (errorDisplay.Result)
			{
			case ConnectionResult.Title:
				if(false == error.IsErrorCodeHashed){
					CreateBackTitleWindow (errorDisplay.Title, errorDisplay.Message);
				}else{
					CreateBackTitleWindowWithContactButton(errorDisplay.Title, errorDisplay.Message);
				}
				break;

			case ConnectionResult.Retry:
				CreateRetryWindow(errorDisplay.Title, errorDisplay.Message);
				break;

			case ConnectionResult.RetryOrCancel:
				CreateRetryOrCancelWindow(errorDisplay.Title, errorDisplay.Message);
				break;

			case ConnectionResult.Cancel:
				CreateCancelWindow(errorDisplay.Title, errorDisplay.Message);
				break;

			default:
				CreateRetryWindow(errorDisplay.Title, errorDisplay.Message);
				break;
			}

			yield break;
		}

		protected void CreateBackTitleWindow(string title, string message)
		{
			var window = this.CreateWindowBase(title, message);
			window.AddButton(this.CreateBackTitleButton(window, DalnomexWindowButton.ButtonSide.SINGLE_BOTTOM));
			
			window.Open();
		}

		protected void CreateBackTitleWindowWithContactButton(string title, string message)
		{
			var window = this.CreateWindowBase(title, message);
			window.AddButton(this.CreateBackTitleButton(window, DalnomexWindowButton.ButtonSide.DOUBLE_RIGHT));
			window.AddButton(this.CreateContactButton(window, DalnomexWindowButton.ButtonSide.DOUBLE_LEFT, title, message));

			window.Open();
		}

		/// <summary>
		/// State changes to CANCEL only in the callback passed to ReturnToTitleScene. Until then
		/// the error loop keeps polling.
		/// </summary>
		protected void BackTitle()
		{
			DalnomexErrorUtility.ReturnToTitleScene(() =>
				{
					this.state = State.CANCEL;
				});
		}
		/// <summary>
		/// Opens the contact window under the root of the given window. Its callback reopens the
		/// back-to-title window with a contact button, so the user gets the same choice again.
		/// </summary>
		protected void OpenContactWindow(DalnomexCommonWindowBase window, string backWindowTitle, string backWindowMessage) {
			ContractWindow.OpenWindow(NGUITools.GetRoot(window.gameObject), () =>{
				CreateBackTitleWindowWithContactButton (backWindowTitle, backWindowMessage);
			}, GameDefine.PAYMENT_SETTLEMENT_URL );
		}

		protected void CreateRetryWindow(string title, string message)
		{
			var window = this.CreateWindowBase(title, message);
			window.AddButton(this.CreateRetryButton(window, DalnomexWindowButton.ButtonSide.SINGLE_BOTTOM));
			
			window.Open();
		}

		protected void CreateRetryOrCancelWindow(string title, string message)
		{
			var window = this.CreateWindowBase(title, message);
			window.AddButton(this.CreateCancelButton(window, DalnomexWindowButton.ButtonSide.DOUBLE_LEFT))
				.AddButton(this.CreateRetryButton(window, DalnomexWindowButton.ButtonSide.DOUBLE_RIGHT));
			
			window.Open();
		}

		protected void CreateCancelWindow(string title, string message)
		{
			var window = this.CreateWindowBase(title, message);
			window.AddButton(this.CreateCancelButton(window, DalnomexWindowButton.ButtonSide.SINGLE_BOTTOM));
			
			window.Open();
		}

		protected void CreateCloseWindow(string title, string message)
		{
			var window = this.CreateWindowBase(title, message);
			window.AddButton(this.CreateCloseButton(window, DalnomexWindowButton.ButtonSide.SINGLE_BOTTOM));

			window.Open();
		}

		/// <summary>
		/// Both maintenance window callbacks return to the title, which in turn cancels the
		/// connection.
		/// </summary>
		protected void CreateMaintenanceWindow(DalnomexConnectionError.MaintenanceInfo maintenanceInfo)
		{
			var window = MaintenanceWindow.Create(
				maintenanceInfo,
				() => { BackTitle(); },
				() => { BackTitle(); }
			 );	
			window.Open();
		}

		/// <summary>
		/// Only a real ban gets a callback, and that callback returns to the title without touching
		/// state. The window is returned to the caller.
		/// </summary>
		protected BanWindow CreateBanWindow(DalnomexConnectionError.BanInfo banInfo)
		{
			BanWindow window;
			if(banInfo.IsBan)
			{
				window = BanWindow.Create(
					banInfo,
					() => { DalnomexErrorUtility.ReturnToTitleScene(null); },
					null
				);
			}
			else
			{
				window = BanWindow.Create(
					banInfo,
					null,
					null
				);
			}
			window.Open();
			return window;
		}

		protected void CreateForceUpateWindow(string title, string message)
		{
			var window = this.CreateWindowBase(title, message);
			window.AddButton(this.CreateForceUpdateButton(window, DalnomexWindowButton.ButtonSide.SINGLE_BOTTOM));
			
			window.Open();
		}

		protected void CreateOkAndCancelWindow(string title, string message){
			var window = this.CreateWindowBase(title, message);
			window.AddButton(this.CreateCancelButton(window, DalnomexWindowButton.ButtonSide.DOUBLE_LEFT))
				.AddButton(this.CreateOkButton(window, DalnomexWindowButton.ButtonSide.DOUBLE_RIGHT));
			
			window.Open();
		}

		/// <summary>
		/// Every error dialog starts here: a small window with the given title and message.
		/// </summary>
		private DalnomexCommonWindowBase CreateWindowBase(string title, string message)
		{
			var window = DalnomexCommonWindowBase.CreateCommonWindow(ScreenManager.GetUIRootObject());

			// 通信エラーのダイアログを表示しているときは優先順位を一番上にしたい
			window.isShowCloseButton = false;

			window.SetWindowSize(DalnomexCommonWindowBase.WINDOW_S_WIDTH, DalnomexCommonWindowBase.WINDOW_S_MIN_HEIGHT)
			.SetTitle(title)
			.SetMessage(message);
			// A high NGUI panel depth draws the dialog above panels with lower depth.
			window.SetPanelDepth(3000);

			return window;
		}

		/// <summary>
		/// The button returns to the title, which cancels the connection, closes the dialog and
		/// then opens the store page.
		/// </summary>
		private DalnomexButtonBase CreateForceUpdateButton(DalnomexCommonWindowBase window, DalnomexWindowButton.ButtonSide side)
		{
			var button = CreateButton(window, DalnomexWindowButton.ButtonColor.ORANGE);
			button.Setup (
				window.baseSprite.cachedTransform,
				side,
				Localize.Get ("ui.popup.forceupdate"),
				() => {
					BackTitle ();
					window.Close ();
					OnGotoStore ();
				}
				);
			return button;
		}

		private DalnomexButtonBase CreateBackTitleButton(DalnomexCommonWindowBase window, DalnomexWindowButton.ButtonSide side)
		{
			var button = this.CreateButton(window, DalnomexWindowButton.ButtonColor.ORANGE);
			button.Setup(
				window.baseSprite.cachedTransform,
				side,
				Localize.Get("ui.popup.back_title"),
				() => {
					BackTitle();
					window.Close();
				}
			);
			return button;
		}

		private DalnomexButtonBase CreateContactButton(DalnomexCommonWindowBase window, DalnomexWindowButton.ButtonSide side,string backWindowTitle, string backWindowMessage)
		{
			var button = this.CreateButton(window, DalnomexWindowButton.ButtonColor.CYAN);
			button.Setup(
				window.baseSprite.cachedTransform,
				side,
				Localize.Get("ui.popup.contact"),
				() => {
					OpenContactWindow(window, backWindowTitle, backWindowMessage);
					window.Close();
				}
			);
			return button;
		}

		/// <summary>
		/// Setting RETRY releases the poll in the error loop, which then calls _Retry.
		/// </summary>
		private DalnomexButtonBase CreateRetryButton(DalnomexCommonWindowBase window, DalnomexWindowButton.ButtonSide side)
		{
			var button = this.CreateButton(window, DalnomexWindowButton.ButtonColor.ORANGE);
			button.Setup(
				window.baseSprite.cachedTransform,
				side,
				Localize.Get("ui.popup.connection_retry"),
				() => {
					this.state = State.RETRY;
					window.Close();
				}
			);
			return button;
		}

		private DalnomexButtonBase CreateCloseButton(DalnomexCommonWindowBase window, DalnomexWindowButton.ButtonSide side)
		{
			var button = this.CreateButton(window, DalnomexWindowButton.ButtonColor.GRAY);
			button.Setup(
				window.baseSprite.cachedTransform,
				side,
				Localize.Get("ui.popup.close"),
				() => {
					this.state = State.CANCEL;
					window.Close();
				}
			);
			return button;
		}

		private DalnomexButtonBase CreateCancelButton(DalnomexCommonWindowBase window, DalnomexWindowButton.ButtonSide side)
		{
			var button = this.CreateButton(window, DalnomexWindowButton.ButtonColor.GRAY);
			button.Setup(
				window.baseSprite.cachedTransform,
				side,
				Localize.Get("ui.popup.cancel"),
				() => {
					this.state = State.CANCEL;
					window.Close();
				}
			);
			return button;
		}

		/// <summary>
		/// Sets CANCEL so that the loop exits, but also marks the connection successful, so
		/// interrupt steps still run.
		/// </summary>
		private DalnomexButtonBase CreateOkButton(DalnomexCommonWindowBase window, DalnomexWindowButton.ButtonSide side){
			var button = this.CreateButton (window, DalnomexWindowButton.ButtonColor.ORANGE);
			button.Setup (
				window.baseSprite.cachedTransform,
				side,
				Localize.Get("ui.popup.ok"),
				() => {
					this.state = State.CANCEL;
					window.Close ();
					this._isSuccess=true;
				}
			);
			return button;
		}

		/// <summary>
		/// Also binds the Android back key to this button at the window's popup depth.
		/// </summary>
		private DalnomexWindowButton CreateButton(DalnomexCommonWindowBase window, DalnomexWindowButton.ButtonColor color)
		{
			var button = this.CreateButton(window);
			button.SetButtonColor(color);
			DalnomexKeyBinding.AddAndroidBackKeyBinding(button.gameObject,window.popupDepth);
			return button;
		}

		private DalnomexWindowButton CreateButton(DalnomexCommonWindowBase window)
		{
			return DalnomexWindowButton.CreateWindowButton(window.gameObject);
		}

		/// <summary>
		/// The title, message and result hooks return null by default, so no extra handler is
		/// attached.
		/// </summary>
		protected virtual DalnomexConnectionError.ErrorTitleHandler GetErrorTitleHandler()
		{
			return null;
		}

		protected virtual DalnomexConnectionError.ErrorMessageHandler GetErrorMessageHandler()
		{
			return null;
		}

		protected virtual DalnomexConnectionError.ErrorResultHandler GetErrorResultHandler()
		{
			return null;
		}

		/// <summary>
		/// Returning false turns a received response into a validation error.
		/// </summary>
		protected virtual bool OnConnectionSuccess(MonoBehaviour executer)
		{
			return true;
		}

		/// <summary>
		/// Opens the store URL from GameDefine in the platform's handler.
		/// </summary>
		protected void OnGotoStore()
		{
			Application.OpenURL(GameDefine.GOOGLE_PLAY_URL);
		}
	}
}
