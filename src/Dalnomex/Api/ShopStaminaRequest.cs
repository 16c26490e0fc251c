/*
 * Builds the shopStamina request, whose body holds only a price. CreateAPI pairs it with a
 * ShopStaminaResponse in an ApiMethod typed to DalnomexResponseDto.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
    public class ShopStaminaRequest : IApiRequestMethod
    {
        int _price;

        public ShopStaminaRequest(int price, int seq = 0)
        {
            _price = price;
            sequence = seq;
        }

        public string method
        {
            get { return "shopStamina"; }
        }

        public int sequence { get; set; }

        public Dictionary<string, object> body
        {
            get
            {
                Dictionary<string, object> _dictionary = new Dictionary<string, object>();
                // The price is boxed exactly as passed, so CreateAPI(0, cb) yields a body with
                // price 0 and sequence 0.
                _dictionary.Add("price", _price);
                return _dictionary;
            }
        }

        public static ApiMethod<DalnomexResponseDto> CreateAPI(int price, Action<ShopStaminaResponseDto> onSuccess, int seq = 0)
        {
            ShopStaminaRequest request = new ShopStaminaRequest(price, seq);
            ShopStaminaResponse response = new ShopStaminaResponse(onSuccess);
            return new ApiMethod<DalnomexResponseDto>(request, response);
        }
    }
}
