/*
 * Builds the "arenaStart" call from a rival_id string and a deck_name string. Both are kept until
 * body places them under keys of the same names. CreateAPI builds the request and an
 * ArenaStartResponse in one step, so a single ApiMethod carries both the arguments and the
 * callback.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
    public class ArenaStartRequest : IApiRequestMethod
	{
        // Members
        //string rival_id
        string _rival_id;
        //string deck_name
        string _deck_name;
        // Constructor
        public ArenaStartRequest(
            //string rival_id
            string rival_id
,
            //string deck_name
            string deck_name
,int seq = 0)
        {
            _rival_id = rival_id;
            _deck_name = deck_name;
            sequence = seq;
        }
        public string method
        {
            get
            {
                return "arenaStart";
            }
        }
        public int sequence { get; set; }
        /// <summary>
        /// Both keys are added on every read, even when a value is null. Because the two strings
        /// share a type, the argument order in CreateAPI decides which key each value lands under.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, object> body
        {
            get
            {
                var body = new System.Collections.Generic.Dictionary<string, object>();
                body.Add("rival_id", _rival_id);
                body.Add("deck_name", _deck_name);
                return body;
            }
        }
		public static ApiMethod<DalnomexResponseDto> CreateAPI(
            //string rival_id
            string rival_id
,
            //string deck_name
            string deck_name
			, Action<ArenaStartResponseDto> onSuccess, int seq = 0)
		{
			var request = new ArenaStartRequest(
                    //rival_id
                    rival_id
,
                    //deck_name
                    deck_name
				, seq);
			var response = new ArenaStartResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}
