/*
 * Handles the training_motion master reply. OnSuccess passes data.training_motion to the callback
 * when one is set. OnMasterUpdated keeps the DTO stored at construction as currentDto but replaces
 * its data with the data of the received DTO. DebugResponse returns a new empty
 * DalnomexResponseDto.
 */
using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
    public class MasterTrainingMotionResponse : MasterResponse<TrainingMotionMasterResponseDto>
	{
        // COnstructor
        public MasterTrainingMotionResponse(TrainingMotionMasterResponseDto dto, Action<TrainingMotionMasterResponseDto> onSuccess)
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
			var res = data.training_motion;
			if (this.onSuccess != null) {
				this.onSuccess(res);
			}
	    }

		protected override void OnMasterUpdated(TrainingMotionMasterResponseDto data)
		{
			currentDto.data = data.data;
		}

	}
}
