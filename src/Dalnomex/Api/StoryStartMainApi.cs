/*
 * Builds the storyStartMain API call. StoryStartMainRequest sends one stage id with its sequence
 * number. StoryStartMainResponse hands the storyStartMain part of the shared DalnomexResponseDto
 * to a typed callback. CreateAPI builds both and wraps them together in one ApiMethod.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;
using Dalnomex.Api;
using MsgPack.Serialization;
using TalsaRa;

namespace Dalnomex.Api
{
	public class StoryStartMainRequest : IApiRequestMethod
	{
		private string _stage_id;

		public StoryStartMainRequest(string stage_id, int seq = 0) {
			_stage_id = stage_id;
			sequence = seq;
		}

		public string method { get{ return "storyStartMain"; } }
		/// <summary>
		/// Defaults to 0 when seq is left out. It stays settable, so the value can change after
		/// construction.
		/// </summary>
		public int sequence { get;set; }

		public System.Collections.Generic.Dictionary<string,object> body { get { 
			var dic = new System.Collections.Generic.Dictionary<string,object>();
				dic.Add("stage_id", _stage_id);
			return dic;
} }

		public static ApiMethod<DalnomexResponseDto> CreateAPI(string stage_id, System.Action<StoryStartMainResponseDto> onSuccess, int seq = 0) {
			var request = new StoryStartMainRequest(stage_id, seq);
			var response = new StoryStartMainResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}

	public class StoryStartMainResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		private Action<StoryStartMainResponseDto> _onSuccess;
		public StoryStartMainResponse(System.Action<StoryStartMainResponseDto> onSuccess) {
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data) {
			// A null callback makes this a no-op. Otherwise the callback gets the storyStartMain
			// field as it is, null included.
			if (_onSuccess != null) _onSuccess(data.storyStartMain);
		}

		public DalnomexResponseDto DebugResponse() {
			return null;
		}
	}
}
