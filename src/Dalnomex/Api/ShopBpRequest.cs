/*
 * Builds the shopBp request, whose body carries only a price, and uses CreateAPI to pair it with a
 * ShopBpResponse inside an ApiMethod.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
    public class ShopBpRequest : IApiRequestMethod
    {
        int _price;

        public ShopBpRequest(int price, int seq = 0)
        {
            _price = price;
            sequence = seq;
        }

        public string method
        {
            get { return "shopBp"; }
        }

        public int sequence { get; set; }

        public Dictionary<string, object> body
        {
            get
            {
                Dictionary<string, object> _dictionary = new Dictionary<string, object>();
				// The int is boxed into the object-valued dictionary as given, so zero or negative
				// prices are kept unchanged. For example, CreateAPI(50, cb) yields a body of price
				// 50 with sequence 0.
				_dictionary.Add("price", _price);
                return _dictionary;
            }
        }

        public static ApiMethod<DalnomexResponseDto> CreateAPI(int price, Action<ShopBpResponseDto> onSuccess, int seq = 0)
        {
            ShopBpRequest request = new ShopBpRequest(price, seq);
            ShopBpResponse response = new ShopBpResponse(onSuccess);
            return new ApiMethod<DalnomexResponseDto>(request, response);
        }
    }
}
