/*
 * Creates a device-link migration token from the stored id and password through the platform SDK,
 * as a connection that starts from its constructor. The link info and error handler are set before
 * Execute so the platform step can read them. Success and failure go to OnSuccess and OnError, and
 * a failure is logged.
 */
using CAB;
using CAB.DTO;
using TalsaRa;
using System;
using UnityEngine;

namespace Network
{
    public class CabCreateMigrationTokenConnection : PlatformConnection
    {
        private IDeviceLinkInfo deviceLinkInfo;

        public CabCreateMigrationTokenConnection(IDeviceLinkInfo deviceLinkInfo, Action<bool> onfinished, PlatformConnection.NextStepOnErrorHandler handler, bool interrupt = false) : base(onfinished)
        {
            this.deviceLinkInfo = deviceLinkInfo;
            _NextStepOnErrorHandler = handler;
            Execute(false, interrupt);
        }

        protected override void _ExecutePlatformConnect(Action OnSuccess, Action<Error> OnError)
        {
            // Only the id is logged; the password is sent to the SDK but never written out.
            Debug.Log(TextUtility.GetUnityColorString(Color.cyan, "SybeVik.DeviceLink.CreateMigrationToken id: " + deviceLinkInfo.id));

            // The success callback carries no data, so nothing is stored on this connection.
            SybeVik.DeviceLink.CreateMigrationToken(deviceLinkInfo.id, deviceLinkInfo.password, () =>
            {
                OnSuccess();

                Debug.Log(TextUtility.GetUnityColorString(Color.green, "SybeVik.DeviceLink.CreateMigrationToken success."));
            }, error =>
            {
                OnError(error);

                var errorMessage = string.Format("SybeVik.DeviceLink.CreateMigrationToken fail. domain:{0}, code:{1}, message:{2}",
                    error.domain,
                    error.code,
                    error.message
                );
                Debug.LogError(TextUtility.GetUnityColorString(Color.green, errorMessage));
            });
        }
    }
}
