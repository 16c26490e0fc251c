/*
 * Defines the "questBannerList" call, which sends no parameters, and couples it with
 * QuestBannerListResponse. CreateAPI creates the request with the given sequence (0 by default)
 * and the response around onSuccess, and returns both inside one ApiMethod.
 */
using System.Collections.Generic;
using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
    public class QuestBannerListRequest : IApiRequestMethod
    {
        public QuestBannerListRequest(int seq=0)
        {
            sequence = seq;
        }
        public string method { get { return "questBannerList"; } }
        public int sequence { set; get; }
        public Dictionary<string, object> body
        {
            // Returns a new empty dictionary on every access, so two reads never share an
            // instance.
            get
            {
                var body = new Dictionary<string, object>();
                return body;
            }
        }
        public static ApiMethod<DalnomexResponseDto> CreateAPI(Action<QuestBannerListResponseDto> onSuccess, int seq=0)
        {
            var req = new QuestBannerListRequest(seq);
            var res = new QuestBannerListResponse(onSuccess);
            return new ApiMethod<DalnomexResponseDto>(req, res);
        }
    }
}
