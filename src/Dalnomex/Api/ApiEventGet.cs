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
	/// Request for "eventGet" with one event_id. CreateAPI pairs it with EventGetResponse, which
	/// picks data.eventGet out of the shared DTO.
	/// </summary>
	public class EventGetRequest : IApiRequestMethod
	{
		string 	_event_id;

		/// <summary>
		/// Stores the id as given; no value is validated here.
		/// </summary>
		public EventGetRequest(string event_id, int seq = 0)
		{
			_event_id = event_id;
			sequence = seq;
		}

		#region IApiRequestMethod implementation
		public string method { get { return "eventGet"; } }
		public int sequence { get;  set; }

		public Dictionary<string, System.Object> body 
		{ 
			get 
			{	
				// A fresh dictionary per read, holding "event_id" and nothing else.
				Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
				body.Add ("event_id", _event_id);
				return body;
			}
		}
		#endregion

		/// <summary>
		/// seq defaults to 0 when omitted.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(string event_id, Action<EventGetResponseDto> onSuccess, int seq = 0)
		{
			var request = new EventGetRequest(event_id,seq);
			var response = new EventGetResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}

	public class EventGetResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		Action<EventGetResponseDto>	_onSuccess;

		public EventGetResponse(Action<EventGetResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		#region IApiResponseMethod implementation

		public void OnSuccess (DalnomexResponseDto data)
		{
			// With a callback, data must be non-null because data.eventGet is read first. Without
			// one, nothing happens.
			if(_onSuccess != null){
				_onSuccess(data.eventGet);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
		#endregion
	}
}
