/*
 * Builds the request side of the userRedeemCode call. The constructor keeps the redeem code data
 * and a sequence number, method returns the fixed call name, and body wraps the code data in a
 * single-entry dictionary. CreateAPI builds the request and a SerialNumberResponse around the
 * caller's callback, then returns both in one ApiMethod typed to DalnomexResponseDto.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;
using UnityEngine;

namespace Dalnomex.Api
{
    public class SerialNumberRequest : IApiRequestMethod
    {
        private string redeem_code_data;

        public SerialNumberRequest(string _redeem_code_data, int seq = 0)
        {
            redeem_code_data = _redeem_code_data;
            // sequence is 0 unless the caller passes another value, and it can still be changed
            // later through the property.
            sequence = seq;
        }

        public string method
        {
            get { return "userRedeemCode"; }
        }

        public int sequence { get; set; }

        public Dictionary<string, object> body
        {
            get
            {
                // A new dictionary is built on every read, so a caller's edits to one returned
                // body never show up in the next.
                Dictionary<string, object> _dictionary = new Dictionary<string, object>();
                _dictionary.Add("redeem_code_data", redeem_code_data);
                return _dictionary;
            }
        }

        public static ApiMethod<DalnomexResponseDto> CreateAPI(string redeem_code_data, Action<SerialNumberResponseDto> onSuccess,
            int seq = 0)
        {
            SerialNumberRequest request = new SerialNumberRequest(redeem_code_data, seq);
            SerialNumberResponse response = new SerialNumberResponse(onSuccess);
            return new ApiMethod<DalnomexResponseDto>(request, response);
        }
    }
}
