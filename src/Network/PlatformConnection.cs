/*
 * Adapts a platform call, supplied by subclasses through _ExecutePlatformConnect, to the base
 * connection loop. _Connect marks the connection busy, and the success or error callback clears
 * that flag, storing any Error. _WaitForConnection polls the flag every frame. Execute adds an
 * intercepter that, on an error, may ask _NextStepOnErrorHandler for a follow-up step to chain,
 * and then hands the connection to the manager. After the base run, the optional callback receives
 * the final success flag.
 */
using System;
using System.Collections;
using CAB.DTO;
using UnityEngine;

namespace Network
{
	public abstract class PlatformConnection : AbstractDalnomexNetworkConnectionBase
	{
		//プラットフォ―ムエラー発生時の次コネクションを取得するためのデリゲート
		public delegate ConnectionInterruptHanlder NextStepOnErrorHandler(Error error);
		//プラットフォ―ムエラー発生時の次コネクションを取得するための関数オブジェクトのフィールド
		protected NextStepOnErrorHandler _NextStepOnErrorHandler{ get; set; }


		bool _isConnecting;
		//エラー
		protected Error _Error;
		//コールバック
		protected Action<bool> _Onfinished;

		public PlatformConnection():base()
		{}
		public PlatformConnection(Action<bool> onfinished):base()
		{
			_Onfinished = onfinished;
		}


		/// <summary>
		/// Always returns null, so a platform error never stops the intercepter stage. If a next
		/// step was chained, the base loop skips _GetDalnomexConnectionError and treats the pass as
		/// a success so that the step runs; otherwise the stored Error is reported.
		/// </summary>
		ConnectionIntercepter _PlatformIntercepter { get { return () => {

			if (_Error == null) 
			{
				return null;
			}

			//次に実行するものを取得するための
			if (_NextStepOnErrorHandler != null) 
			{
				var nextInterruption = _NextStepOnErrorHandler (_Error);
				if (nextInterruption != null) 
				{
					//割り込み処理として実行
					_InterruptSteps += nextInterruption;
					return null;
				}
			}

			return null;
		};}}


		protected override DalnomexConnectionError _GetDalnomexConnectionError()
		{
			return new DalnomexConnectionError(_Error);
		}


		protected override IEnumerator _Execute(MonoBehaviour executer)
		{
			yield return executer.StartCoroutine(base._Execute(executer));
			if (_Onfinished != null) {
				_Onfinished (IsSuccess);
			}
		}	

		/// <summary>
		/// Each call adds the platform intercepter to the chain again before queuing the
		/// connection.
		/// </summary>
		protected virtual void Execute(bool enableCache = false, bool interrupt = false)
		{
			//共通インターセプタに追加
			Intercepter += _PlatformIntercepter;

			TalsaRa.MonoBehaviourExtendSingleton<DalnomexConnectionManager>.Instance.Execute(this, interrupt);
		}

		protected override void _Connect()
		{
			_isConnecting = true;
			_ExecutePlatformConnect(() => {
				Debug.Log("success platform connection");
				_isConnecting = false;
			},
			(error) => 
				{
					Debug.LogError("failed platform connection:" + error.code + " " + error.domain + " " + error.message);
					_Error = error;
					_isConnecting = false;
				});
		}

		protected abstract void _ExecutePlatformConnect(Action OnSuccess, Action<Error> OnError);

		/// <summary>
		/// Clearing _Error first means the retried attempt is not judged by the previous failure.
		/// </summary>
		protected override void _Retry()
		{
			_Error = null;
			_Connect();
		}

		protected override IEnumerator _WaitForConnection(MonoBehaviour executer)
		{
			TalsaRa.MonoBehaviourExtendSingleton<DalnomexNetworkManager>.Instance.PreConnectionTask();

			// The flag is cleared only by one of the callbacks set up in _Connect.
			while (_isConnecting)
			{
				yield return null;
			}

			Loading.NetworkLoadingManager.Hide();
		}
	}
}
