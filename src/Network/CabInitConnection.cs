/*
 * Initialises the platform SDK as soon as the object is built. It takes the settings and
 * environment from the PlatformConnectionManager singleton, which must exist by then. The SDK's
 * success and error callbacks are forwarded to OnSuccess and OnError, and each outcome is logged.
 */
using CAB.DTO;
using TalsaRa;
using System;

namespace Network
{
    /// <summary>
    /// プラットフォーム初期化用コネクション
    /// </summary>
    public class CabInitConnection : PlatformConnection
    {
        public CabInitConnection(Action<bool> onfinished, PlatformConnection.NextStepOnErrorHandler handler ) : base(onfinished)
        {
            _NextStepOnErrorHandler = handler;
            Execute();
        }

        protected override void _ExecutePlatformConnect( Action OnSuccess, Action<Error> OnError )
        {
            // Both values are read from the manager's singleton instance when this step runs, not
            // when the connection is constructed.
            CAB.SybeVik.Init(MonoBehaviourExtendSingleton<PlatformConnectionManager>.Instance.Settings,
                            MonoBehaviourExtendSingleton<PlatformConnectionManager>.Instance.Environment,

                            () =>
                            {                               
                                // OnSuccess runs before the log line, so the finish path starts
                                // first.
                                OnSuccess();

                                UnityEngine.Debug.Log( TextUtility.GetUnityColorString( UnityEngine.Color.green, "SybeVik.Init success.") );
                            },
                            ( error ) =>
                            {
                                OnError(error);

                                var errorMessage = string.Format("SybeVik.Init fail. domain:{0}, code:{1}, message:{2}", 
                                    error.domain, 
                                    error.code, 
                                    error.message
                                );
                                UnityEngine.Debug.LogError( TextUtility.GetUnityColorString( UnityEngine.Color.green, errorMessage ) );
                            }
            );
        }
    }
}
