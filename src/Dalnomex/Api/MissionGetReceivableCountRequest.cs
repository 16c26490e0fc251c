/*
 * Describes the "missionGetReceivableCount" call, which carries an empty body, and couples it with
 * its response handler. CreateAPI creates the request with the given sequence (0 by default) and a
 * MissionGetReceivableCountResponse around onSuccess, and returns them as one ApiMethod.
 */
using System.Collections.Generic;
using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
    public class MissionGetReceivableCountRequest : IApiRequestMethod
    {
        public MissionGetReceivableCountRequest(int seq=0)
        {
            sequence = seq;
        }
        public string method { get { return "missionGetReceivableCount"; } }
        public int sequence { set; get; }
        public Dictionary<string, object> body
        {
            // Each read returns a new, empty dictionary, so a caller that adds entries to it does
            // not change later reads.
            get
            {
                var body = new Dictionary<string, object>();
                return body;
            }
        }
        public static ApiMethod<DalnomexResponseDto> CreateAPI(Action<MissionGetReceivableCountResponseDto> onSuccess, int seq=0)
        {
            var req = new MissionGetReceivableCountRequest(seq);
            var res = new MissionGetReceivableCountResponse(onSuccess);
            return new ApiMethod<DalnomexResponseDto>(req, res);
        }
    }
}
