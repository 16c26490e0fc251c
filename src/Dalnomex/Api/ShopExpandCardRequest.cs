/*
 * Builds the shopExpandCard request from a price and an amount, and pairs it with a
 * ShopExpandCardResponse in one ApiMethod. Both ints are kept as given and become dictionary
 * entries only when body is read.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
    public class ShopExpandCardRequest : IApiRequestMethod
    {
        int _price;
        int _amount;

        public ShopExpandCardRequest(int price, int amount, int seq = 0)
        {
            _price = price;
            _amount = amount;
            sequence = seq;
        }

        public string method
        {
            get { return "shopExpandCard"; }
        }

        public int sequence { get; set; }

        public Dictionary<string, object> body
        {
            get
            {
                Dictionary<string, object> _dictionary = new Dictionary<string, object>();
                // Each read yields a fresh two-entry dictionary. For example, CreateAPI(100, 3,
                // cb) gives price 100 and amount 3 with sequence 0.
                _dictionary.Add("price", _price);
                _dictionary.Add("amount", _amount);
                return _dictionary;
            }
        }

        public static ApiMethod<DalnomexResponseDto> CreateAPI(int price, int amount, Action<ShopExpandCardResponseDto> onSuccess,
            int seq = 0)
        {
            ShopExpandCardRequest request = new ShopExpandCardRequest(price, amount, seq);
            ShopExpandCardResponse response = new ShopExpandCardResponse(onSuccess);
            return new ApiMethod<DalnomexResponseDto>(request, response);
        }
    }
}
