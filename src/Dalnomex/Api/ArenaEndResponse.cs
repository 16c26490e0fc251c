/*
 * On success, hands data.arenaEnd to the callback stored by the constructor. Nothing happens when
 * that callback is null.
 */
using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
    public class ArenaEndResponse : IApiResponseMethod<DalnomexResponseDto>
	{
        private Action<ArenaEndResponseDto> _onSuccess;
        // Constructor
        public ArenaEndResponse(Action<ArenaEndResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }
		public void OnSuccess(DalnomexResponseDto data)
        {
            if (_onSuccess != null)
            {
				_onSuccess(data.arenaEnd);
            }
        }
		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}
}
