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
	/// Request for "ecMissionClear" carrying only the mission id. CreateAPI binds it to
	/// EcMissionClearResponse, which forwards data.ecMissionClear to the caller.
	/// </summary>
	public class EcMissionClearRequest : IApiRequestMethod
	{
		string 	_ec_mission_id;

		/// <summary>
		/// seq is optional and defaults to 0. It can be changed afterwards through the sequence
		/// setter.
		/// </summary>
		public EcMissionClearRequest(string ec_mission_id, int seq = 0)
		{
			_ec_mission_id = ec_mission_id;
			sequence = seq;
		}

		#region IApiRequestMethod implementation
		public string method { get { return "ecMissionClear"; } }
		public int sequence { get;  set; }

		public Dictionary<string, System.Object> body 
		{ 
			get 
			{	
				// A fresh dictionary on each read, with the single key "ec_mission_id". A null id
				// is stored as a null value.
				Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
				body.Add ("ec_mission_id", _ec_mission_id);
				return body;
			}
		}
		#endregion

		/// <summary>
		/// One call gives the caller a ready request/response pair.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(string ec_mission_id, Action<EcMissionClearResponseDto> onSuccess, int seq = 0)
		{
			var request = new EcMissionClearRequest(ec_mission_id,seq);
			var response = new EcMissionClearResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}

	public class EcMissionClearResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		Action<EcMissionClearResponseDto>	_onSuccess;

		public EcMissionClearResponse(Action<EcMissionClearResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		#region IApiResponseMethod implementation

		public void OnSuccess (DalnomexResponseDto data)
		{
			// The callback is skipped when null. Otherwise data must be non-null, since
			// data.ecMissionClear is read first.
			if(_onSuccess != null){
				_onSuccess(data.ecMissionClear);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
		#endregion
	}
}
