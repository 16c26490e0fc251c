/*
 * Builds the userAlbum call. CreateAPI joins a UserAlbumRequest with an always-empty body and a
 * UserAlbumResponse holding the callback. On a reply the response does nothing when no callback
 * was given, and its DebugResponse returns null.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Request for "userAlbum", the player's album data; it takes no parameters.
	/// </summary>
	public class UserAlbumRequest : IApiRequestMethod
	{
		public UserAlbumRequest(int seq = 0)
		{
			sequence = seq;
		}

		public string method { get { return "userAlbum"; } }
		public int sequence { get; set; }

		public Dictionary<string, object> body
		{
			// A fresh empty dictionary is made on each read; the sequence number is kept outside
			// it.
			get { return new Dictionary<string, object>(); }
		}

		public static ApiMethod<DalnomexResponseDto> CreateAPI(Action<UserAlbumResponseDto> onSuccess, int seq = 0)
		{
			var request = new UserAlbumRequest(seq);
			var response = new UserAlbumResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}

	/// <summary>
	/// Hands data.userAlbum to the callback.
	/// </summary>
	public class UserAlbumResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		private Action<UserAlbumResponseDto> _onSuccess;

		public UserAlbumResponse(Action<UserAlbumResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data)
		{
			if (_onSuccess != null)
			{
				// A null data throws here, but only when a callback is set.
				_onSuccess(data.userAlbum);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}
}
