using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api {
	public class MasterTowerRequest : MasterRequest {
		public MasterTowerRequest(string hash) : base(hash) {
		}
		/// <summary>
		/// The "tower" key names the table; the response reads data.tower to match.
		/// </summary>
		public override string key { get { return "tower"; } }

		/// <summary>
		/// The request takes the cached hash; the response keeps the same dto.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(TowerMasterResponseDto dto, Action<TowerMasterResponseDto> onSuccess) {
			var masterRequest = new MasterTowerRequest(dto.hash);
			var masterResponse = new MasterTowerResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(masterRequest, masterResponse);
		}
	}
}
