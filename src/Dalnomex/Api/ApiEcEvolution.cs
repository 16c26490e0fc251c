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
	/// Request for "ecEvolution" that names a base and a mission id. Its body has the same shape as
	/// EcLimitbreakRequest's; only the method string differs, and that string alone tells the two
	/// calls apart.
	/// </summary>
	public class EcEvolutionRequest : IApiRequestMethod
	{
		string 	_base;
		string 	_ec_mission_id;

		public EcEvolutionRequest(string @base, string ec_mission_id, int seq = 0)
		{
			_base = @base;
			_ec_mission_id = ec_mission_id;
			sequence = seq;
		}

		#region IApiRequestMethod implementation
		public string method { get { return "ecEvolution"; } }
		public int sequence { get;  set; }

		public Dictionary<string, System.Object> body 
		{ 
			get 
			{	
				// Rebuilt on every read, with the keys added in the fixed order base, then
				// ec_mission_id.
				Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
				body.Add ("base", _base);
				body.Add ("ec_mission_id", _ec_mission_id);
				return body;
			}
		}
		#endregion

		/// <summary>
		/// Arguments follow the constructor's order: base, mission id, callback, then an optional
		/// sequence that defaults to 0.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(string @base, string ec_mission_id, Action<EcEvolutionResponseDto> onSuccess, int seq = 0)
		{
			var request = new EcEvolutionRequest(@base,ec_mission_id,seq);
			var response = new EcEvolutionResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}

	public class EcEvolutionResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		Action<EcEvolutionResponseDto>	_onSuccess;

		public EcEvolutionResponse(Action<EcEvolutionResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		#region IApiResponseMethod implementation

		public void OnSuccess (DalnomexResponseDto data)
		{
			// Forwards only data.ecEvolution. The other fields of the shared DTO are ignored by
			// this handler.
			if(_onSuccess != null){
				_onSuccess(data.ecEvolution);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
		#endregion
	}
}
