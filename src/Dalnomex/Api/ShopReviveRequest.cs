/*
 * Builds the shopRevive request from a price and a token string, and uses CreateAPI to pair it
 * with a ShopReviveResponse inside one ApiMethod. Both values are stored at construction and
 * placed into a new dictionary each time body is read.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
    public class ShopReviveRequest : IApiRequestMethod
    {
        int _price;
		string _token;

        public ShopReviveRequest(int price, string token, int seq = 0)
        {
            _price = price;
			_token = token;
            sequence = seq;
        }

        public string method
        {
            get { return "shopRevive"; }
        }

        public int sequence { get; set; }

        public Dictionary<string, object> body
        {
            get
            {
                Dictionary<string, object> _dictionary = new Dictionary<string, object>();
                _dictionary.Add("price", _price);
				// A null token is kept as a null value under the token key rather than left out.
				_dictionary.Add("token", _token);
                return _dictionary;
            }
        }

        public static ApiMethod<DalnomexResponseDto> CreateAPI(int price, string token, Action<ShopReviveResponseDto> onSuccess, int seq = 0)
        {
            ShopReviveRequest request = new ShopReviveRequest(price, token, seq);
            ShopReviveResponse response = new ShopReviveResponse(onSuccess);
            return new ApiMethod<DalnomexResponseDto>(request, response);
        }
    }
}
