/*
 * OnSuccess forwards the envelope's area member to the callback if one is set. OnMasterUpdated
 * writes just the data field into the dto captured at construction.
 */
using System;
namespace Dalnomex.Api
{
	public class MasterAreaResponse : MasterResponse<AreaMasterResponseDto>
	{
		public MasterAreaResponse(AreaMasterResponseDto dto, Action<AreaMasterResponseDto> onSuccess)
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
			AreaMasterResponseDto arg = data.area;
			if (this.onSuccess != null)
			{
				this.onSuccess(arg);
			}
		}
		protected override void OnMasterUpdated(AreaMasterResponseDto data)
		{
			this.currentDto.data = data.data;
		}
	}
}
