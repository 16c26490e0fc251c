/*
 * Batches nine home-screen requests into one connection, and each reply fills the _ResponseDto
 * slot that matches its type argument. On success it stores the mission list and the force and
 * choice story data in the data manager before handing over to the base.
 */
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// マイページ: gift and friend counts, missions, banners, events, and the force and choice
	/// stories (kept in the data manager before the callback runs).
	/// </summary>
	public class MyPageConnection : AbstractDalnomexApiConnection<GiftCountResponseDto, FriendCountResponseDto, MissionListResponseDto, MissionGetReceivableCountResponseDto, MypageBannerListResponseDto, MissionCheckResponseDto, EventListResponseDto, StoryForceStoriesResponseDto, StoryChoiceStoriesResponseDto>
	{
		public MyPageConnection(ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			// Slots follow the order of the type arguments; for example, _ResponseDto3 must be
			// MissionListResponseDto, the third argument, or the assignment will not compile.
			AddApiMethod(GiftCountRequest.CreateAPI((dto) => { _ResponseDto = dto; }, 0));
			AddApiMethod(FriendCountRequest.CreateAPI((dto) => { _ResponseDto2 = dto; }, 0));
			AddApiMethod(MissionListRequest.CreateAPI((dto) => { _ResponseDto3 = dto; }, 0));
			AddApiMethod(MissionGetReceivableCountRequest.CreateAPI((dto) => { _ResponseDto4 = dto; }, 0));
			AddApiMethod(MypageBannerListRequest.CreateAPI((dto) => { _ResponseDto5 = dto; }, 0));
			AddApiMethod(MissionCheckRequest.CreateAPI((dto) => { _ResponseDto6 = dto; }, 0));
			AddApiMethod(EventListRequest.CreateAPI((dto) => { _ResponseDto7 = dto; }, 0));
			AddApiMethod(StoryForceStoriesRequest.CreateAPI((dto) => { _ResponseDto8 = dto; }, 0));
			AddApiMethod(StoryChoiceStoriesRequest.CreateAPI((dto) => { _ResponseDto9 = dto; }, 0));
			Execute(false, false);
		}

		protected override bool OnConnectionSuccess(MonoBehaviour executer)
		{
			// Uses slots 3, 8 and 9; the other six responses are only held on the connection.
			DalnomexDataManager.Instance.UpdateMissionList(_ResponseDto3);
			DalnomexDataManager.Instance.UpdateForceStoryInfo(_ResponseDto8);
			DalnomexDataManager.Instance.UpdateChoiceStoryInfo(_ResponseDto9);
			return base.OnConnectionSuccess(executer);
		}
	}
}
