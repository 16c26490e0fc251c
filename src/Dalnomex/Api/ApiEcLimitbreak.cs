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
	/// Request for "ecLimitbreak" with a base and an ec_mission_id. The field and key set match
	/// EcEvolutionRequest, so swapping the two classes sends the same body under a different method
	/// name.
	/// </summary>
	public class EcLimitbreakRequest : IApiRequestMethod
	{
		string 	_base;
		string 	_ec_mission_id;

		/// <summary>
		/// Both strings are stored as given. No check is made for null or empty values.
		/// </summary>
		public EcLimitbreakRequest(string @base, string ec_mission_id, int seq = 0)
		{
			_base = @base;
			_ec_mission_id = ec_mission_id;
			sequence = seq;
		}

		#region IApiRequestMethod implementation
		public string method { get { return "ecLimitbreak"; } }
		public int sequence { get;  set; }

		public Dictionary<string, System.Object> body 
		{ 
			get 
			{	
				// New dictionary per read, holding the two keys "base" and "ec_mission_id".
				Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
				body.Add ("base", _base);
				body.Add ("ec_mission_id", _ec_mission_id);
				return body;
			}
		}
		#endregion

		/// <summary>
		/// Wraps the request and an EcLimitbreakResponse in one ApiMethod. The sequence stays 0
		/// unless seq is passed.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(string @base, string ec_mission_id, Action<EcLimitbreakResponseDto> onSuccess, int seq = 0)
		{
			var request = new EcLimitbreakRequest(@base,ec_mission_id,seq);
			var response = new EcLimitbreakResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}

	public class EcLimitbreakResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		Action<EcLimitbreakResponseDto>	_onSuccess;

		public EcLimitbreakResponse(Action<EcLimitbreakResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		#region IApiResponseMethod implementation

		public void OnSuccess (DalnomexResponseDto data)
		{
			// The callback gets data.ecLimitbreak only when one was supplied. A null data then
			// throws on the field read.
			if(_onSuccess != null){
				_onSuccess(data.ecLimitbreak);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
		#endregion
	}
}
