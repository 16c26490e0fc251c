/*
 * Requests the "voice" master using the hash taken from an existing VoiceMasterResponseDto.
 * CreateAPI pairs the request with a MasterVoiceResponse holding that same DTO and callback.
 */
using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
    public class MasterVoiceRequest : MasterRequest
	{
        // COnstructor
        public MasterVoiceRequest(string hash): base(hash)
        {
		}
        override public string key
        {
            get
            {
				return "voice";
            }
        }
		public static ApiMethod<DalnomexResponseDto> CreateAPI(VoiceMasterResponseDto dto, Action<VoiceMasterResponseDto> onSuccess)
		{
			var request = new MasterVoiceRequest(dto.hash);
			var response = new MasterVoiceResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}
