/*
 * Builds the "questStart" call from a stage id, a deck name and a supporter id, all sent as
 * strings in the body. The three values are kept from construction until body is read, and
 * CreateAPI joins this request with a QuestStartResponse around onSuccess so the caller later
 * receives the questStart field of the response.
 */
using System.Collections.Generic;
using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
    public class QuestStartRequest : IApiRequestMethod
    {
        private string _stage_id;
        private string _deck_name;
        private string _supporter_id;
        /// <summary>
        /// None of the strings is checked; null or empty values are stored and later sent as they
        /// are.
        /// </summary>
        public QuestStartRequest(string stage_id, string deck_name, string supporter_id, int seq=0)
        {
            _stage_id = stage_id;
            _deck_name = deck_name;
            _supporter_id = supporter_id;
            sequence = seq;
        }
        public string method { get { return "questStart"; } }
        public int sequence { set; get; }
        public Dictionary<string, object> body
        {
            get
            {
                // Adds exactly three distinct keys, so Add cannot hit a duplicate; a null
                // supporter_id, for example, becomes a null value under "supporter_id".
                var body = new Dictionary<string, object>();
                body.Add("stage_id", _stage_id);
                body.Add("deck_name", _deck_name);
                body.Add("supporter_id", _supporter_id);
                return body;
            }
        }
        /// <summary>
        /// Argument order matches the constructor: stage id, deck name, supporter id, then
        /// sequence, which defaults to 0.
        /// </summary>
        public static ApiMethod<DalnomexResponseDto> CreateAPI(string stage_id, string deck_name, string supporter_id, Action<QuestStartResponseDto> onSuccess, int seq=0)
        {
            var req = new QuestStartRequest(stage_id, deck_name, supporter_id, seq);
            var res = new QuestStartResponse(onSuccess);
            return new ApiMethod<DalnomexResponseDto>(req, res);
        }
    }
}
