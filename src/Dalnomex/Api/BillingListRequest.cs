/*
 * Builds a call whose method string is "userPurchaseList" rather than a name taken from the class.
 * It takes no arguments beyond the sequence number.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
    public class BillingListRequest : IApiRequestMethod
	{
        // Constructor
        public BillingListRequest(
            int seq = 0)
        {
            sequence = seq;
        }
        public string method
        {
            get
            {
                return "userPurchaseList";
            }
        }
        public int sequence { get; set; }
        /// <summary>
        /// Returns a new empty dictionary on every read, as the call has no fields.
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
		/// Pairs the request with a BillingListResponse, which reads the userPurchaseList field of
		/// the reply, the same name as the method string.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(
			 Action<BillingListResponseDto> onSuccess, int seq = 0)
		{
			var request = new BillingListRequest(
				seq);
			var response = new BillingListResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}
