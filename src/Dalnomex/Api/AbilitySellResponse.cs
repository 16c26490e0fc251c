/*
 * Passes data.abilitySell from a successful reply to the callback supplied at construction. When
 * that callback is null, it does nothing and data is never read.
 */
using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
    public class AbilitySellResponse : IApiResponseMethod<DalnomexResponseDto>
	{
        private Action<AbilitySellResponseDto> _onSuccess;
        // Constructor
        public AbilitySellResponse(Action<AbilitySellResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }
		public void OnSuccess(DalnomexResponseDto data)
        {
            if (_onSuccess != null)
            {
				_onSuccess(data.abilitySell);
            }
        }
		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}
}
