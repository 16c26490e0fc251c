/*
 * Specifies the parameterless "missionList" call and ties it to MissionListResponse. CreateAPI
 * constructs the request with the given sequence and the response around onSuccess, then returns
 * the two together as a single ApiMethod.
 */
using System.Collections.Generic;
using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
    public class MissionListRequest : IApiRequestMethod
    {
        public MissionListRequest(int seq=0)
        {
            sequence = seq;
        }
        public string method { get { return "missionList"; } }
        public int sequence { set; get; }
        public Dictionary<string, object> body
        {
            // Always an empty dictionary, freshly allocated on each access.
            get
            {
                var body = new Dictionary<string, object>();
                return body;
            }
        }
        public static ApiMethod<DalnomexResponseDto> CreateAPI(Action<MissionListResponseDto> onSuccess, int seq=0)
        {
            var req = new MissionListRequest(seq);
            var res = new MissionListResponse(onSuccess);
            return new ApiMethod<DalnomexResponseDto>(req, res);
        }
    }
}
