/*
 * Builds the tutorialAssetList API call. The request has no parameters and carries only a sequence
 * number. CreateAPI pairs it with a TutorialAssetListResponse for the typed callback.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;
using Dalnomex.Api;
using MsgPack.Serialization;
using TalsaRa;

namespace Dalnomex.Api
{
	public class TutorialAssetListRequest : IApiRequestMethod
	{
		public TutorialAssetListRequest(int seq = 0) {
			sequence = seq;
		}

		public string method { get{ return "tutorialAssetList"; } }
		public int sequence { get;set; }

		/// <summary>
		/// With no parameters, the body is an empty dictionary, new on each read.
		/// </summary>
		public System.Collections.Generic.Dictionary<string,object> body { get { 
			var dic = new System.Collections.Generic.Dictionary<string,object>();
			return dic;
} }

		public static ApiMethod<DalnomexResponseDto> CreateAPI(System.Action<TutorialAssetListResponseDto> onSuccess, int seq = 0) {
			var request = new TutorialAssetListRequest(seq);
			var response = new TutorialAssetListResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}
