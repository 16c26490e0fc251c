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
	/// Request for "eventCheckFirstAccess" keyed by event_id. Its body is identical in shape to
	/// EventGetRequest's; only the method string separates the two.
	/// </summary>
	public class EventCheckFirstAccessRequest : IApiRequestMethod
	{
		string 	_event_id;

		/// <summary>
		/// The event id is kept as passed, null included. seq defaults to 0 and stays settable.
		/// </summary>
		public EventCheckFirstAccessRequest(string event_id, int seq = 0)
		{
			_event_id = event_id;
			sequence = seq;
		}

		#region IApiRequestMethod implementation
		public string method { get { return "eventCheckFirstAccess"; } }
		public int sequence { get;  set; }

		public Dictionary<string, System.Object> body 
		{ 
			get 
			{	
				// Built anew on every read, so repeated reads never hit a duplicate-key error from
				// Add.
				Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
				body.Add ("event_id", _event_id);
				return body;
			}
		}
		#endregion

		/// <summary>
		/// Binds this request to an EventCheckFirstAccessResponse in one ApiMethod.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(string event_id, Action<EventCheckFirstAccessResponseDto> onSuccess, int seq = 0)
		{
			var request = new EventCheckFirstAccessRequest(event_id,seq);
			var response = new EventCheckFirstAccessResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}

	public class EventCheckFirstAccessResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		Action<EventCheckFirstAccessResponseDto>	_onSuccess;

		public EventCheckFirstAccessResponse(Action<EventCheckFirstAccessResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		#region IApiResponseMethod implementation

		public void OnSuccess (DalnomexResponseDto data)
		{
			// Forwards data.eventCheckFirstAccess only when a callback exists. A null callback
			// means the result is dropped.
			if(_onSuccess != null){
				_onSuccess(data.eventCheckFirstAccess);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
		#endregion
	}
}
