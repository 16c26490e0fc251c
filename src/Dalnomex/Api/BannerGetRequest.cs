/*
 * Builds the "bannerGet" call for one banner_id string, sent as body["banner_id"]. CreateAPI pairs
 * it with a BannerGetResponse that forwards the bannerGet part of the reply.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
    public class BannerGetRequest : IApiRequestMethod
	{
        // Members
        //string banner_id
        string _banner_id;
        // Constructor
        public BannerGetRequest(
            //string banner_id
            string banner_id
,int seq = 0)
        {
            _banner_id = banner_id;
            sequence = seq;
        }
        public string method
        {
            get
            {
                return "bannerGet";
            }
        }
        public int sequence { get; set; }
        /// <summary>
        /// Builds a new single-entry dictionary on each read. A null banner_id still produces the
        /// key, with a null value.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, object> body
        {
            get
            {
                var body = new System.Collections.Generic.Dictionary<string, object>();
                body.Add("banner_id", _banner_id);
                return body;
            }
        }
		/// <summary>
		/// seq defaults to 0 and is passed unchanged to the request's sequence property.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(
            //string banner_id
            string banner_id
			, Action<BannerGetResponseDto> onSuccess, int seq = 0)
		{
			var request = new BannerGetRequest(
                    //banner_id
                    banner_id
				, seq);
			var response = new BannerGetResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}
