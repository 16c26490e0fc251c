/*
 * Handles the vr_karaoke master reply. OnSuccess forwards data.vr_karaoke to the callback if one
 * is set. OnMasterUpdated keeps the stored currentDto but swaps in the data field of the received
 * DTO. DebugResponse returns a new empty DalnomexResponseDto.
 */
using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
    public class MasterVrKaraokeResponse : MasterResponse<VrKaraokeMasterResponseDto>
	{
        // COnstructor
        public MasterVrKaraokeResponse(VrKaraokeMasterResponseDto dto, Action<VrKaraokeMasterResponseDto> onSuccess)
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
			var res = data.vr_karaoke;
			if (this.onSuccess != null) {
				this.onSuccess(res);
			}
	    }

		protected override void OnMasterUpdated(VrKaraokeMasterResponseDto data)
		{
			currentDto.data = data.data;
		}

	}
}
