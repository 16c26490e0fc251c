/*
 * Forwards data.arenaGetRivals from a successful reply to the callback given at construction.
 * OnSuccess does nothing if that callback is null.
 */
using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
    public class ArenaGetRivalsResponse : IApiResponseMethod<DalnomexResponseDto>
	{
        private Action<ArenaGetRivalsResponseDto> _onSuccess;
        // Constructor
        public ArenaGetRivalsResponse(Action<ArenaGetRivalsResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }
		public void OnSuccess(DalnomexResponseDto data)
        {
            if (_onSuccess != null)
            {
				_onSuccess(data.arenaGetRivals);
            }
        }
		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}
}
