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
	/// Request for "friendCount" with no parameters. Its body is always an empty dictionary.
	/// </summary>
	public class FriendCountRequest : IApiRequestMethod
	{
		public FriendCountRequest(int seq = 0)
		{
			sequence = seq;
		}

		#region IApiRequestMethod implementation
		public string method { get { return "friendCount"; } }
		public int sequence { get;  set; }

		public Dictionary<string, System.Object> body 
		{ 
			get 
			{	
				// New and empty on every read, never null.
				Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
				return body;
			}
		}
		#endregion

		/// <summary>
		/// Needs only a callback and an optional seq.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(Action<FriendCountResponseDto> onSuccess, int seq = 0)
		{
			var request = new FriendCountRequest(seq);
			var response = new FriendCountResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}

	public class FriendCountResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		Action<FriendCountResponseDto>	_onSuccess;

		public FriendCountResponse(Action<FriendCountResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		#region IApiResponseMethod implementation

		public void OnSuccess (DalnomexResponseDto data)
		{
			// Hands data.friendCount on when a callback is set. A null data throws only in that
			// case.
			if(_onSuccess != null){
				_onSuccess(data.friendCount);
			}
		}

		/// <summary>
		/// Always null.
		/// </summary>
		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
		#endregion
	}
}
