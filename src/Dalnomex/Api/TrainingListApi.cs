/*
 * Builds the trainingList API call, which takes no parameters. TrainingListRequest carries only
 * the method name and a sequence number. TrainingListResponse hands the trainingList part of the
 * shared DalnomexResponseDto to a typed callback. CreateAPI pairs the two in an ApiMethod.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;
using Dalnomex.Api;
using MsgPack.Serialization;
using TalsaRa;

namespace Dalnomex.Api
{
	public class TrainingListRequest : IApiRequestMethod
	{
		public TrainingListRequest(int seq = 0) {
			sequence = seq;
		}

		public string method { get{ return "trainingList"; } }
		public int sequence { get;set; }

		/// <summary>
		/// With no parameters, the body is an empty dictionary, built new on every read.
		/// </summary>
		public System.Collections.Generic.Dictionary<string,object> body { get { 
			var dic = new System.Collections.Generic.Dictionary<string,object>();
			return dic;
} }

		public static ApiMethod<DalnomexResponseDto> CreateAPI(System.Action<TrainingListResponseDto> onSuccess, int seq = 0) {
			var request = new TrainingListRequest(seq);
			var response = new TrainingListResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}

	public class TrainingListResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		private Action<TrainingListResponseDto> _onSuccess;
		public TrainingListResponse(System.Action<TrainingListResponseDto> onSuccess) {
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data) {
			// Does nothing without a callback. Otherwise it passes data.trainingList as is.
			if (_onSuccess != null) _onSuccess(data.trainingList);
		}

		public DalnomexResponseDto DebugResponse() {
			return null;
		}
	}
}
