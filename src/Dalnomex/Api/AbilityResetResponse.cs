/*
 * Delivers data.abilityReset from a successful reply to the stored callback. The field is read
 * only when a callback exists, so a null callback makes OnSuccess a no-op.
 */
using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
    public class AbilityResetResponse : IApiResponseMethod<DalnomexResponseDto>
	{
        private Action<AbilityResetResponseDto> _onSuccess;
        // Constructor
        public AbilityResetResponse(Action<AbilityResetResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }
		public void OnSuccess(DalnomexResponseDto data)
        {
            if (_onSuccess != null)
            {
				_onSuccess(data.abilityReset);
            }
        }
		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}
}
