/*
 * Registers this device through the platform's device link API and reports the result through
 * OnSuccess or OnError, with log lines at the start and for the outcome. The constructor stores
 * the next-step error handler and calls Execute with the interrupt flag, so registration starts
 * when the object is created.
 */
using System;
using CAB;
using CAB.DTO;
using UnityEngine;
using TalsaRa;

namespace Network
{
    /// <summary>
    /// 登録トークン取得コネクション
    /// </summary>
    public class CabDeviceLinkAddSelfConnection : PlatformConnection
    {
        public CabDeviceLinkAddSelfConnection(Action<bool> OnFinished, PlatformConnection.NextStepOnErrorHandler handler, bool interrupt = false) : base(OnFinished)
        {
            // Stored before Execute, because the request is started from inside this constructor.
            _NextStepOnErrorHandler = handler;
            Execute(false, interrupt);
        }

        protected override void _ExecutePlatformConnect(Action OnSuccess, Action<Error> OnError)
        {
            Debug.Log(TextUtility.GetUnityColorString(Color.green, "SybeVik.DeviceLink.AddSelf."));
            // Registers this device with the device link API. Any failure is logged with its
            // domain, code and message.
            SybeVik.DeviceLink.AddSelf(
                () =>
                {
                    // OnSuccess is called before the success log line is written.
                    OnSuccess();

                    Debug.Log(TextUtility.GetUnityColorString(Color.green, "SybeVik.DeviceLink.AddSelf success."));
                },
                (error) =>
                {
                    OnError(error);

                    var errorMessage = string.Format("SybeVik.DeviceLink.AddSelf fail. domain:{0}, code:{1}, message:{2}",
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
