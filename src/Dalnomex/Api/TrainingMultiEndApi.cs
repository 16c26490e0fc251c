/*
 * Builds the trainingMultiEnd API call, which ends training for several characters at once.
 * TrainingMultiEndRequest sends the list of character ids under "character_ids".
 * TrainingMultiEndResponse hands the trainingMultiEnd part of the shared DalnomexResponseDto to a
 * typed callback. CreateAPI joins them in an ApiMethod.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;
using Dalnomex.Api;
using MsgPack.Serialization;
using TalsaRa;

namespace Dalnomex.Api
{
	public class TrainingMultiEndRequest : IApiRequestMethod
	{
		/// <summary>
		/// Keeps the caller's list by reference, not a copy. Items added or removed after
		/// construction show up in the body, and a null list is sent as a null value.
		/// </summary>
		private System.Collections.Generic.List<string> _character_ids;

		public TrainingMultiEndRequest(System.Collections.Generic.List<string> character_ids, int seq = 0) {
			_character_ids = character_ids;
			sequence = seq;
		}

		public string method { get{ return "trainingMultiEnd"; } }
		public int sequence { get;set; }

		public System.Collections.Generic.Dictionary<string,object> body { get { 
			var dic = new System.Collections.Generic.Dictionary<string,object>();
				// The same list object goes into the new dictionary on each read. An empty list is
				// sent as an empty list.
				dic.Add("character_ids", _character_ids);
			return dic;
} }

		public static ApiMethod<DalnomexResponseDto> CreateAPI(System.Collections.Generic.List<string> character_ids, System.Action<TrainingMultiEndResponseDto> onSuccess, int seq = 0) {
			var request = new TrainingMultiEndRequest(character_ids, seq);
			var response = new TrainingMultiEndResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}

	public class TrainingMultiEndResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		private Action<TrainingMultiEndResponseDto> _onSuccess;
		public TrainingMultiEndResponse(System.Action<TrainingMultiEndResponseDto> onSuccess) {
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data) {
			if (_onSuccess != null) _onSuccess(data.trainingMultiEnd);
		}

		public DalnomexResponseDto DebugResponse() {
			return null;
		}
	}
}
