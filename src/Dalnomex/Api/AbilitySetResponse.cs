/*
 * Hands data.abilitySet from a successful reply to the callback stored by the constructor. A null
 * callback means the reply is ignored.
 */
using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
    public class AbilitySetResponse : IApiResponseMethod<DalnomexResponseDto>
	{
        private Action<AbilitySetResponseDto> _onSuccess;
        // Constructor
        public AbilitySetResponse(Action<AbilitySetResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }
		public void OnSuccess(DalnomexResponseDto data)
        {
            if (_onSuccess != null)
            {
				_onSuccess(data.abilitySet);
            }
        }
		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}
}
