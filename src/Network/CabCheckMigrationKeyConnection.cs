/*
 * Checks the current device-link migration state through the platform SDK, as a connection that
 * starts from its constructor. It stores only the error handler and passes the interrupt flag on
 * to Execute. The SDK's success and error callbacks are forwarded to OnSuccess and OnError, and
 * each outcome is logged.
 */
using System;
using CAB;
using CAB.DTO;
using UnityEngine;
using TalsaRa;

namespace Network
{
    /// <summary>
    /// 引き継ぎキーチェック用コネクション
    /// </summary>
    public class CabCheckMigrationKeyConnection : PlatformConnection
    {
        public CabCheckMigrationKeyConnection(Action<bool> onfinished, PlatformConnection.NextStepOnErrorHandler handler, bool interrupt = false) : base(onfinished)
        {
            _NextStepOnErrorHandler = handler;
            Execute(false, interrupt);
        }

        protected override void _ExecutePlatformConnect(Action OnSuccess, Action<Error> OnError)
        {
            Debug.Log(TextUtility.GetUnityColorString(Color.green, "SybeVik.DeviceLink.CheckMigrationKey try with token."));            
			
			// check current migration condition
			SybeVik.DeviceLink.Check(
                () =>
                {
                    OnSuccess();

                    Debug.Log(TextUtility.GetUnityColorString(Color.green, "SybeVik.DeviceLink.CheckMigrationKey success."));
                },
                (error) =>
                {
                    // The error is forwarded before logging, so the error handling path starts
                    // first.
                    OnError(error);

                    var errorMessage = string.Format("SybeVik.DeviceLink.CheckMigrationKey fail. domain:{0}, code:{1}, message:{2}",
                        error.domain,
                        error.code,
                        error.message
                    );
                    Debug.LogError(TextUtility.GetUnityColorString(Color.green, errorMessage));
                }
            );
		}
    }
}
