/*
 * Builds the userQuartz call. CreateAPI joins a UserQuartzRequest with no body entries and a
 * UserQuartzResponse holding the callback. On a reply the response does nothing when no callback
 * was given, and its DebugResponse returns null rather than a canned reply.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Request for "userQuartz", the player's quartz data; it takes no parameters.
	/// </summary>
	public class UserQuartzRequest : IApiRequestMethod
	{
		public UserQuartzRequest(int seq = 0)
		{
			sequence = seq;
		}

		public string method { get { return "userQuartz"; } }
		public int sequence { get; set; }

		public Dictionary<string, object> body
		{
			// A fresh empty dictionary is made per read, so no body is shared; seq stays only in
			// sequence.
			get { return new Dictionary<string, object>(); }
		}

		public static ApiMethod<DalnomexResponseDto> CreateAPI(Action<UserQuartzResponseDto> onSuccess, int seq = 0)
		{
			var request = new UserQuartzRequest(seq);
			var response = new UserQuartzResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}

	/// <summary>
	/// Hands data.userQuartz to the callback.
	/// </summary>
	public class UserQuartzResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		private Action<UserQuartzResponseDto> _onSuccess;

		public UserQuartzResponse(Action<UserQuartzResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data)
		{
			if (_onSuccess != null)
			{
				// A null data throws here, but only when a callback is set.
				_onSuccess(data.userQuartz);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}
}
