/*
 * Handles the voice master reply. The constructor keeps the DTO and callback, OnSuccess forwards
 * data.voice when a callback exists, and OnMasterUpdated overwrites currentDto.data with the
 * received data. DebugResponse gives a new empty DalnomexResponseDto.
 */
using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
    public class MasterVoiceResponse : MasterResponse<VoiceMasterResponseDto>
	{
        // COnstructor
        public MasterVoiceResponse(VoiceMasterResponseDto dto, Action<VoiceMasterResponseDto> onSuccess)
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
			var res = data.voice;
			if (this.onSuccess != null) {
				this.onSuccess(res);
			}
	    }

		protected override void OnMasterUpdated(VoiceMasterResponseDto data)
		{
			currentDto.data = data.data;
		}

	}
}
