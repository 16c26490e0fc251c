/*
 * Fetches the user's identifier hash from the platform and exposes it through the UserIdHash
 * property. The constructor stores the next-step error handler and calls Execute with the
 * interrupt flag, so the request starts when the object is created. The reply either fills
 * UserIdHash and calls OnSuccess, or calls OnError and logs the error's domain, code and message.
 */
using System;
using CAB;
using CAB.DTO;
using UnityEngine;
using TalsaRa;

namespace Network
{
    /// <summary>
    /// ユーザーハッシュ取得コネクション
    /// </summary>
    public class CabGetUserIdHashConnection : PlatformConnection
    {
        /// <summary>
        /// The user identifier hash.
        /// </summary>
        public IUserIdHash UserIdHash { get; private set; }

        public CabGetUserIdHashConnection(Action<bool> OnFinished, PlatformConnection.NextStepOnErrorHandler handler, bool interrupt = false) : base(OnFinished)
        {
            _NextStepOnErrorHandler = handler;
            // The interrupt flag is false when the caller leaves it out.
            Execute(false, interrupt);
        }

        protected override void _ExecutePlatformConnect(Action OnSuccess, Action<Error> OnError)
        {
            Debug.Log(TextUtility.GetUnityColorString(Color.green, "SybeVik.GetUserIdHash."));
                    
			SybeVik.GetUserIdHash((uid) => {
                // UserIdHash is set before OnSuccess so that the finish callback can read it. It
                // stays null if the request fails.
                this.UserIdHash = new UserIdHash(uid);

                OnSuccess();

                Debug.Log(TextUtility.GetUnityColorString(Color.green, "SybeVik.GetUserIdHash success."));
            }, (error) => {
                    OnError(error);

                var errorMessage = string.Format("SybeVik.GetUserIdHash fail. domain:{0}, code:{1}, message:{2}",
                    error.domain,
                    error.code,
                    error.message
                );
                Debug.LogError(TextUtility.GetUnityColorString(Color.green, errorMessage));
            });
		}
    }
}
