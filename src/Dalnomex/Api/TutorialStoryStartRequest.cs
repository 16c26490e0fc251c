/*
 * Builds the tutorialStoryStart API call. The request takes no parameters beyond its sequence
 * number. CreateAPI pairs it with a TutorialStoryStartResponse that delivers the typed result to
 * the callback.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;
using Dalnomex.Api;
using MsgPack.Serialization;
using TalsaRa;

namespace Dalnomex.Api
{
	public class TutorialStoryStartRequest : IApiRequestMethod
	{
		public TutorialStoryStartRequest(int seq = 0) {
			sequence = seq;
		}

		public string method { get{ return "tutorialStoryStart"; } }
		public int sequence { get;set; }

		/// <summary>
		/// With no parameters, the body is an empty dictionary, built new on each read.
		/// </summary>
		public System.Collections.Generic.Dictionary<string,object> body { get { 
			var dic = new System.Collections.Generic.Dictionary<string,object>();
			return dic;
} }

		public static ApiMethod<DalnomexResponseDto> CreateAPI(System.Action<TutorialStoryStartResponseDto> onSuccess, int seq = 0) {
			var request = new TutorialStoryStartRequest(seq);
			var response = new TutorialStoryStartResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}
