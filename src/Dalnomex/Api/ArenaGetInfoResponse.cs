/*
 * Passes data.arenaGetInfo from a successful reply to the stored callback. With a null callback,
 * the reply is ignored and the field is never read.
 */
using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
    public class ArenaGetInfoResponse : IApiResponseMethod<DalnomexResponseDto>
	{
        private Action<ArenaGetInfoResponseDto> _onSuccess;
        // Constructor
        public ArenaGetInfoResponse(Action<ArenaGetInfoResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }
		public void OnSuccess(DalnomexResponseDto data)
        {
            if (_onSuccess != null)
            {
				_onSuccess(data.arenaGetInfo);
            }
        }
		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}
}
