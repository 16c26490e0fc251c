/*
 * Implements IApiResponseMethod for the interrupted data check: a null callback makes OnSuccess do
 * nothing, and DebugResponse supplies null instead of a canned reply.
 */
using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Hands data.userCheckInterruptedData to the callback.
	/// </summary>
	public class UserCheckInterruptedDataResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		private Action<UserCheckInterruptedDataResponseDto> _onSuccess;

		public UserCheckInterruptedDataResponse(Action<UserCheckInterruptedDataResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data)
		{
			if (_onSuccess != null)
			{
				// A null data throws here, but only when a callback was set.
				_onSuccess(data.userCheckInterruptedData);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}
}
