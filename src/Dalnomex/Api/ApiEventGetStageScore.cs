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
	/// Request for "eventGetStageScore" keyed by stage_id rather than by an event id. CreateAPI
	/// ties it to a response that forwards data.eventGetStageScore.
	/// </summary>
	public class EventGetStageScoreRequest : IApiRequestMethod
	{
		string 	_stage_id;

		/// <summary>
		/// The stage id is stored as given; null is allowed and ends up as a null value in the
		/// body.
		/// </summary>
		public EventGetStageScoreRequest(string stage_id, int seq = 0)
		{
			_stage_id = stage_id;
			sequence = seq;
		}

		#region IApiRequestMethod implementation
		public string method { get { return "eventGetStageScore"; } }
		public int sequence { get;  set; }

		public Dictionary<string, System.Object> body 
		{ 
			get 
			{	
				// Rebuilt on each read with the single key "stage_id".
				Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
				body.Add ("stage_id", _stage_id);
				return body;
			}
		}
		#endregion

		/// <summary>
		/// Arguments are the stage id, the callback, then an optional seq that defaults to 0.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(string stage_id, Action<EventGetStageScoreResponseDto> onSuccess, int seq = 0)
		{
			var request = new EventGetStageScoreRequest(stage_id,seq);
			var response = new EventGetStageScoreResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}

	public class EventGetStageScoreResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		Action<EventGetStageScoreResponseDto>	_onSuccess;

		public EventGetStageScoreResponse(Action<EventGetStageScoreResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		#region IApiResponseMethod implementation

		public void OnSuccess (DalnomexResponseDto data)
		{
			// The callback fires only if set, and it gets only the eventGetStageScore field.
			if(_onSuccess != null){
				_onSuccess(data.eventGetStageScore);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
		#endregion
	}
}
