/*
 * On success, forwards data.abilityUnsetAll to the callback passed in, and skips the call when
 * that callback is null. DebugResponse supplies no sample reply and returns null.
 */
using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
    public class AbilityUnsetAllResponse : IApiResponseMethod<DalnomexResponseDto>
	{
        private Action<AbilityUnsetAllResponseDto> _onSuccess;
        // Constructor
        public AbilityUnsetAllResponse(Action<AbilityUnsetAllResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }
		public void OnSuccess(DalnomexResponseDto data)
        {
            if (_onSuccess != null)
            {
				_onSuccess(data.abilityUnsetAll);
            }
        }
		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}
}
