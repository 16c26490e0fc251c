/*
 * Builds the userAccess call. CreateAPI pairs a UserAccessRequest, whose body never has entries,
 * with a UserAccessResponse holding the callback. When the reply arrives, the response skips a
 * null callback, and its DebugResponse gives null rather than a canned reply.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Request for "userAccess", the player's access data; it takes no parameters.
	/// </summary>
	public class UserAccessRequest : IApiRequestMethod
	{
		public UserAccessRequest(int seq = 0)
		{
			sequence = seq;
		}

		public string method { get { return "userAccess"; } }
		public int sequence { get; set; }

		public Dictionary<string, object> body
		{
			// A new empty dictionary is made per read, so no body is shared; seq is carried only
			// by sequence.
			get { return new Dictionary<string, object>(); }
		}

		public static ApiMethod<DalnomexResponseDto> CreateAPI(Action<UserAccessResponseDto> onSuccess, int seq = 0)
		{
			var request = new UserAccessRequest(seq);
			var response = new UserAccessResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}

	/// <summary>
	/// Hands data.userAccess to the callback.
	/// </summary>
	public class UserAccessResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		private Action<UserAccessResponseDto> _onSuccess;

		public UserAccessResponse(Action<UserAccessResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data)
		{
			if (_onSuccess != null)
			{
				// A null data throws here, but only when a callback is set.
				_onSuccess(data.userAccess);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}
}
