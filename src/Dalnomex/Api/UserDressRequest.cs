/*
 * Builds the userDress call. CreateAPI joins a UserDressRequest with an always-empty body and a
 * UserDressResponse holding the callback. On a reply the response does nothing when no callback
 * was given, and its DebugResponse returns null instead of a canned reply.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Request for "userDress", the player's dress data; it takes no parameters.
	/// </summary>
	public class UserDressRequest : IApiRequestMethod
	{
		public UserDressRequest(int seq = 0)
		{
			sequence = seq;
		}

		public string method { get { return "userDress"; } }
		public int sequence { get; set; }

		public Dictionary<string, object> body
		{
			// A fresh empty dictionary is made on each read, so callers never share one body.
			get { return new Dictionary<string, object>(); }
		}

		public static ApiMethod<DalnomexResponseDto> CreateAPI(Action<UserDressResponseDto> onSuccess, int seq = 0)
		{
			var request = new UserDressRequest(seq);
			var response = new UserDressResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}

	/// <summary>
	/// Hands data.userDress to the callback.
	/// </summary>
	public class UserDressResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		private Action<UserDressResponseDto> _onSuccess;

		public UserDressResponse(Action<UserDressResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data)
		{
			if (_onSuccess != null)
			{
				// A null data throws here, but only when a callback is set.
				_onSuccess(data.userDress);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}
}
