/*
 * Builds the trainingEnd API call for one character. TrainingEndRequest sends the character id and
 * a sequence number. TrainingEndResponse hands the trainingEnd part of the shared
 * DalnomexResponseDto to the caller's callback. CreateAPI wraps the pair in an ApiMethod.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;
using Dalnomex.Api;
using MsgPack.Serialization;
using TalsaRa;

namespace Dalnomex.Api
{
	public class TrainingEndRequest : IApiRequestMethod
	{
		private string _character_id;

		public TrainingEndRequest(string character_id, int seq = 0) {
			_character_id = character_id;
			sequence = seq;
		}

		public string method { get{ return "trainingEnd"; } }
		public int sequence { get;set; }

		/// <summary>
		/// Builds a new single-key dictionary on every read, so callers cannot change the stored id
		/// through it.
		/// </summary>
		public System.Collections.Generic.Dictionary<string,object> body { get { 
			var dic = new System.Collections.Generic.Dictionary<string,object>();
				dic.Add("character_id", _character_id);
			return dic;
} }

		public static ApiMethod<DalnomexResponseDto> CreateAPI(string character_id, System.Action<TrainingEndResponseDto> onSuccess, int seq = 0) {
			var request = new TrainingEndRequest(character_id, seq);
			var response = new TrainingEndResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}

	public class TrainingEndResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		private Action<TrainingEndResponseDto> _onSuccess;
		public TrainingEndResponse(System.Action<TrainingEndResponseDto> onSuccess) {
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data) {
			// Skipped when no callback was given. Otherwise it passes the trainingEnd field
			// unchanged.
			if (_onSuccess != null) _onSuccess(data.trainingEnd);
		}

		public DalnomexResponseDto DebugResponse() {
			return null;
		}
	}
}
