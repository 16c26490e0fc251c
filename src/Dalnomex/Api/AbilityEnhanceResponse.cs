/*
 * Routes a successful reply to the caller. OnSuccess takes the abilityEnhance field of the shared
 * DalnomexResponseDto and hands it to the stored callback, and does nothing when no callback was
 * given.
 */
using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
    public class AbilityEnhanceResponse : IApiResponseMethod<DalnomexResponseDto>
	{
        private Action<AbilityEnhanceResponseDto> _onSuccess;
        // Constructor
        public AbilityEnhanceResponse(Action<AbilityEnhanceResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }
		public void OnSuccess(DalnomexResponseDto data)
        {
            if (_onSuccess != null)
            {
				_onSuccess(data.abilityEnhance);
            }
        }
		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}
}
