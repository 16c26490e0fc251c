/*
 * Implements IApiResponseMethod for the name change reply: OnSuccess does nothing when the stored
 * callback is null, and DebugResponse returns null.
 */
using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Hands data.userChangeName to the callback.
	/// </summary>
	public class UserChangeNameResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		private Action<UserChangeNameResponseDto> _onSuccess;

		public UserChangeNameResponse(Action<UserChangeNameResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data)
		{
			if (_onSuccess != null)
			{
				// A null data throws here, but only when a callback was set.
				_onSuccess(data.userChangeName);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}
}
