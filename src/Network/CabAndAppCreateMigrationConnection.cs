/*
 * Builds an and-app migration-create step that starts from its constructor and passes the
 * interrupt flag on to Execute. Its platform step logs one line and reports success without
 * calling the SDK. Neither the overwrite constant nor the stored auth info is read by that step.
 */
using CAB.DTO;
using TalsaRa;
using System;
using UnityEngine;

namespace Network
{
    public class CabAndAppCreateMigrationConnection : PlatformConnection
    {
        private const bool OVERWRITE_FLAG = true;

        private IAuthInfo _authInfo;

        public CabAndAppCreateMigrationConnection(IAuthInfo authInfo, Action<bool> OnFinished, PlatformConnection.NextStepOnErrorHandler handler, bool interrupt = false) : base(OnFinished)
        {
            _authInfo = authInfo;
            _NextStepOnErrorHandler = handler;
            Execute(false, interrupt);
        }

        protected override void _ExecutePlatformConnect(Action OnSuccess, Action<Error> OnError)
        {
            Debug.Log(TextUtility.GetUnityColorString(Color.green, "SybeVik.AndApp.CreateMigration."));
            OnSuccess();
        }
    }
}
