//
// !! Generated using Dalnomex Api Generator !!
//

using System;
using System.Collections.Generic;
using JsonFx.Json;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Request for "friendFavorite" carrying one user_id. CreateAPI pairs it with
	/// FriendFavoriteResponse, which extracts data.friendFavorite.
	/// </summary>
	public class FriendFavoriteRequest : IApiRequestMethod
	{
		string 	_user_id;

		/// <summary>
		/// The user id is kept as passed, null included. seq defaults to 0.
		/// </summary>
		public FriendFavoriteRequest(string user_id, int seq = 0)
		{
			_user_id = user_id;
			sequence = seq;
		}

		#region IApiRequestMethod implementation
		public string method { get { return "friendFavorite"; } }
		public int sequence { get;  set; }

		public Dictionary<string, System.Object> body 
		{ 
			get 
			{	
				// A fresh dictionary per read, with the single key "user_id".
				Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
				body.Add ("user_id", _user_id);
				return body;
			}
		}
		#endregion

		/// <summary>
		/// Returns the request/response pair as one ApiMethod.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(string user_id, Action<FriendFavoriteResponseDto> onSuccess, int seq = 0)
		{
			var request = new FriendFavoriteRequest(user_id,seq);
			var response = new FriendFavoriteResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}

	public class FriendFavoriteResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		Action<FriendFavoriteResponseDto>	_onSuccess;

		public FriendFavoriteResponse(Action<FriendFavoriteResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		#region IApiResponseMethod implementation

		public void OnSuccess (DalnomexResponseDto data)
		{
			// Skips the call when the callback is null; otherwise it forwards only the
			// friendFavorite field.
			if(_onSuccess != null){
				_onSuccess(data.friendFavorite);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
		#endregion
	}
}
