/*
 * Handles the tower master reply on top of MasterResponse. The constructor stores the DTO as
 * currentDto and the callback in onSuccess. OnSuccess passes data.tower to the callback when one
 * is set, and OnMasterUpdated copies the incoming data into currentDto. DebugResponse yields a new
 * empty DalnomexResponseDto.
 */
using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
    public class MasterTowerResponse : MasterResponse<TowerMasterResponseDto>
	{
        // COnstructor
        public MasterTowerResponse(TowerMasterResponseDto dto, Action<TowerMasterResponseDto> onSuccess)
        {
			currentDto = dto;
			this.onSuccess = onSuccess;
		}

		public override DalnomexResponseDto DebugResponse()
		{
			return new DalnomexResponseDto();
		}

	    public override void OnSuccess(DalnomexResponseDto data)
	    {
			var res = data.tower;
			if (this.onSuccess != null) {
				this.onSuccess(res);
			}
	    }

		protected override void OnMasterUpdated(TowerMasterResponseDto data)
		{
			currentDto.data = data.data;
		}

	}
}
