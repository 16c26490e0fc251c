/*
 * Builds the argument-free "apicachekeyRemove" call. Only the sequence number can be set, and it
 * defaults to 0 and stays settable.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
    public class ApicachekeyRemoveRequest : IApiRequestMethod
	{
        // Constructor
        public ApicachekeyRemoveRequest(
            int seq = 0)
        {
            sequence = seq;
        }
        public string method
        {
            get
            {
                return "apicachekeyRemove";
            }
        }
        public int sequence { get; set; }
        /// <summary>
        /// Returns a new empty dictionary on each read, since the call sends no fields.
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
		/// Wraps the request and an ApicachekeyRemoveResponse built from onSuccess into a single
		/// ApiMethod.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(
			 Action<ApicachekeyRemoveResponseDto> onSuccess, int seq = 0)
		{
			var request = new ApicachekeyRemoveRequest(
				seq);
			var response = new ApicachekeyRemoveResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}
