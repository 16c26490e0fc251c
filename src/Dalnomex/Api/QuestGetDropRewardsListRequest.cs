/*
 * Sets up the "questGetDropRewardsList" call for a list of stage ids, sent in the body under
 * "stage_ids". CreateAPI builds the request with the given sequence and a
 * QuestGetDropRewardsListResponse around onSuccess, and returns both as one ApiMethod.
 */
using System.Collections.Generic;
using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
    public class QuestGetDropRewardsListRequest : IApiRequestMethod
    {
        /// <summary>
        /// Holds the caller's list rather than a copy, so later changes to it before body is read
        /// are included.
        /// </summary>
        private List<string> _stage_ids;
        public QuestGetDropRewardsListRequest(List<string> stage_ids, int seq=0)
        {
            _stage_ids = stage_ids;
            sequence = seq;
        }
        public string method { get { return "questGetDropRewardsList"; } }
        public int sequence { set; get; }
        public Dictionary<string, object> body
        {
            get
            {
                // A new one-entry dictionary on each read; a null list is stored as a null value,
                // and empty or repeated ids pass through unchanged.
                var body = new Dictionary<string, object>();
                body.Add("stage_ids", _stage_ids);
                return body;
            }
        }
        public static ApiMethod<DalnomexResponseDto> CreateAPI(List<string> stage_ids, Action<QuestGetDropRewardsListResponseDto> onSuccess, int seq=0)
        {
            var req = new QuestGetDropRewardsListRequest(stage_ids, seq);
            var res = new QuestGetDropRewardsListResponse(onSuccess);
            return new ApiMethod<DalnomexResponseDto>(req, res);
        }
    }
}
