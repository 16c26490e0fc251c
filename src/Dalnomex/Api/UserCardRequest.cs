/*
 * Builds the userCard call. CreateAPI joins a UserCardRequest with no body entries and a
 * UserCardResponse holding the callback. That response skips a null callback when the reply
 * arrives, and its DebugResponse gives null rather than a canned reply.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Request for "userCard", the player's card data; it takes no parameters.
	/// </summary>
	public class UserCardRequest : IApiRequestMethod
	{
		public UserCardRequest(int seq = 0)
		{
			sequence = seq;
		}

		public string method { get { return "userCard"; } }
		public int sequence { get; set; }

		public Dictionary<string, object> body
		{
			// A fresh empty dictionary is made on each read, so callers never share one body.
			get { return new Dictionary<string, object>(); }
		}

		public static ApiMethod<DalnomexResponseDto> CreateAPI(Action<UserCardResponseDto> onSuccess, int seq = 0)
		{
			var request = new UserCardRequest(seq);
			var response = new UserCardResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}

	/// <summary>
	/// Hands data.userCard to the callback.
	/// </summary>
	public class UserCardResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		private Action<UserCardResponseDto> _onSuccess;

		public UserCardResponse(Action<UserCardResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data)
		{
			if (_onSuccess != null)
			{
				// A null data throws here, but only when a callback is set.
				_onSuccess(data.userCard);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}
}
