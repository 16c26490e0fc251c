/*
 * Builds the "missionProvideRewards" call, whose body has a single key, "mission_ids", holding the
 * list supplied by the caller. CreateAPI pairs this request with a MissionProvideRewardsResponse
 * around onSuccess and returns both as one ApiMethod.
 */
using System.Collections.Generic;
using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
    public class MissionProvideRewardsRequest : IApiRequestMethod
    {
        /// <summary>
        /// Holds the caller's list by reference, so changes made to it after construction show up
        /// in every later read of body.
        /// </summary>
        private List<string> _mission_ids;
        public MissionProvideRewardsRequest(List<string> mission_ids, int seq=0)
        {
            _mission_ids = mission_ids;
            sequence = seq;
        }
        public string method { get { return "missionProvideRewards"; } }
        public int sequence { set; get; }
        public Dictionary<string, object> body
        {
            get
            {
                var body = new Dictionary<string, object>();
                // A null list is added as a null value under the key; duplicate or empty ids are
                // passed through unchanged.
                body.Add("mission_ids", _mission_ids);
                return body;
            }
        }
        public static ApiMethod<DalnomexResponseDto> CreateAPI(List<string> mission_ids, Action<MissionProvideRewardsResponseDto> onSuccess, int seq=0)
        {
            var req = new MissionProvideRewardsRequest(mission_ids, seq);
            var res = new MissionProvideRewardsResponse(onSuccess);
            return new ApiMethod<DalnomexResponseDto>(req, res);
        }
    }
}
