/*
 * Builds the userAbility call. CreateAPI pairs a UserAbilityRequest, whose body is always empty,
 * with a UserAbilityResponse holding the callback. When the reply arrives, the response ignores it
 * if no callback was given, and its DebugResponse returns null.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Request for "userAbility", the player's ability data; it takes no parameters.
	/// </summary>
	public class UserAbilityRequest : IApiRequestMethod
	{
		public UserAbilityRequest(int seq = 0)
		{
			sequence = seq;
		}

		public string method { get { return "userAbility"; } }
		public int sequence { get; set; }

		public Dictionary<string, object> body
		{
			// A fresh empty dictionary is made on each read; seq stays in sequence and is not put
			// in the body.
			get { return new Dictionary<string, object>(); }
		}

		public static ApiMethod<DalnomexResponseDto> CreateAPI(Action<UserAbilityResponseDto> onSuccess, int seq = 0)
		{
			var request = new UserAbilityRequest(seq);
			var response = new UserAbilityResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}

	/// <summary>
	/// Hands data.userAbility to the callback.
	/// </summary>
	public class UserAbilityResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		private Action<UserAbilityResponseDto> _onSuccess;

		public UserAbilityResponse(Action<UserAbilityResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data)
		{
			if (_onSuccess != null)
			{
				// A null data throws here, but only when a callback is set.
				_onSuccess(data.userAbility);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}
}
