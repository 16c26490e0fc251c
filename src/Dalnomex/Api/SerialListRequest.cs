/*
 * Describes the "serialList" call, which has no parameters, and ties it to SerialListResponse.
 * CreateAPI creates the request with the given sequence (0 by default) and the response around
 * onSuccess, and returns both as one ApiMethod.
 */
using System.Collections.Generic;
using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
    public class SerialListRequest : IApiRequestMethod
    {
        public SerialListRequest(int seq=0)
        {
            sequence = seq;
        }
        public string method { get { return "serialList"; } }
        public int sequence { set; get; }
        public Dictionary<string, object> body
        {
            // Returns a fresh empty dictionary on every read.
            get
            {
                var body = new Dictionary<string, object>();
                return body;
            }
        }
        public static ApiMethod<DalnomexResponseDto> CreateAPI(Action<SerialListResponseDto> onSuccess, int seq=0)
        {
            var req = new SerialListRequest(seq);
            var res = new SerialListResponse(onSuccess);
            return new ApiMethod<DalnomexResponseDto>(req, res);
        }
    }
}
