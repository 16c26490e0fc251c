/*
 * Defines the "missionCheck" call, which sends no parameters, and pairs it with
 * MissionCheckResponse. CreateAPI builds both halves and wraps them in one ApiMethod, so the
 * caller's callback later receives the missionCheck field of the shared response DTO.
 */
using System.Collections.Generic;
using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
    public class MissionCheckRequest : IApiRequestMethod
    {
        public MissionCheckRequest(int seq=0)
        {
            sequence = seq;
        }
        public string method { get { return "missionCheck"; } }
        public int sequence { set; get; }
        public Dictionary<string, object> body
        {
            // Builds a new empty dictionary on every read.
            get
            {
                var body = new Dictionary<string, object>();
                return body;
            }
        }
        public static ApiMethod<DalnomexResponseDto> CreateAPI(Action<MissionCheckResponseDto> onSuccess, int seq=0)
        {
            var req = new MissionCheckRequest(seq);
            var res = new MissionCheckResponse(onSuccess);
            return new ApiMethod<DalnomexResponseDto>(req, res);
        }
    }
}
