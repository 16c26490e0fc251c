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
	/// Request for "ecProgress" with a list of ids. The list is held by reference, so the body
	/// reflects its contents at the time body is read, not at construction.
	/// </summary>
	public class EcProgressRequest : IApiRequestMethod
	{
		List<string>	_ec_ids;

		public EcProgressRequest(List<string> ec_ids, int seq = 0)
		{
			// An empty list is kept and sent as an empty value; a null list becomes a null value
			// under "ec_ids".
			_ec_ids = ec_ids;
			sequence = seq;
		}

		#region IApiRequestMethod implementation
		public string method { get { return "ecProgress"; } }
		public int sequence { get;  set; }

		public Dictionary<string, System.Object> body 
		{ 
			get 
			{	
				// Rebuilt per read; the list itself is shared between the request and every
				// dictionary built from it.
				Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
				body.Add ("ec_ids", _ec_ids);
				return body;
			}
		}
		#endregion

		public static ApiMethod<DalnomexResponseDto> CreateAPI(List<string> ec_ids, Action<EcProgressResponseDto> onSuccess, int seq = 0)
		{
			var request = new EcProgressRequest(ec_ids,seq);
			var response = new EcProgressResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}

	public class EcProgressResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		Action<EcProgressResponseDto>	_onSuccess;

		public EcProgressResponse(Action<EcProgressResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		#region IApiResponseMethod implementation

		public void OnSuccess (DalnomexResponseDto data)
		{
			// Passes data.ecProgress on when a callback exists, and does nothing otherwise.
			if(_onSuccess != null){
				_onSuccess(data.ecProgress);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
		#endregion
	}
}
