/*
 * Hands data.arenaStart from a successful reply to the stored callback. A null callback means the
 * reply is ignored.
 */
using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
    public class ArenaStartResponse : IApiResponseMethod<DalnomexResponseDto>
	{
        private Action<ArenaStartResponseDto> _onSuccess;
        // Constructor
        public ArenaStartResponse(Action<ArenaStartResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }
		public void OnSuccess(DalnomexResponseDto data)
        {
            if (_onSuccess != null)
            {
				_onSuccess(data.arenaStart);
            }
        }
		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}
}
