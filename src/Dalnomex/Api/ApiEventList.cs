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
	/// Request for "eventList" with no parameters. The body is always an empty dictionary.
	/// </summary>
	public class EventListRequest : IApiRequestMethod
	{
		public EventListRequest(int seq = 0)
		{
			sequence = seq;
		}

		#region IApiRequestMethod implementation
		public string method { get { return "eventList"; } }
		public int sequence { get;  set; }

		public Dictionary<string, System.Object> body 
		{ 
			get 
			{	
				// A new empty dictionary per read, never null.
				Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
				return body;
			}
		}
		#endregion

		/// <summary>
		/// Only a callback and an optional sequence are needed to build the pair.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(Action<EventListResponseDto> onSuccess, int seq = 0)
		{
			var request = new EventListRequest(seq);
			var response = new EventListResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}

	public class EventListResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		Action<EventListResponseDto>	_onSuccess;

		public EventListResponse(Action<EventListResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		#region IApiResponseMethod implementation

		public void OnSuccess (DalnomexResponseDto data)
		{
			// Hands data.eventList to the callback. It is skipped entirely when the callback is
			// null.
			if(_onSuccess != null){
				_onSuccess(data.eventList);
			}
		}

		/// <summary>
		/// Always returns null.
		/// </summary>
		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
		#endregion
	}
}
