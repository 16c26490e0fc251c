/*
 * Fetches the in-app purchase product list from the platform SDK as soon as the object is built,
 * and copies each product into a shop DTO. The DTO list is wrapped in ShopProductsInfo for callers
 * to read after success. A custom result handler asks for a retry on three listed failure codes.
 */
using System;
using System.Collections.Generic;
using CAB;
using CAB.DTO;
using UnityEngine;
using TalsaRa;

namespace Network
{
    /// <summary>
    /// アプリ課金商品リスト取得用コネクション.
    /// </summary>
    public class CabGetProductsConnection : PlatformConnection
    {
        public IShopProductsInfo ShopProductsInfo { get; private set; }

        public CabGetProductsConnection(Action<bool> Onfinished, PlatformConnection.NextStepOnErrorHandler handler) : base(Onfinished)
        {
            _NextStepOnErrorHandler = handler;
            // ShopProductsInfo stays null unless the success callback runs, so callers should
            // check it after a failed finish.
            ShopProductsInfo = null;
            Execute();
        }

        protected override void _ExecutePlatformConnect(Action OnSuccess, Action<Error> OnError)
        {
            SybeVik.GetProducts((products) =>
            {
                // The list is built in full before ShopProductsInfo is assigned, so readers never
                // see a partly filled result.
                ShopProductsDto productList = new ShopProductsDto();
                productList.products = new List<ShopProductDto>();
                foreach(var product in products)
                {
                    ShopProductDto dto = new ShopProductDto();
                    dto.product_id = product.productId;
                    dto.product_price = product.price;
                    // For example, a product with paidAmount 100 and additionalAmount 20 is stored
                    // with paid_amount 120; earnedAmount is kept separately.
                    dto.paid_amount = product.paidAmount + product.additionalAmount;        // 購入時に増えるDI数
                    dto.earned_amount = product.earnedAmount;                               // おまけ
                    dto.price_string = product.priceString;
                    dto.title = product.title;
                    dto.description = product.description;
                    productList.products.Add(dto);
                }
                ShopProductsInfo = new ShopProductsInfo(productList);
                OnSuccess();
            }, (error) =>
            {
                OnError(error);
            });
        }

        protected override DalnomexConnectionError.ErrorResultHandler GetErrorResultHandler()
        {
            return new DalnomexConnectionError.ErrorResultHandler((code) => {

                // The codes "-1009", "request.failure" and "-1003" map to Retry. Every other code
                // maps to None and is left to the base handling.
                if (code == "-1009" ||
                    code == "request.failure" ||                                            // 通信失敗
                    code == "-1003") {
                    
                    return ConnectionResult.Retry;
                }else{
                    return ConnectionResult.None;
                }
            });
        }
    }
}
