/*
 * Starts server-side purchase initialisation through the platform SDK. Any purchase the SDK hands
 * back is passed to an optional recovery handler. An optional error handler replaces the base one
 * only when it is given. The connection reports success right after starting the call.
 */
using System;
using CAB;
using CAB.DTO;

namespace Network
{
    /// <summary>
    /// サーバーサイド課金の初期化コネクション.
    /// </summary>
    public class CabInitServersidePurchaseConnection : PlatformConnection
    {
        public delegate void OnRecoveryHandler(Purchase purchase);

        protected OnRecoveryHandler _RecoveryHandler { get; set; }


        public CabInitServersidePurchaseConnection(Action<bool> Onfinished, PlatformConnection.NextStepOnErrorHandler handler, OnRecoveryHandler recoveryHandler, ConnectionErrorHandler errorHandler=null) : base(Onfinished)
        {
            _RecoveryHandler = recoveryHandler;
            _NextStepOnErrorHandler = handler;
            if (errorHandler != null)
            {
                // When no handler is passed, the error handler from the base constructor stays in
                // place.
                ErrorHandler = errorHandler;
            }
            Execute();
        }

        protected override void _ExecutePlatformConnect(Action OnSuccess, Action<Error> OnError)
        {
            // A null purchase is ignored. A non-null purchase is logged and passed to the recovery
            // handler if one is set.
            SybeVik.InitServersidePurchase((purchase) => {
                if(purchase != null) {
                    UnityEngine.Debug.Log("recovery data=" + purchase.productId);
                    if (_RecoveryHandler != null) {
                        _RecoveryHandler(purchase);
                    }
                }
            },(error) =>{
                OnError(error);
            });

            // Success is reported without waiting for the SDK callbacks, so an error callback can
            // arrive after success.
            OnSuccess();
        }
    }
}
