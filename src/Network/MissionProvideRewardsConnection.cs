using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// Receives the rewards of missions (no ids: all that can be received), then reads the mission list again; what the rewards give is refreshed.
	/// </summary>
	public class MissionProvideRewardsConnection : AbstractDalnomexApiConnection<MissionProvideRewardsResponseDto>
	{
		public MissionProvideRewardsResponseDto rewards { get; private set; }

		public MissionListInfo missionListInfo { get; private set; }

		public MissionProvideRewardsConnection(List<string> missionIds, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(MissionProvideRewardsRequest.CreateAPI(missionIds, (dto) =>
			{
				_ResponseDto = dto;
				rewards = dto;
			}, 1));
			AddApiMethod(MissionListRequest.CreateAPI((dto) =>
			{
				missionListInfo = new MissionListInfo(dto);
			}, 2));
			SetUpdateableApi(UpdateableApi.UserBase | UpdateableApi.UserQuartz | UpdateableApi.UserCharacters | UpdateableApi.UserDress | UpdateableApi.UserAbility | UpdateableApi.UserCards | UpdateableApi.ItemList | UpdateableApi.UserKeyItem | UpdateableApi.UserAlbum, 0);
			Execute(true, false);
		}
	}
}
