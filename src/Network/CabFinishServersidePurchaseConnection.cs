/*
 * Tells the platform that the server-side purchase of one product is finished. The constructor
 * keeps the product id and calls Execute with the interrupt flag, so the request starts when the
 * object is created.
 */
using System;
using CAB;
using CAB.DTO;

namespace Network
{
    /// <summary>
    /// サーバーサイド課金終了リクエストコネクション.
    /// </summary>
    public class CabFinishServersidePurchaseConnection : PlatformConnection
    {
        private string _productId;


        /// <summary>
        /// No next-step error handler is set by this constructor.
        /// </summary>
        public CabFinishServersidePurchaseConnection(Action<bool> Onfinished, string productId, bool interrupt = false) : base(Onfinished)
        {
            _productId = productId;
            Execute(false, interrupt);
        }

        protected override void _ExecutePlatformConnect(Action OnSuccess, Action<Error> OnError)
        {
            SybeVik.FinishServersidePurchase(_productId, success =>
            {
                OnSuccess();
            }, error =>
            {
                OnError(error);
            });

            // Reports success right after the request is sent, without waiting for its reply.
            OnSuccess();
        }
    }
}
