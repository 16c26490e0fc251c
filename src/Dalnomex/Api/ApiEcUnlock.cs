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
	/// Request for "ecUnlock" carrying one ec_id. CreateAPI binds it to EcUnlockResponse so only
	/// data.ecUnlock reaches the caller.
	/// </summary>
	public class EcUnlockRequest : IApiRequestMethod
	{
		string 	_ec_id;

		/// <summary>
		/// The id is stored as given, with no null or empty check. seq defaults to 0.
		/// </summary>
		public EcUnlockRequest(string ec_id, int seq = 0)
		{
			_ec_id = ec_id;
			sequence = seq;
		}

		#region IApiRequestMethod implementation
		public string method { get { return "ecUnlock"; } }
		public int sequence { get;  set; }

		public Dictionary<string, System.Object> body 
		{ 
			get 
			{	
				// A new dictionary per read, with the single key "ec_id".
				Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
				body.Add ("ec_id", _ec_id);
				return body;
			}
		}
		#endregion

		/// <summary>
		/// Returns the request and its response handler combined in one ApiMethod.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(string ec_id, Action<EcUnlockResponseDto> onSuccess, int seq = 0)
		{
			var request = new EcUnlockRequest(ec_id,seq);
			var response = new EcUnlockResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}

	public class EcUnlockResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		Action<EcUnlockResponseDto>	_onSuccess;

		public EcUnlockResponse(Action<EcUnlockResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		#region IApiResponseMethod implementation

		public void OnSuccess (DalnomexResponseDto data)
		{
			// Skips the call when no callback was given. Otherwise it reads data.ecUnlock, which
			// throws if data is null.
			if(_onSuccess != null){
				_onSuccess(data.ecUnlock);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
		#endregion
	}
}
