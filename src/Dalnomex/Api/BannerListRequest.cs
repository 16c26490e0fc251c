/*
 * Builds the "bannerList" call for several banners. A List<string> of ids is stored and sent under
 * "banner_ids", and CreateAPI links the request with a BannerListResponse.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
    public class BannerListRequest : IApiRequestMethod
	{
        // Members
        //Array banner_id[]
        List<string> _banner_ids;
        // Constructor
        public BannerListRequest(
            //Array banner_id[]
            List<string> banner_ids
,int seq = 0)
        {
            _banner_ids = banner_ids;
            sequence = seq;
        }
        public string method
        {
            get
            {
                return "bannerList";
            }
        }
        public int sequence { get; set; }
        /// <summary>
        /// The caller's list object itself goes into the body, so items added later show up in the
        /// next read. An empty list is sent as empty rather than skipped.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, object> body
        {
            get
            {
                var body = new System.Collections.Generic.Dictionary<string, object>();
                body.Add("banner_ids", _banner_ids);
                return body;
            }
        }
		public static ApiMethod<DalnomexResponseDto> CreateAPI(
            //Array banner_id[]
            List<string> banner_ids
			, Action<BannerListResponseDto> onSuccess, int seq = 0)
		{
			var request = new BannerListRequest(
                    //banner_id
                    banner_ids
				, seq);
			var response = new BannerListResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}
