/*
 * Builds the "arenaGetRivals" call with a single int size, stored once and sent as body["size"].
 * CreateAPI hands size and seq to the constructor and pairs the request with an
 * ArenaGetRivalsResponse.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
    public class ArenaGetRivalsRequest : IApiRequestMethod
	{
        // Members
        //int size
        int _size;
        // Constructor
        public ArenaGetRivalsRequest(
            //int size
            int size
,int seq = 0)
        {
            _size = size;
            sequence = seq;
        }
        public string method
        {
            get
            {
                return "arenaGetRivals";
            }
        }
        public int sequence { get; set; }
        /// <summary>
        /// The int is boxed into the dictionary on each read. No range check happens here, so size
        /// 5 gives {"size": 5}, and 0 or a negative size is passed along as given.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, object> body
        {
            get
            {
                var body = new System.Collections.Generic.Dictionary<string, object>();
                body.Add("size", _size);
                return body;
            }
        }
		public static ApiMethod<DalnomexResponseDto> CreateAPI(
            //int size
            int size
			, Action<ArenaGetRivalsResponseDto> onSuccess, int seq = 0)
		{
			var request = new ArenaGetRivalsRequest(
                    //size
                    size
				, seq);
			var response = new ArenaGetRivalsResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}
