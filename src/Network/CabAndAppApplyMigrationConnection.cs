/*
 * Builds an and-app migration-apply step that starts from its constructor and passes the interrupt
 * flag on to Execute. Its platform step logs one line and reports success without calling the SDK.
 * The stored auth info is not read by that step.
 */
using CAB.DTO;
using TalsaRa;
using System;
using UnityEngine;

namespace Network
{
    public class CabAndAppApplyMigrationConnection : PlatformConnection
    {
        private IAuthInfo _authInfo;

        public CabAndAppApplyMigrationConnection(IAuthInfo authInfo, Action<bool> OnFinished, PlatformConnection.NextStepOnErrorHandler handler, bool interrupt = false) : base(OnFinished)
        {
            _authInfo = authInfo;
            _NextStepOnErrorHandler = handler;
            Execute(false, interrupt);
        }

        protected override void _ExecutePlatformConnect(Action OnSuccess, Action<Error> OnError)
        {
            Debug.Log(TextUtility.GetUnityColorString(Color.green, "SybeVik.AndApp.ApplyMigration."));
            OnSuccess();
        }
    }
}
