/*
 * Creates an account migration by sending the stored id and password to the platform SDK, as a
 * connection that starts from its constructor. The info and error handler are assigned before
 * Execute so the platform step can read them. Success and failure go to OnSuccess and OnError, and
 * a failure is logged with its domain, code and message.
 */
using CAB;
using CAB.DTO;
using TalsaRa;
using System;
using UnityEngine;

namespace Network
{
    public class CabCreateAccountMigrationConnection : PlatformConnection
    {
        private IAccountMigrationInfo _accountMigrationInfo;

        public CabCreateAccountMigrationConnection(IAccountMigrationInfo accountMigrationInfo, Action<bool> OnFinished, PlatformConnection.NextStepOnErrorHandler handler, bool interrupt = false) : base(OnFinished)
        {
            _accountMigrationInfo = accountMigrationInfo;
            _NextStepOnErrorHandler = handler;
            Execute(false, interrupt);
        }

        protected override void _ExecutePlatformConnect(Action OnSuccess, Action<Error> OnError)
        {
            Debug.Log(TextUtility.GetUnityColorString(Color.green, "SybeVik.CreateAccountMigration."));

            // The success callback carries no data, so nothing is stored on this connection.
            SybeVik.CreateAccountMigration(_accountMigrationInfo.id, _accountMigrationInfo.password, () =>
            {
                OnSuccess();

                Debug.Log(TextUtility.GetUnityColorString(Color.green, "SybeVik.CreateAccountMigration success."));
            }, error =>
            {
                // This class does not override OnDalnomexError, so errors reach the base error
                // handling.
                OnError(error);

                var errorMessage = string.Format("SybeVik.CreateAccountMigration fail. domain:{0}, code:{1}, message:{2}",
                    error.domain,
                    error.code,
                    error.message
                );

                Debug.LogError(TextUtility.GetUnityColorString(Color.green, errorMessage));
            });
        }
    }
}
