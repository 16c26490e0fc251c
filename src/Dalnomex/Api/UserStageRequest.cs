/*
 * Pairs a request that names the "userStage" method with a response that unwraps the shared
 * DalnomexResponseDto. CreateAPI builds both and wraps them in one ApiMethod, so a caller passes
 * only the callback and an optional sequence number.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Request for "userStage", the player's stage data; it takes no parameters.
	/// </summary>
	public class UserStageRequest : IApiRequestMethod
	{
		public UserStageRequest(int seq = 0)
		{
			sequence = seq;
		}

		public string method { get { return "userStage"; } }
		public int sequence { get; set; }

		public Dictionary<string, object> body
		{
			// Each read builds a new empty dictionary, so anything added to one returned body is
			// gone on the next read.
			get { return new Dictionary<string, object>(); }
		}

		public static ApiMethod<DalnomexResponseDto> CreateAPI(Action<UserStageResponseDto> onSuccess, int seq = 0)
		{
			var request = new UserStageRequest(seq);
			var response = new UserStageResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}

	/// <summary>
	/// Hands data.userStage to the callback.
	/// </summary>
	public class UserStageResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		private Action<UserStageResponseDto> _onSuccess;

		public UserStageResponse(Action<UserStageResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data)
		{
			// A null callback makes success do nothing.
			if (_onSuccess != null)
			{
				_onSuccess(data.userStage);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}
}
