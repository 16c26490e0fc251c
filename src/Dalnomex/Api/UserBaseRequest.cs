/*
 * Builds the userBase call. CreateAPI pairs a UserBaseRequest, whose body is always empty, with a
 * UserBaseResponse holding the callback. The response ignores a reply when no callback was given,
 * and its DebugResponse returns null instead of a canned reply.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Request for "userBase", the player's base data; it takes no parameters.
	/// </summary>
	public class UserBaseRequest : IApiRequestMethod
	{
		public UserBaseRequest(int seq = 0)
		{
			sequence = seq;
		}

		public string method { get { return "userBase"; } }
		public int sequence { get; set; }

		public Dictionary<string, object> body
		{
			// A new empty dictionary is made per read; seq never goes into the body.
			get { return new Dictionary<string, object>(); }
		}

		public static ApiMethod<DalnomexResponseDto> CreateAPI(Action<UserBaseResponseDto> onSuccess, int seq = 0)
		{
			var request = new UserBaseRequest(seq);
			var response = new UserBaseResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}

	/// <summary>
	/// Hands data.userBase to the callback.
	/// </summary>
	public class UserBaseResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		private Action<UserBaseResponseDto> _onSuccess;

		public UserBaseResponse(Action<UserBaseResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data)
		{
			if (_onSuccess != null)
			{
				// A null data throws here, but only when a callback is set.
				_onSuccess(data.userBase);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}
}
