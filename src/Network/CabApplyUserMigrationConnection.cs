/*
 * Applies a user migration by passing a stored migration token to the platform SDK, as a
 * connection that starts from its constructor. The migration info and error handler are assigned
 * before Execute, so the platform step can read them. The user token returned on success is not
 * kept; success and failure go to OnSuccess and OnError. OnDalnomexError then maps error codes to
 * close windows.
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
    public class CabApplyUserMigrationConnection : PlatformConnection
    {
        private IMigrationInfo migrationInfo;

        public CabApplyUserMigrationConnection(IMigrationInfo migrationInfo, Action<bool> onfinished, PlatformConnection.NextStepOnErrorHandler handler) : base(onfinished)
        {
            this.migrationInfo = migrationInfo;
            _NextStepOnErrorHandler = handler;
            Execute();
        }

        protected override void _ExecutePlatformConnect(Action OnSuccess, Action<Error> OnError)
        {
            // The token is masked in this log line rather than written out.
            Debug.Log("_ExecutePlatformConnect(token : ***)");

            SybeVik.ApplyUserMigration(migrationInfo.migrationToken, (userToken) =>
            {
                Debug.Log("ApplyUserMigration.callback.userToken received.");

                OnSuccess();

                Debug.Log(TextUtility.GetUnityColorString(Color.green, "SybeVik.CabApplyUserMigrationConnection success."));
            }, error =>
            {
                OnError(error);

                var errorMessage = string.Format("SybeVik.CabApplyUserMigrationConnection fail. domain:{0}, code:{1}, message:{2}",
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
                // "Error sample" only writes a log line and falls through to the base handler,
                // with no window.
                if (error.Code == "Error sample")
                {
                    Debug.Log("Can't execute editor");
                }
                else if (error.Code == "api.notFound")
                {
                    // "api.notFound" shows the not-found message and ends without the base
                    // handler.
                    CreateCloseWindow(Localize.Get("migration.password_input.fail_window.title"),
                                      Localize.Get("migration.password_input.fail_window.message"));
                    yield break;
                }
                else if (error.Code == "api.expired")
                {
                    // "api.expired" gets a separate expiry message under the same title.
                    CreateCloseWindow(Localize.Get("migration.password_input.fail_window.title"),
                                      Localize.Get("migration.password_input.fail_window.api.expired.message"));
                    yield break;
                }
                else
                {
                    // Any other error code shows the common failure message.
                    CreateCloseWindow(Localize.Get("migration.password_input.fail_window.title"),
                                      Localize.Get("migration.password_input.fail_window.common.message"));
                    yield break;
                }
            }
            // Reached for a null error, a result that is not an error, or the "Error sample" code.
            yield return base.OnDalnomexError(error);
        }

    }
}
