/*
 * Builds the argument-free "arenaGetInfo" call. Its only setting is the sequence number, which
 * defaults to 0.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
    public class ArenaGetInfoRequest : IApiRequestMethod
	{
        // Constructor
        public ArenaGetInfoRequest(
            int seq = 0)
        {
            sequence = seq;
        }
        public string method
        {
            get
            {
                return "arenaGetInfo";
            }
        }
        public int sequence { get; set; }
        /// <summary>
        /// Returns a fresh empty dictionary on each read, as the call has no fields.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, object> body
        {
            get
            {
                var body = new System.Collections.Generic.Dictionary<string, object>();
                return body;
            }
        }
		/// <summary>
		/// Joins the request and an ArenaGetInfoResponse wrapping onSuccess into one ApiMethod.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(
			 Action<ArenaGetInfoResponseDto> onSuccess, int seq = 0)
		{
			var request = new ArenaGetInfoRequest(
				seq);
			var response = new ArenaGetInfoResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}
