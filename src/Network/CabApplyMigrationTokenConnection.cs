/*
 * Applies a device-link migration token, using the stored id and password, through the platform
 * SDK's device link API. The constructor stores the link info and error handler before calling
 * Execute, so the platform step can read them. The callback's user token is only logged as
 * received and is not kept. Errors go to OnError and are logged. OnDalnomexError then turns every
 * real error into a close window.
 */
using CAB;
using CAB.DTO;
using TalsaRa;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Network
{
    public class CabApplyMigrationTokenConnection : PlatformConnection
    {
        private IDeviceLinkInfo deviceLinkInfo;

        public CabApplyMigrationTokenConnection(IDeviceLinkInfo deviceLinkInfo, Action<bool> onfinished, PlatformConnection.NextStepOnErrorHandler handler, bool interrupt = false) : base(onfinished)
        {
            this.deviceLinkInfo = deviceLinkInfo;
            _NextStepOnErrorHandler = handler;
            Execute(false, interrupt);
        }

        protected override void _ExecutePlatformConnect(Action OnSuccess, Action<Error> OnError)
        {
            // Only the id is written to the log; the password is passed to the SDK but never
            // logged.
            Debug.Log(TextUtility.GetUnityColorString(Color.cyan, "SybeVik.DeviceLink.ApplyMigrationToken id: " + deviceLinkInfo.id));
            Debug.Log(TextUtility.GetUnityColorString(Color.green, "SybeVik.DeviceLink.ApplyMigrationToken try with token."));

            SybeVik.DeviceLink.ApplyMigrationToken(deviceLinkInfo.id, deviceLinkInfo.password, (userToken) =>
            {
                // The received user token is not stored; success is signalled only through
                // OnSuccess.
                Debug.Log("ApplyMigrationToken.callback.userToken received.");

                OnSuccess();

                Debug.Log(TextUtility.GetUnityColorString(Color.green, "SybeVik.DeviceLink.ApplyMigrationToken success."));
            }, error =>
            {
                OnError(error);

                var errorMessage = string.Format("SybeVik.DeviceLink.ApplyMigrationToken fail. domain:{0}, code:{1}, message:{2}",
                    error.domain,
                    error.code,
                    error.message
                );
                Debug.LogError(TextUtility.GetUnityColorString(Color.green, errorMessage));
            });
        }

        protected override IEnumerator OnDalnomexError(DalnomexConnectionError error)
        {
            if (error != null && error.IsError)
            {
                // "migration.notFound" shows its own not-found message, and yield break skips the
                // base handler.
                if (error.Code == "migration.notFound")
                {
                    CreateCloseWindow(
                        Localize.Get("migration.device_link_token_input.error_window.title"),
                        Localize.Get("migration.device_link_token_input.error_window.not_found.message"));

                    yield break;
                }
                else
                {
                    // Every other error code shows the common failure message, so the base handler
                    // is skipped for all real errors.
                    CreateCloseWindow(
                        Localize.Get("migration.device_link_token_input.error_window.title"),
                        Localize.Get("migration.device_link_token_input.fail_window.common.message"));

                    yield break;
                }
            }

            // Reached only when the error is null or is not flagged as an error.
            yield return base.OnDalnomexError(error);
        }

    }
}
