/*
 * Sends a purchase request for one product to the platform SDK as soon as the object is built. The
 * returned purchase is stored in ResponseData. Error results map to a retry-or-cancel choice,
 * except code "5". OnDalnomexError shows a cancel window, an and-app window or the base handling,
 * depending on the displayed code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CAB;
using CAB.DTO;

namespace Network
{
    /// <summary>
    /// DI消費リクエストコネクション.
    /// </summary>
    public class CabPurchaseConnection : PlatformConnection
    {
        /// <summary>
        /// These codes are compared with the displayed error code in OnDalnomexError.
        /// </summary>
        private const string ERROR_CODE_21011 = "-21011";   // 端末が認証されていない
        private const string ERROR_CODE_21012 = "-21012";   // アプリが認証されていない
        private const string ERROR_CODE_21013 = "-21013";   // アプリ、端末が認証されていない
        private const string ERROR_CODE_21022 = "-21022";   // 使い切りアイテムが登録されていない（されていない？）
        private const string ERROR_CODE_21032 = "-21032";   // 認証を保留している
        private const string ERROR_CODE_21042 = "-21042";   // 一時的に利用出来ない

        private string productId;
        private string description;
        /// <summary>
        /// tid is set only by the second constructor; the first leaves it null for the purchase
        /// call.
        /// </summary>
        private string tid;

        /// <summary>
        /// Response data.
        /// </summary>
        public Purchase ResponseData { get; private set; }

        public CabPurchaseConnection(Action<bool> onFinished, string productId, string description, PlatformConnection.NextStepOnErrorHandler handler) : base(onFinished)
        {
            this.productId = productId;
            this.description = description;
            
            _NextStepOnErrorHandler = handler;
            Execute();
        }

        public CabPurchaseConnection(Action<bool> onFinished, string productId, string description, string tid, PlatformConnection.NextStepOnErrorHandler handler) : base(onFinished)
        {
            this.productId = productId;
            this.description = description;
            this.tid = tid;

            _NextStepOnErrorHandler = handler;
            Execute();
        }

        protected override void _ExecutePlatformConnect(Action OnSuccess, Action<Error> OnError)
        {
            SybeVik.Purchase(productId, description, tid, (dto) =>
            {
                ResponseData = dto;
                OnSuccess();
            }, (error) =>
            {
                OnError(error);
            });
        }

        protected override DalnomexConnectionError _GetDalnomexConnectionError()
        {
            var error = base._GetDalnomexConnectionError();
            if (error != null)
            {
                // The handler captures this error and first checks IsError, so a result that is
                // not an error maps to None.
                error.ResultHandler = new DalnomexConnectionError.ErrorResultHandler((code) => {
                    if (!error.IsError)
                    {
                        return ConnectionResult.None;
                    }

                    switch (code)
                    {
                        // Code "5" sends the user to the title; every other error code offers
                        // retry or cancel.
                        case "5":     // キャンセルで中断された
                            return ConnectionResult.Title;
                        default:
                            return ConnectionResult.RetryOrCancel;
                    }
                });
            }
            return error;
        }

        protected override IEnumerator OnDalnomexError(DalnomexConnectionError error)
        {
            // Windows are chosen from the display form of the error, not from the raw result code.
            var er = error.GetDisplay();

            switch (er.Code)
            {
                #region Cancel
                // "0" and "2" both show the purchase-cancel window and skip the base handler.
                case "0":     // キャンセルで中断された
                case "2":    // キャンセルで中断されたっぽい
                    CreateCloseWindow(Localize.Get("error_purchase_cancel.title"),
                                      Localize.Get("error_purchase_cancel.message"));
                    yield break;
                #endregion Cancel

                #region andApp API Error
                // "-21011" has its own and-app window, separate from the other and-app codes.
                case ERROR_CODE_21011:     // 端末が認証されていない
                    CreateCloseWindow(Localize.Get("andapp.error_purchase_cancel.title"),
                                      Localize.Get("andapp.error_purchase_cancel.message"));
                    yield break;
                    
                // These five codes share one and-app purchase failure window.
                case ERROR_CODE_21012:     // アプリが認証されていない
                case ERROR_CODE_21013:     // アプリ、端末が認証されていない
                case ERROR_CODE_21022:     // 使い切りアイテムが登録されていない（されていない？）
                case ERROR_CODE_21032:     // 認証を保留している
                case ERROR_CODE_21042:     // 一時的に利用出来ない
                    CreateCloseWindow(Localize.Get("andapp.error_purchase_failure.title"),
                                      Localize.Get("andapp.error_purchase_failure.message"));
                    yield break;
                #endregion andApp API Error
            }
            // Any code not listed above falls through to the base error handling.
            yield return base.OnDalnomexError(error);
        }
    }
}
