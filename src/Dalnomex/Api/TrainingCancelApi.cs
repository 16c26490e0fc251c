/*
 * Builds the trainingCancel API call for one character. TrainingCancelRequest sends the character
 * id with a sequence number. TrainingCancelResponse hands the trainingCancel part of the shared
 * DalnomexResponseDto to a typed callback. CreateAPI builds both and returns them wrapped together
 * in an ApiMethod.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;
using Dalnomex.Api;
using MsgPack.Serialization;
using TalsaRa;

namespace Dalnomex.Api
{
	public class TrainingCancelRequest : IApiRequestMethod
	{
		private string _character_id;

		public TrainingCancelRequest(string character_id, int seq = 0) {
			_character_id = character_id;
			sequence = seq;
		}

		public string method { get{ return "trainingCancel"; } }
		public int sequence { get;set; }

		/// <summary>
		/// Each read makes a new dictionary holding only "character_id". A null id is sent as a
		/// null value.
		/// </summary>
		public System.Collections.Generic.Dictionary<string,object> body { get { 
			var dic = new System.Collections.Generic.Dictionary<string,object>();
				dic.Add("character_id", _character_id);
			return dic;
} }

		public static ApiMethod<DalnomexResponseDto> CreateAPI(string character_id, System.Action<TrainingCancelResponseDto> onSuccess, int seq = 0) {
			var request = new TrainingCancelRequest(character_id, seq);
			var response = new TrainingCancelResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}

	public class TrainingCancelResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		private Action<TrainingCancelResponseDto> _onSuccess;
		public TrainingCancelResponse(System.Action<TrainingCancelResponseDto> onSuccess) {
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data) {
			// A null callback makes this a no-op. Otherwise the callback receives
			// data.trainingCancel as it is.
			if (_onSuccess != null) _onSuccess(data.trainingCancel);
		}

		public DalnomexResponseDto DebugResponse() {
			return null;
		}
	}
}
