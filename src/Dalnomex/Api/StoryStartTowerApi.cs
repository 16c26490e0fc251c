/*
 * Builds the storyStartTower API call. StoryStartTowerRequest puts the tower story id into the
 * body under "tower_story_id" and carries a sequence number. StoryStartTowerResponse hands the
 * storyStartTower part of the shared DalnomexResponseDto to the caller's callback. CreateAPI joins
 * the two into an ApiMethod.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;
using Dalnomex.Api;
using MsgPack.Serialization;
using TalsaRa;

namespace Dalnomex.Api
{
	public class StoryStartTowerRequest : IApiRequestMethod
	{
		private string _tower_story_id;

		public StoryStartTowerRequest(string tower_story_id, int seq = 0) {
			_tower_story_id = tower_story_id;
			sequence = seq;
		}

		public string method { get{ return "storyStartTower"; } }
		public int sequence { get;set; }

		/// <summary>
		/// Each read makes a new dictionary with this one key. A null id is added as a null value,
		/// not left out.
		/// </summary>
		public System.Collections.Generic.Dictionary<string,object> body { get { 
			var dic = new System.Collections.Generic.Dictionary<string,object>();
				dic.Add("tower_story_id", _tower_story_id);
			return dic;
} }

		public static ApiMethod<DalnomexResponseDto> CreateAPI(string tower_story_id, System.Action<StoryStartTowerResponseDto> onSuccess, int seq = 0) {
			var request = new StoryStartTowerRequest(tower_story_id, seq);
			var response = new StoryStartTowerResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}

	public class StoryStartTowerResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		private Action<StoryStartTowerResponseDto> _onSuccess;
		public StoryStartTowerResponse(System.Action<StoryStartTowerResponseDto> onSuccess) {
			_onSuccess = onSuccess;
		}

		/// <summary>
		/// Does nothing when no callback was given. Otherwise it passes on data.storyStartTower
		/// unchanged.
		/// </summary>
		public void OnSuccess(DalnomexResponseDto data) {
			if (_onSuccess != null) _onSuccess(data.storyStartTower);
		}

		public DalnomexResponseDto DebugResponse() {
			return null;
		}
	}
}
