/*
 * Fetches the intimacy rewards master table. The request sends the hash of the held copy to
 * MasterRequest. The response passes the returned table to the callback and, when the master is
 * updated, writes the new rows into the held dto.
 */
using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api {
	public class MasterIntimacyRewardsRequest : MasterRequest {
		public MasterIntimacyRewardsRequest(string hash) : base(hash) {
		}
		/// <summary>
		/// The "intimacy_rewards" key names the table; the response reads data.intimacy_rewards to match.
		/// </summary>
		public override string key { get { return "intimacy_rewards"; } }

		/// <summary>
		/// The request takes the cached hash; the response keeps the same dto.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(IntimacyRewardsMasterResponseDto dto, Action<IntimacyRewardsMasterResponseDto> onSuccess) {
			// A null dto throws here, because its hash is read before anything else is built.
			var masterRequest = new MasterIntimacyRewardsRequest(dto.hash);
			var masterResponse = new MasterIntimacyRewardsResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(masterRequest, masterResponse);
		}
	}

	public class MasterIntimacyRewardsResponse : MasterResponse<IntimacyRewardsMasterResponseDto> {
		public MasterIntimacyRewardsResponse(IntimacyRewardsMasterResponseDto dto, Action<IntimacyRewardsMasterResponseDto> onSuccess) {
			currentDto = dto;
			this.onSuccess = onSuccess;
		}

		public override DalnomexResponseDto DebugResponse() {
			return new DalnomexResponseDto();
		}

		public override void OnSuccess(DalnomexResponseDto data) {
			IntimacyRewardsMasterResponseDto json = data.intimacy_rewards;
			// With a null callback, the received table is simply dropped.
			if (onSuccess != null) {
				onSuccess(json);
			}
		}

		protected override void OnMasterUpdated(IntimacyRewardsMasterResponseDto data) {
			// Only the data array is replaced. Any code that keeps a reference to the held dto
			// sees the new rows.
			currentDto.data = data.data;
		}
	}
}
