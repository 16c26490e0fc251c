/*
 * Applies an account migration by sending the stored id and password to the platform SDK, then
 * maps failures to close windows. The constructor stores the migration info and error handler
 * before calling Execute, so both are in place when the platform step runs. On success the
 * returned token is not kept. On error the SDK error goes to OnError and is logged with its
 * domain, code and message. OnDalnomexError then picks the window text from the error code.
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
    public class CabApplyAccountMigrationConnection : PlatformConnection
    {
        private IAccountMigrationInfo _accountMigrationInfo;

        public CabApplyAccountMigrationConnection(IAccountMigrationInfo accountMigrationInfo, Action<bool> OnFinished, PlatformConnection.NextStepOnErrorHandler handler, bool interrupt = false) : base(OnFinished)
        {
            _accountMigrationInfo = accountMigrationInfo;
            _NextStepOnErrorHandler = handler;
            Execute(false, interrupt);
        }

        protected override void _ExecutePlatformConnect(Action OnSuccess, Action<Error> OnError)
        {
            Debug.Log(TextUtility.GetUnityColorString(Color.green, "SybeVik.ApplyAccountMigration."));

            // OnSuccess runs before the success log, so the log line comes after any work the
            // finish path triggers.
            SybeVik.ApplyAccountMigration(_accountMigrationInfo.id, _accountMigrationInfo.password, token =>
            {
                OnSuccess();

                Debug.Log(TextUtility.GetUnityColorString(Color.green, "SybeVik.ApplyAccountMigration success."));
            }, error =>
            {
                OnError(error);

                var errorMessage = string.Format("SybeVik.ApplyAccountMigration fail. domain:{0}, code:{1}, message:{2}",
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
                // A code equal to "Error sample" only writes a log line, then falls through to the
                // base handler with no window.
                if (error.Code == "Error sample")
                {
                    Debug.Log("Can't execute editor");
                }
                else if (error.Code == "api.notFound")
                {
                    // "api.notFound" gets its own message under the shared title, and yield break
                    // skips the base handler.
                    CreateCloseWindow(Localize.Get("migration.password_input.fail_window.title"), 
                                      Localize.Get("migration.password_input.fail_window.message"));
                    yield break;
                }
                else
                {
                    // Any other error code shows the common failure message under the same title,
                    // also without the base handler.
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
