using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api {
	public class MasterSkillRequest : MasterRequest {
		public MasterSkillRequest(string hash) : base(hash) {
		}
		/// <summary>
		/// The "skill" key names the table; the response reads data.skill to match.
		/// </summary>
		public override string key { get { return "skill"; } }

		/// <summary>
		/// The request takes the cached hash; the response keeps the same dto.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(SkillMasterResponseDto dto, Action<SkillMasterResponseDto> onSuccess) {
			var masterRequest = new MasterSkillRequest(dto.hash);
			var masterResponse = new MasterSkillResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(masterRequest, masterResponse);
		}
	}

	public class MasterSkillResponse : MasterResponse<SkillMasterResponseDto> {
		public MasterSkillResponse(SkillMasterResponseDto dto, Action<SkillMasterResponseDto> onSuccess) {
			currentDto = dto;
			this.onSuccess = onSuccess;
		}

		public override DalnomexResponseDto DebugResponse() {
			return new DalnomexResponseDto();
		}

		public override void OnSuccess(DalnomexResponseDto data) {
			SkillMasterResponseDto json = data.skill;
			if (onSuccess != null) {
				onSuccess(json);
			}
		}

		protected override void OnMasterUpdated(SkillMasterResponseDto data) {
			currentDto.data = data.data;
		}
	}
}
