/*
 * Builds the storyStartForce API call. StoryStartForceRequest holds the forced story id and a
 * sequence number, and turns them into the request body. StoryStartForceResponse takes the
 * storyStartForce part of the shared DalnomexResponseDto and hands it to a typed callback.
 * CreateAPI pairs one of each in an ApiMethod.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;
using Dalnomex.Api;
using MsgPack.Serialization;
using TalsaRa;

namespace Dalnomex.Api
{
	public class StoryStartForceRequest : IApiRequestMethod
	{
		private string _force_story_id;

		public StoryStartForceRequest(string force_story_id, int seq = 0) {
			_force_story_id = force_story_id;
			sequence = seq;
		}

		public string method { get{ return "storyStartForce"; } }
		public int sequence { get;set; }

		/// <summary>
		/// Builds a new dictionary on every read, so edits to a returned body never reach the
		/// request. The key matches the wire name.
		/// </summary>
		public System.Collections.Generic.Dictionary<string,object> body { get { 
			var dic = new System.Collections.Generic.Dictionary<string,object>();
				dic.Add("force_story_id", _force_story_id);
			return dic;
} }

		public static ApiMethod<DalnomexResponseDto> CreateAPI(string force_story_id, System.Action<StoryStartForceResponseDto> onSuccess, int seq = 0) {
			var request = new StoryStartForceRequest(force_story_id, seq);
			var response = new StoryStartForceResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}

	public class StoryStartForceResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		private Action<StoryStartForceResponseDto> _onSuccess;
		public StoryStartForceResponse(System.Action<StoryStartForceResponseDto> onSuccess) {
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data) {
			// With a null callback this does nothing; otherwise the callback gets
			// data.storyStartForce as it is, null included.
			if (_onSuccess != null) _onSuccess(data.storyStartForce);
		}

		public DalnomexResponseDto DebugResponse() {
			return null;
		}
	}
}
