/*
 * Ends an arena battle and, in the same connection, fetches mission-check, user-training,
 * training-list, event-list and mission-list data. The constructor queues six requests, marks
 * which cached user data the result may update, and starts execution at once. After success, the
 * mission and event lists go to the data manager and the training data is applied; any training
 * update that returns false fails validation. For error codes that mean the arena session can no
 * longer go on, saved battle-resume data is cleared before the usual dialog opens.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using System.Linq;
using Dalnomex.Api;
using TalsaRa.Proteus;

namespace Network
{
	public class ArenaEndConnection : AbstractDalnomexApiConnection<ArenaEndResponseDto>
	{
		UserTrainingResponseDto _userTrainingDto;
		TrainingListResponseDto _trainingListDto;
		MissionListResponseDto _missionListDto;
		EventListResponseDto _eventListDto;
		
		public ArenaEndResponseDto responseDto { get; private set; }
		public PreArenaEndDto preDto { get; private set; }
		public MissionCheckResponseDto missionCheck { get; private set; }
		/// <summary>
		/// Error codes meaning the battle cannot be resumed. They are matched by exact string in
		/// OnDalnomexError.
		/// </summary>
		readonly ReadOnlyCollection<string> _INVALID_ARENA_CODE = new List<string>(){
			"arena.invalid",
			"arena.supporter.invalid",
			"arena.stamina.invalid",
			"arena.enemy.invalid",
			"arena.token.invalid", // トークンが不正
			"arena.not_found"
		}.AsReadOnly();

		public ArenaEndConnection(string status, string token, string rivalId, ConnectionSuccess OnSuccess, CreateCacheKeyHendler CreateCacheKey ) : base(OnSuccess)
		{
			SetCachekeyHandler (CreateCacheKey);
			preDto = new PreArenaEndDto ();

			// The arena response is stored both in the public responseDto and in the base
			// _ResponseDto.
			AddApiMethod(ArenaEndRequest.CreateAPI(status, token, rivalId, dto =>
			{
				responseDto = dto;
				_ResponseDto = dto;
			}));
			AddApiMethod(MissionCheckRequest.CreateAPI(dto => missionCheck = dto, 1));
			AddApiMethod(UserTrainingRequest.CreateAPI(dto => _userTrainingDto = dto, 1));
			AddApiMethod(TrainingListRequest.CreateAPI(dto => _trainingListDto = dto, 1));
			AddApiMethod(EventListRequest.CreateAPI(dto => _eventListDto = dto, 1));
			AddApiMethod(MissionListRequest.CreateAPI(dto => _missionListDto = dto, 2));
			SetUpdateableApi(UpdateableApi.UserBase
							| UpdateableApi.UserQuartz
							| UpdateableApi.UserCharacters
							| UpdateableApi.UserDress
							| UpdateableApi.UserCards
							| UpdateableApi.UserDeck
							| UpdateableApi.ItemList
							| UpdateableApi.FavoriteList
							| UpdateableApi.UserVoice);
			Execute(true);
		}

		public override IEnumerator Connection(UnityEngine.MonoBehaviour executer)
		{
			// Runs the base connection as a child coroutine and waits for it to finish.
			yield return executer.StartCoroutine(base.Connection(executer));
			
			if (state == State.CANCEL)
			{
				yield break;
			}
		}

		protected override bool OnConnectionSuccess(MonoBehaviour executer)
		{
			var ret = true;

			if (false == base.OnConnectionSuccess(executer))
			{
				return false;
			}

			DalnomexDataManager.Instance.UpdateMissionList(_missionListDto);
			DalnomexDataManager.Instance.UpdateEventList(_eventListDto);
			
			// The && chain stops at the first training update that returns false and skips the
			// later updates.
			ret = ret && DalnomexDataManager.GetTrainingInfo().Update(_trainingListDto.trainings);
			ret = ret && DalnomexDataManager.GetTrainingInfo().Update(_trainingListDto.cheers);
			ret = ret && DalnomexDataManager.GetTrainingInfo().Update(_trainingListDto.frames);
			ret = ret && DalnomexDataManager.GetTrainingInfo().Update(_userTrainingDto.training);

			return ret;
		}

		protected override IEnumerator OnDalnomexError(DalnomexConnectionError error)
		{
			// For these codes the quest start is also cleared, so no rematch is offered, before
			// the base dialog opens.
			if (_INVALID_ARENA_CODE.Contains(error.Code))
			{
				DalnomexDataManager.ClearBattleResumeData();
				// 再戦できないのでクエストスターは表示しない
				DalnomexDataManager.Instance.UpdateQuestStart(null);
			}
			yield return base.OnDalnomexError(error);
		}
	}
}
