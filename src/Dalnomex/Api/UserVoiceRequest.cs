/*
 * Pairs a request that names the "userVoice" method with a response that unwraps the shared
 * DalnomexResponseDto. CreateAPI builds both and wraps them in one ApiMethod, so a caller passes
 * only the callback and an optional sequence number.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Request for "userVoice", the player's voice data; it takes no parameters.
	/// </summary>
	public class UserVoiceRequest : IApiRequestMethod
	{
		public UserVoiceRequest(int seq = 0)
		{
			sequence = seq;
		}

		public string method { get { return "userVoice"; } }
		public int sequence { get; set; }

		public Dictionary<string, object> body
		{
			// Each read builds a new empty dictionary, so anything added to one returned body is
			// gone on the next read.
			get { return new Dictionary<string, object>(); }
		}

		public static ApiMethod<DalnomexResponseDto> CreateAPI(Action<UserVoiceResponseDto> onSuccess, int seq = 0)
		{
			var request = new UserVoiceRequest(seq);
			var response = new UserVoiceResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}

	/// <summary>
	/// Hands data.userVoice to the callback.
	/// </summary>
	public class UserVoiceResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		private Action<UserVoiceResponseDto> _onSuccess;

		public UserVoiceResponse(Action<UserVoiceResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data)
		{
			// A null callback makes success do nothing.
			if (_onSuccess != null)
			{
				_onSuccess(data.userVoice);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}
}
