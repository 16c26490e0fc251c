/*
 * Builds the userChargeBonus call. CreateAPI joins a UserChargeBonusRequest with an always-empty
 * body and a UserChargeBonusResponse holding the callback. On a reply the response skips a null
 * callback, and its DebugResponse supplies null instead of a canned reply.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Request for "userChargeBonus", the player's charge bonus data; it takes no parameters.
	/// </summary>
	public class UserChargeBonusRequest : IApiRequestMethod
	{
		public UserChargeBonusRequest(int seq = 0)
		{
			sequence = seq;
		}

		public string method { get { return "userChargeBonus"; } }
		public int sequence { get; set; }

		public Dictionary<string, object> body
		{
			// A fresh empty dictionary is made per read, so no two calls share a body, and seq
			// stays in sequence.
			get { return new Dictionary<string, object>(); }
		}

		public static ApiMethod<DalnomexResponseDto> CreateAPI(Action<UserChargeBonusResponseDto> onSuccess, int seq = 0)
		{
			var request = new UserChargeBonusRequest(seq);
			var response = new UserChargeBonusResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}

	/// <summary>
	/// Hands data.userChargeBonus to the callback.
	/// </summary>
	public class UserChargeBonusResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		private Action<UserChargeBonusResponseDto> _onSuccess;

		public UserChargeBonusResponse(Action<UserChargeBonusResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data)
		{
			if (_onSuccess != null)
			{
				// A null data throws here, but only when a callback is set.
				_onSuccess(data.userChargeBonus);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}
}
