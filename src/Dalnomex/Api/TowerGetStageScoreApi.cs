/*
 * Builds the towerGetStageScore API call for one stage within one tower. TowerGetStageScoreRequest
 * sends both ids and a sequence number. TowerGetStageScoreResponse hands the towerGetStageScore
 * part of the shared DalnomexResponseDto to a typed callback. CreateAPI pairs them in one
 * ApiMethod.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;
using Dalnomex.Api;
using MsgPack.Serialization;
using TalsaRa;

namespace Dalnomex.Api
{
	public class TowerGetStageScoreRequest : IApiRequestMethod
	{
		private string _stage_id;
		private string _tower_id;

		/// <summary>
		/// Both ids are strings, so swapping stage_id and tower_id still compiles. The body would
		/// then carry each value under the wrong key.
		/// </summary>
		public TowerGetStageScoreRequest(string stage_id, string tower_id, int seq = 0) {
			_stage_id = stage_id;
			_tower_id = tower_id;
			sequence = seq;
		}

		public string method { get{ return "towerGetStageScore"; } }
		public int sequence { get;set; }

		/// <summary>
		/// Writes "stage_id" then "tower_id" into a new dictionary on every read.
		/// </summary>
		public System.Collections.Generic.Dictionary<string,object> body { get { 
			var dic = new System.Collections.Generic.Dictionary<string,object>();
				dic.Add("stage_id", _stage_id);
				dic.Add("tower_id", _tower_id);
			return dic;
} }

		public static ApiMethod<DalnomexResponseDto> CreateAPI(string stage_id, string tower_id, System.Action<TowerGetStageScoreResponseDto> onSuccess, int seq = 0) {
			var request = new TowerGetStageScoreRequest(stage_id, tower_id, seq);
			var response = new TowerGetStageScoreResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}

	public class TowerGetStageScoreResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		private Action<TowerGetStageScoreResponseDto> _onSuccess;
		public TowerGetStageScoreResponse(System.Action<TowerGetStageScoreResponseDto> onSuccess) {
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data) {
			if (_onSuccess != null) _onSuccess(data.towerGetStageScore);
		}

		public DalnomexResponseDto DebugResponse() {
			return null;
		}
	}
}
