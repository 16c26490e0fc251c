/*
 * Keeps the caller's dto and callback in inherited fields. OnSuccess passes the ability_parameter
 * part of the server envelope to the callback when one is set. OnMasterUpdated copies only the
 * data field into the held dto and leaves its hash as it was.
 */
using System;
namespace Dalnomex.Api
{
	public class MasterAbilityParameterResponse : MasterResponse<AbilityParameterMasterResponseDto>
	{
		public MasterAbilityParameterResponse(AbilityParameterMasterResponseDto dto, Action<AbilityParameterMasterResponseDto> onSuccess)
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
			AbilityParameterMasterResponseDto arg = data.ability_parameter;
			if (this.onSuccess != null)
			{
				this.onSuccess(arg);
			}
		}
		protected override void OnMasterUpdated(AbilityParameterMasterResponseDto data)
		{
			this.currentDto.data = data.data;
		}
	}
}
