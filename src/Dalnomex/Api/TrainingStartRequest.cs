/*
 * Builds the trainingStart API call. TrainingStartRequest sends a training id, a character id and
 * a frame id with a sequence number. CreateAPI pairs it with a TrainingStartResponse that hands
 * the typed result to the callback.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;
using Dalnomex.Api;
using MsgPack.Serialization;
using TalsaRa;

namespace Dalnomex.Api
{
	public class TrainingStartRequest : IApiRequestMethod
	{
		private string _training_id;
		private string _character_id;
		private string _frame_id;

		/// <summary>
		/// All three ids are strings, so passing them in the wrong order still compiles. The body
		/// would then carry each value under the wrong key.
		/// </summary>
		public TrainingStartRequest(string training_id, string character_id, string frame_id, int seq = 0) {
			_training_id = training_id;
			_character_id = character_id;
			_frame_id = frame_id;
			sequence = seq;
		}

		public string method { get{ return "trainingStart"; } }
		public int sequence { get;set; }

		public System.Collections.Generic.Dictionary<string,object> body { get { 
			var dic = new System.Collections.Generic.Dictionary<string,object>();
				dic.Add("training_id", _training_id);
				dic.Add("character_id", _character_id);
				dic.Add("frame_id", _frame_id);
			return dic;
} }

		public static ApiMethod<DalnomexResponseDto> CreateAPI(string training_id, string character_id, string frame_id, System.Action<TrainingStartResponseDto> onSuccess, int seq = 0) {
			var request = new TrainingStartRequest(training_id, character_id, frame_id, seq);
			var response = new TrainingStartResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}
