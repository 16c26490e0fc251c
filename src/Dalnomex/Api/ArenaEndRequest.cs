/*
 * Builds the "arenaEnd" call from three strings, status, token and rival_id. The constructor
 * stores them in that order, and body emits them under keys of the same names. CreateAPI forwards
 * the three values and seq to the constructor in the same order and attaches an ArenaEndResponse.
 * Because all three share a type, swapping two arguments still compiles but sends each value under
 * the wrong key.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
    public class ArenaEndRequest : IApiRequestMethod
	{
        // Members
        //string status
        string _status;
        //string token
        string _token;
        //string rival_id
        string _rival_id;
        // Constructor
        public ArenaEndRequest(
            //string status
            string status
,
            //string token
            string token
,
            //string rival_id
            string rival_id
,int seq = 0)
        {
            _status = status;
            _token = token;
            _rival_id = rival_id;
            sequence = seq;
        }
        public string method
        {
            get
            {
                return "arenaEnd";
            }
        }
        public int sequence { get; set; }
        /// <summary>
        /// Each read builds a new three-entry dictionary. Null strings are added as null values
        /// rather than omitted.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, object> body
        {
            get
            {
                var body = new System.Collections.Generic.Dictionary<string, object>();
                body.Add("status", _status);
                body.Add("token", _token);
                body.Add("rival_id", _rival_id);
                return body;
            }
        }
		public static ApiMethod<DalnomexResponseDto> CreateAPI(
            //string status
            string status
,
            //string token
            string token
,
            //string rival_id
            string rival_id
			, Action<ArenaEndResponseDto> onSuccess, int seq = 0)
		{
			var request = new ArenaEndRequest(
                    //status
                    status
,
                    //token
                    token
,
                    //rival_id
                    rival_id
				, seq);
			var response = new ArenaEndResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}
