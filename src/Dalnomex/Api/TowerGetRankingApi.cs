/*
 * Builds the towerGetRanking API call, which asks for one page of a tower's ranking.
 * TowerGetRankingRequest holds offset, limit and tower id. TowerGetRankingResponse hands the
 * towerGetRanking part of the shared DalnomexResponseDto to a typed callback. CreateAPI joins them
 * in an ApiMethod.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;
using Dalnomex.Api;
using MsgPack.Serialization;
using TalsaRa;

namespace Dalnomex.Api
{
	public class TowerGetRankingRequest : IApiRequestMethod
	{
		private int _offset;
		private int _limit;
		private string _tower_id;

		public TowerGetRankingRequest(int offset, int limit, string tower_id, int seq = 0) {
			_offset = offset;
			_limit = limit;
			_tower_id = tower_id;
			sequence = seq;
		}

		public string method { get{ return "towerGetRanking"; } }
		public int sequence { get;set; }

		/// <summary>
		/// offset and limit go out as ints exactly as given. No range check happens here, so offset
		/// 20 with limit 10 is sent as is, and so are zero or negative values.
		/// </summary>
		public System.Collections.Generic.Dictionary<string,object> body { get { 
			var dic = new System.Collections.Generic.Dictionary<string,object>();
				dic.Add("offset", _offset);
				dic.Add("limit", _limit);
				dic.Add("tower_id", _tower_id);
			return dic;
} }

		public static ApiMethod<DalnomexResponseDto> CreateAPI(int offset, int limit, string tower_id, System.Action<TowerGetRankingResponseDto> onSuccess, int seq = 0) {
			var request = new TowerGetRankingRequest(offset, limit, tower_id, seq);
			var response = new TowerGetRankingResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}

	public class TowerGetRankingResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		private Action<TowerGetRankingResponseDto> _onSuccess;
		public TowerGetRankingResponse(System.Action<TowerGetRankingResponseDto> onSuccess) {
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data) {
			// Does nothing without a callback. Otherwise it passes data.towerGetRanking on
			// unchanged.
			if (_onSuccess != null) _onSuccess(data.towerGetRanking);
		}

		public DalnomexResponseDto DebugResponse() {
			return null;
		}
	}
}
