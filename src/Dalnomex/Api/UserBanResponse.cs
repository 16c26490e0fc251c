/*
 * Implements IApiResponseMethod for the ban reply: OnSuccess does nothing when the stored callback
 * is null, and DebugResponse returns null.
 */
using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Hands data.userBan to the callback.
	/// </summary>
	public class UserBanResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		private Action<UserBanResponseDto> _onSuccess;

		public UserBanResponse(Action<UserBanResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data)
		{
			if (_onSuccess != null)
			{
				// A null data throws here, but only when a callback was set.
				_onSuccess(data.userBan);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}
}
