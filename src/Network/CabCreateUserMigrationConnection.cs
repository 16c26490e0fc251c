/*
 * Requests a new user migration token from the platform SDK as soon as the object is built. The
 * token is wrapped in MigrationInfo for callers to read after a successful finish. Errors go to
 * OnError and are logged.
 */
using CAB;
using CAB.DTO;
using TalsaRa;
using System;
using UnityEngine;

namespace Network
{
    public class CabCreateUserMigrationConnection : PlatformConnection
    {
        public IMigrationInfo MigrationInfo { get; private set; }

        public CabCreateUserMigrationConnection(Action<bool> onfinished, PlatformConnection.NextStepOnErrorHandler handler) : base(onfinished)
        {
            _NextStepOnErrorHandler = handler;
            Execute();
        }

        protected override void _ExecutePlatformConnect(Action OnSuccess, Action<Error> OnError)
        {
            SybeVik.CreateUserMigration(migrationToken => 
            {
                // MigrationInfo is set before OnSuccess, so a finish callback can read it. After a
                // failure it stays null.
                this.MigrationInfo = new MigrationInfo(migrationToken);

                OnSuccess();

                Debug.Log(TextUtility.GetUnityColorString(Color.green, "SybeVik.CreateUserMigration success."));

            }, error =>
            {
                OnError(error);

                var errorMessage = string.Format("SybeVik.CreateUserMigration fail. domain:{0}, code:{1}, message:{2}",
                    error.domain,
                    error.code,
                    error.message
                );
                Debug.LogError(TextUtility.GetUnityColorString(Color.green, errorMessage));
            });
        }
    }
}
