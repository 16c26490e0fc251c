/*
 * Implements IApiResponseMethod for the message change reply: a null callback makes OnSuccess do
 * nothing, and DebugResponse supplies null instead of a canned reply.
 */
using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Hands data.userChangeMessage to the callback.
	/// </summary>
	public class UserChangeMessageResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		private Action<UserChangeMessageResponseDto> _onSuccess;

		public UserChangeMessageResponse(Action<UserChangeMessageResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data)
		{
			if (_onSuccess != null)
			{
				// A null data throws here, but only when a callback was set.
				_onSuccess(data.userChangeMessage);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}
}
