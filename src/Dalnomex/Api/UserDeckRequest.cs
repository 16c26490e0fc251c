/*
 * Builds the userDeck call. CreateAPI pairs a UserDeckRequest, whose body never has entries, with
 * a UserDeckResponse holding the callback. The response ignores a reply when no callback was
 * given, and its DebugResponse returns null rather than a canned reply.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Request for "userDeck", the player's deck data; it takes no parameters.
	/// </summary>
	public class UserDeckRequest : IApiRequestMethod
	{
		public UserDeckRequest(int seq = 0)
		{
			sequence = seq;
		}

		public string method { get { return "userDeck"; } }
		public int sequence { get; set; }

		public Dictionary<string, object> body
		{
			// A new empty dictionary is made per read; seq never goes into it.
			get { return new Dictionary<string, object>(); }
		}

		public static ApiMethod<DalnomexResponseDto> CreateAPI(Action<UserDeckResponseDto> onSuccess, int seq = 0)
		{
			var request = new UserDeckRequest(seq);
			var response = new UserDeckResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}

	/// <summary>
	/// Hands data.userDeck to the callback.
	/// </summary>
	public class UserDeckResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		private Action<UserDeckResponseDto> _onSuccess;

		public UserDeckResponse(Action<UserDeckResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data)
		{
			if (_onSuccess != null)
			{
				// A null data throws here, but only when a callback is set.
				_onSuccess(data.userDeck);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}
}
