/*
 * Unpacks a successful reply by passing its abilityMultiSet field to the callback given at
 * construction. With a null callback, OnSuccess returns without reading data.
 */
using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
    public class AbilityMultiSetResponse : IApiResponseMethod<DalnomexResponseDto>
	{
        private Action<AbilityMultiSetResponseDto> _onSuccess;
        // Constructor
        public AbilityMultiSetResponse(Action<AbilityMultiSetResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }
		public void OnSuccess(DalnomexResponseDto data)
        {
            if (_onSuccess != null)
            {
				_onSuccess(data.abilityMultiSet);
            }
        }
		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}
}
