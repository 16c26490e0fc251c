/*
 * Builds the trainingMultiStart API call. The request sends a list of
 * TrainingMultiStartTrainingsDto under "trainings", each naming a training, a character and a
 * frame. CreateAPI pairs the request with a TrainingMultiStartResponse, which delivers the typed
 * result to the callback.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;
using Dalnomex.Api;
using MsgPack.Serialization;
using TalsaRa;

namespace Dalnomex.Api
{
	public class TrainingMultiStartRequest : IApiRequestMethod
	{
		/// <summary>
		/// Keeps the caller's list by reference. Later changes to the list or its items show up in
		/// the body the next time it is read.
		/// </summary>
		private System.Collections.Generic.List<TrainingMultiStartTrainingsDto> _trainings;

		public TrainingMultiStartRequest(System.Collections.Generic.List<TrainingMultiStartTrainingsDto> trainings, int seq = 0) {
			_trainings = trainings;
			sequence = seq;
		}

		public string method { get{ return "trainingMultiStart"; } }
		public int sequence { get;set; }

		public System.Collections.Generic.Dictionary<string,object> body { get { 
			var dic = new System.Collections.Generic.Dictionary<string,object>();
				dic.Add("trainings", _trainings);
			return dic;
} }

		public static ApiMethod<DalnomexResponseDto> CreateAPI(System.Collections.Generic.List<TrainingMultiStartTrainingsDto> trainings, System.Action<TrainingMultiStartResponseDto> onSuccess, int seq = 0) {
			var request = new TrainingMultiStartRequest(trainings, seq);
			var response = new TrainingMultiStartResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}

	[Serializable]
	public class TrainingMultiStartTrainingsDto
	{
		/// <summary>
		/// The MessagePackMember indices fix each field's position when MsgPack serializes an item:
		/// training_id 0, character_id 1, frame_id 2. Renumbering them changes the encoded layout.
		/// </summary>
		[MessagePackMember(0)]
		public string training_id;

		[MessagePackMember(1)]
		public string character_id;

		[MessagePackMember(2)]
		public string frame_id;

		/// <summary>
		/// A public parameterless constructor. Callers set the three public fields after creating
		/// an item.
		/// </summary>
		public TrainingMultiStartTrainingsDto() {}
	}
}
