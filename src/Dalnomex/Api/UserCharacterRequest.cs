/*
 * Builds the userCharacter call. CreateAPI pairs a UserCharacterRequest, whose body is always
 * empty, with a UserCharacterResponse holding the callback. When the reply arrives, the response
 * does nothing if no callback was given, and its DebugResponse returns null rather than a canned
 * reply.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Request for "userCharacter", the player's character data; it takes no parameters.
	/// </summary>
	public class UserCharacterRequest : IApiRequestMethod
	{
		public UserCharacterRequest(int seq = 0)
		{
			sequence = seq;
		}

		public string method { get { return "userCharacter"; } }
		public int sequence { get; set; }

		public Dictionary<string, object> body
		{
			// A new empty dictionary is made on every read; seq is carried only by the sequence
			// property.
			get { return new Dictionary<string, object>(); }
		}

		public static ApiMethod<DalnomexResponseDto> CreateAPI(Action<UserCharacterResponseDto> onSuccess, int seq = 0)
		{
			var request = new UserCharacterRequest(seq);
			var response = new UserCharacterResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}

	/// <summary>
	/// Hands data.userCharacter to the callback.
	/// </summary>
	public class UserCharacterResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		private Action<UserCharacterResponseDto> _onSuccess;

		public UserCharacterResponse(Action<UserCharacterResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data)
		{
			if (_onSuccess != null)
			{
				// A null data throws here, but only when a callback is set.
				_onSuccess(data.userCharacter);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}
}
