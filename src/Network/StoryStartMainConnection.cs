/*
 * Starts the main story for a stage. After the tutorial is cleared, it adds a mission check to the
 * same batch. No updateable user data is set, and the base class runs the batch.
 */
using Dalnomex.Api;
using UnityEngine;
using TalsaRa.Proteus;

namespace Network
{
	/// <summary>
	/// メインストーリ閲覧.
	/// </summary>
	public class StoryStartMainConnection : AbstractDalnomexApiConnection<StoryStartMainResponseDto, MissionCheckResponseDto>
	{
		public StoryStartMainConnection(string stageId, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(StoryStartMainRequest.CreateAPI(stageId, (dto) =>
			{
				_ResponseDto = dto;
			}));

			// Before the tutorial is cleared, only the story request is sent and _ResponseDto2
			// stays unset.
			if (DalnomexDataManager.GetUser().IsClearTutorial())
			{
				AddApiMethod(MissionCheckRequest.CreateAPI((dto) =>
				{
					_ResponseDto2 = dto;
				}, UPDATABLE_API_ID2));
			}

			Execute(true, false);
		}
	}
}
