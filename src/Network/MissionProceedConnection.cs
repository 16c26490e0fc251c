/*
 * Proceeds the given mission and also runs a mission check request and a mission list request. The
 * proceed reply goes to _ResponseDto and the other two replies go to public properties.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// Moves a mission on, then checks the missions and reads the mission list again.
	/// </summary>
	public class MissionProceedConnection : AbstractDalnomexApiConnection<MissionProceedResponseDto>
	{
		public MissionCheckResponseDto checkDto { get; private set; }

		public MissionListInfo missionListInfo { get; private set; }

		public MissionProceedConnection(string missionType, string missionId, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(MissionProceedRequest.CreateAPI(missionType, missionId, (dto) =>
			{
				_ResponseDto = dto;
			}, 1));
			AddApiMethod(MissionCheckRequest.CreateAPI((dto) =>
			{
				checkDto = dto;
			}, 2));
			AddApiMethod(MissionListRequest.CreateAPI((dto) =>
			{
				// The reply is wrapped when it arrives, so missionListInfo stays null unless this
				// response is delivered.
				missionListInfo = new MissionListInfo(dto);
			}, 2));
			Execute(true, false);
		}
	}
}
