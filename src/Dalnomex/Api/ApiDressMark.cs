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
	/// Request for "dressMark" with a single character_id. Its body holds only that one key, and
	/// CreateAPI wraps it with a DressMarkResponse in one ApiMethod.
	/// </summary>
	public class DressMarkRequest : IApiRequestMethod
	{
		string 	_character_id;

		/// <summary>
		/// seq defaults to 0 and can be changed later through the public sequence setter.
		/// </summary>
		public DressMarkRequest(string character_id, int seq = 0)
		{
			_character_id = character_id;
			sequence = seq;
		}

		#region IApiRequestMethod implementation
		public string method { get { return "dressMark"; } }
		public int sequence { get;  set; }

		public Dictionary<string, System.Object> body 
		{ 
			get 
			{	
				// A fresh dictionary is built on every read. A null character_id is still added,
				// as a null value under its key.
				Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
				body.Add ("character_id", _character_id);
				return body;
			}
		}
		#endregion

		/// <summary>
		/// onSuccess may be null; in that case the response skips the callback.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(string character_id, Action<DressMarkResponseDto> onSuccess, int seq = 0)
		{
			var request = new DressMarkRequest(character_id,seq);
			var response = new DressMarkResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}

	public class DressMarkResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		Action<DressMarkResponseDto>	_onSuccess;

		public DressMarkResponse(Action<DressMarkResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		#region IApiResponseMethod implementation

		public void OnSuccess (DalnomexResponseDto data)
		{
			// Unwraps data.dressMark from the shared DTO. A null data throws only when a callback
			// is set.
			if(_onSuccess != null){
				_onSuccess(data.dressMark);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
		#endregion
	}
}
