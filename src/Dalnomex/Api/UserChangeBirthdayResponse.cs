/*
 * Implements IApiResponseMethod for the birthday change reply: a null callback makes OnSuccess do
 * nothing, and DebugResponse supplies null instead of a canned reply.
 */
using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Hands data.userChangeBirthday to the callback.
	/// </summary>
	public class UserChangeBirthdayResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		private Action<UserChangeBirthdayResponseDto> _onSuccess;

		public UserChangeBirthdayResponse(Action<UserChangeBirthdayResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data)
		{
			if (_onSuccess != null)
			{
				// A null data throws here, but only when a callback was set.
				_onSuccess(data.userChangeBirthday);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}
}
