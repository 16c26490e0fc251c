/*
 * Stores the caller's dto and optional callback. OnSuccess hands the ability_setting member of the
 * envelope to the callback. OnMasterUpdated replaces only the held dto's data, so its hash is
 * kept.
 */
using System;
namespace Dalnomex.Api
{
	public class MasterAbilitySettingResponse : MasterResponse<AbilitySettingMasterResponseDto>
	{
		public MasterAbilitySettingResponse(AbilitySettingMasterResponseDto dto, Action<AbilitySettingMasterResponseDto> onSuccess)
		{
			this.currentDto = dto;
			this.onSuccess = onSuccess;
		}
		public override DalnomexResponseDto DebugResponse()
		{
			return new DalnomexResponseDto();
		}
		public override void OnSuccess(DalnomexResponseDto data)
		{
			AbilitySettingMasterResponseDto arg = data.ability_setting;
			if (this.onSuccess != null)
			{
				this.onSuccess(arg);
			}
		}
		protected override void OnMasterUpdated(AbilitySettingMasterResponseDto data)
		{
			this.currentDto.data = data.data;
		}
	}
}
