/*
 * Builds the userKeyItem call. CreateAPI pairs a UserKeyItemRequest, whose body is always empty,
 * with a UserKeyItemResponse holding the callback. When the reply arrives, the response skips a
 * null callback, and its DebugResponse gives null rather than a canned reply.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Request for "userKeyItem", the player's key item data; it takes no parameters.
	/// </summary>
	public class UserKeyItemRequest : IApiRequestMethod
	{
		public UserKeyItemRequest(int seq = 0)
		{
			sequence = seq;
		}

		public string method { get { return "userKeyItem"; } }
		public int sequence { get; set; }

		public Dictionary<string, object> body
		{
			// A new empty dictionary is made on every read; seq is kept in sequence, not in the
			// body.
			get { return new Dictionary<string, object>(); }
		}

		public static ApiMethod<DalnomexResponseDto> CreateAPI(Action<UserKeyItemResponseDto> onSuccess, int seq = 0)
		{
			var request = new UserKeyItemRequest(seq);
			var response = new UserKeyItemResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}

	/// <summary>
	/// Hands data.userKeyItem to the callback.
	/// </summary>
	public class UserKeyItemResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		private Action<UserKeyItemResponseDto> _onSuccess;

		public UserKeyItemResponse(Action<UserKeyItemResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data)
		{
			if (_onSuccess != null)
			{
				// A null data throws here, but only when a callback is set.
				_onSuccess(data.userKeyItem);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}
}
