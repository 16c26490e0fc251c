/*
 * Builds the missionProceed call. The request stores the mission type and id it is given and
 * writes them into the body under "mission_type" and "mission_id". CreateAPI pairs it with a
 * MissionProceedResponse that holds the callback.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Request for "missionProceed", moving a mission on (the mission type is sent by its MissionType name).
	/// </summary>
	public class MissionProceedRequest : IApiRequestMethod
	{
		private string _missionType;
		private string _missionId;

		public MissionProceedRequest(string missionType, string missionId, int seq = 0)
		{
			_missionType = missionType;
			_missionId = missionId;
			sequence = seq;
		}

		public string method { get { return "missionProceed"; } }
		public int sequence { get; set; }

		public Dictionary<string, object> body
		{
			get
			{
				// A new dictionary is made on every read, so a caller that edits one body never
				// changes the next one.
				var body = new Dictionary<string, object>();
				body.Add("mission_type", _missionType);
				body.Add("mission_id", _missionId);
				return body;
			}
		}

		public static ApiMethod<DalnomexResponseDto> CreateAPI(string missionType, string missionId, Action<MissionProceedResponseDto> onSuccess, int seq = 0)
		{
			var request = new MissionProceedRequest(missionType, missionId, seq);
			var response = new MissionProceedResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}
