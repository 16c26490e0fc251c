using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api {
	public class MasterSkillEffectRequest : MasterRequest {
		public MasterSkillEffectRequest(string hash) : base(hash) {
		}
		/// <summary>
		/// The "skill_effect" key names the table; the response reads data.skill_effect to match.
		/// </summary>
		public override string key { get { return "skill_effect"; } }

		/// <summary>
		/// The request takes the cached hash; the response keeps the same dto.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(SkillEffectMasterResponseDto dto, Action<SkillEffectMasterResponseDto> onSuccess) {
			var masterRequest = new MasterSkillEffectRequest(dto.hash);
			var masterResponse = new MasterSkillEffectResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(masterRequest, masterResponse);
		}
	}

	public class MasterSkillEffectResponse : MasterResponse<SkillEffectMasterResponseDto> {
		public MasterSkillEffectResponse(SkillEffectMasterResponseDto dto, Action<SkillEffectMasterResponseDto> onSuccess) {
			currentDto = dto;
			this.onSuccess = onSuccess;
		}

		public override DalnomexResponseDto DebugResponse() {
			return new DalnomexResponseDto();
		}

		public override void OnSuccess(DalnomexResponseDto data) {
			SkillEffectMasterResponseDto json = data.skill_effect;
			if (onSuccess != null) {
				onSuccess(json);
			}
		}

		protected override void OnMasterUpdated(SkillEffectMasterResponseDto data) {
			currentDto.data = data.data;
		}
	}
}
