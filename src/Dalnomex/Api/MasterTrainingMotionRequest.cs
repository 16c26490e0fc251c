/*
 * Requests the "training_motion" master, passing the given hash to the base MasterRequest.
 * CreateAPI reads dto.hash for the request and hands the same dto and callback to a
 * MasterTrainingMotionResponse, so dto must not be null.
 */
using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
    public class MasterTrainingMotionRequest : MasterRequest
	{
        // COnstructor
        public MasterTrainingMotionRequest(string hash): base(hash)
        {
		}
        override public string key
        {
            get
            {
				return "training_motion";
            }
        }
		public static ApiMethod<DalnomexResponseDto> CreateAPI(TrainingMotionMasterResponseDto dto, Action<TrainingMotionMasterResponseDto> onSuccess)
		{
			var request = new MasterTrainingMotionRequest(dto.hash);
			var response = new MasterTrainingMotionResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}
