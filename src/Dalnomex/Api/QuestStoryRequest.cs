/*
 * Forms the "questStory" call for one stage id, placed in the body under "stage_id". The id is
 * kept from construction until body is read, and CreateAPI pairs the request with a
 * QuestStoryResponse around onSuccess, returning both as a single ApiMethod.
 */
using System.Collections.Generic;
using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
    public class QuestStoryRequest : IApiRequestMethod
    {
        private string _stage_id;
        public QuestStoryRequest(string stage_id, int seq=0)
        {
            // Stored without checks; a null or empty id is sent as is.
            _stage_id = stage_id;
            sequence = seq;
        }
        public string method { get { return "questStory"; } }
        public int sequence { set; get; }
        public Dictionary<string, object> body
        {
            get
            {
                // Each read builds a new one-entry dictionary, so callers cannot alter what a
                // later read returns.
                var body = new Dictionary<string, object>();
                body.Add("stage_id", _stage_id);
                return body;
            }
        }
        public static ApiMethod<DalnomexResponseDto> CreateAPI(string stage_id, Action<QuestStoryResponseDto> onSuccess, int seq=0)
        {
            var req = new QuestStoryRequest(stage_id, seq);
            var res = new QuestStoryResponse(onSuccess);
            return new ApiMethod<DalnomexResponseDto>(req, res);
        }
    }
}
