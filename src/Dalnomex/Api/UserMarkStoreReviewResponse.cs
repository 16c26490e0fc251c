/*
 * Implements IApiResponseMethod for the store review mark reply: a null callback makes OnSuccess
 * do nothing, and DebugResponse supplies null instead of a canned reply.
 */
using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Hands data.userMarkStoreReview to the callback.
	/// </summary>
	public class UserMarkStoreReviewResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		private Action<UserMarkStoreReviewResponseDto> _onSuccess;

		public UserMarkStoreReviewResponse(Action<UserMarkStoreReviewResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data)
		{
			if (_onSuccess != null)
			{
				// A null data throws here, but only when a callback was set.
				_onSuccess(data.userMarkStoreReview);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}
}
