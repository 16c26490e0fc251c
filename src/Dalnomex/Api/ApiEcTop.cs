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
	/// Request for "ecTop" that takes no parameters apart from the sequence.
	/// </summary>
	public class EcTopRequest : IApiRequestMethod
	{
		public EcTopRequest(int seq = 0)
		{
			sequence = seq;
		}

		#region IApiRequestMethod implementation
		public string method { get { return "ecTop"; } }
		public int sequence { get;  set; }

		/// <summary>
		/// Returns a new, empty dictionary rather than null, so callers can read or extend it
		/// without a null check.
		/// </summary>
		public Dictionary<string, System.Object> body 
		{ 
			get 
			{	
				Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
				return body;
			}
		}
		#endregion

		/// <summary>
		/// Needs only the callback and an optional seq, which defaults to 0.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(Action<EcTopResponseDto> onSuccess, int seq = 0)
		{
			var request = new EcTopRequest(seq);
			var response = new EcTopResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}

	public class EcTopResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		Action<EcTopResponseDto>	_onSuccess;

		public EcTopResponse(Action<EcTopResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		#region IApiResponseMethod implementation

		public void OnSuccess (DalnomexResponseDto data)
		{
			// Forwards data.ecTop. A null callback makes this a no-op, whatever data holds.
			if(_onSuccess != null){
				_onSuccess(data.ecTop);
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
