/*
 * Builds the towerGetByTowerId API call. TowerGetByTowerIdRequest sends a single tower id plus a
 * sequence number. TowerGetByTowerIdResponse hands the towerGetByTowerId part of the shared
 * DalnomexResponseDto to a typed callback. CreateAPI pairs the two in an ApiMethod.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;
using Dalnomex.Api;
using MsgPack.Serialization;
using TalsaRa;

namespace Dalnomex.Api
{
	public class TowerGetByTowerIdRequest : IApiRequestMethod
	{
		private string _tower_id;

		public TowerGetByTowerIdRequest(string tower_id, int seq = 0) {
			_tower_id = tower_id;
			sequence = seq;
		}

		public string method { get{ return "towerGetByTowerId"; } }
		public int sequence { get;set; }

		/// <summary>
		/// A new dictionary is built on each read with the key "tower_id". The stored id is sent as
		/// given, null included.
		/// </summary>
		public System.Collections.Generic.Dictionary<string,object> body { get { 
			var dic = new System.Collections.Generic.Dictionary<string,object>();
				dic.Add("tower_id", _tower_id);
			return dic;
} }

		public static ApiMethod<DalnomexResponseDto> CreateAPI(string tower_id, System.Action<TowerGetByTowerIdResponseDto> onSuccess, int seq = 0) {
			var request = new TowerGetByTowerIdRequest(tower_id, seq);
			var response = new TowerGetByTowerIdResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}

	public class TowerGetByTowerIdResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		private Action<TowerGetByTowerIdResponseDto> _onSuccess;
		public TowerGetByTowerIdResponse(System.Action<TowerGetByTowerIdResponseDto> onSuccess) {
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data) {
			// A null callback is skipped. Otherwise the callback gets the towerGetByTowerId field
			// unchanged.
			if (_onSuccess != null) _onSuccess(data.towerGetByTowerId);
		}

		public DalnomexResponseDto DebugResponse() {
			return null;
		}
	}
}
