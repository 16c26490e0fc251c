/*
 * Requests the "vr_karaoke" master. CreateAPI reads dto.hash for the request, so a null dto throws
 * there, and then gives the same dto and callback to a MasterVrKaraokeResponse.
 */
using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
    public class MasterVrKaraokeRequest : MasterRequest
	{
        // COnstructor
        public MasterVrKaraokeRequest(string hash): base(hash)
        {
		}
        override public string key
        {
            get
            {
				return "vr_karaoke";
            }
        }
		public static ApiMethod<DalnomexResponseDto> CreateAPI(VrKaraokeMasterResponseDto dto, Action<VrKaraokeMasterResponseDto> onSuccess)
		{
			var request = new MasterVrKaraokeRequest(dto.hash);
			var response = new MasterVrKaraokeResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}
