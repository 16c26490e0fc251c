/*
 * Sends a finished quest's battle results and, in the same batch, queues a mission check plus
 * reloads of user training, training list, event list and mission list. The constructor registers
 * each request with a callback that stores its response in a field, sets which user data the batch
 * may refresh, and starts it with Execute. On success, OnConnectionSuccess pushes the stored
 * mission, event and training responses into DalnomexDataManager. On an error whose code is in
 * _INVALID_QUEST_CODE, OnDalnomexError first drops the saved battle state and then hands the error
 * to the base handler.
 */
using TalsaRa.Proteus;
using Dalnomex.Api;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

namespace Network
{
	/// <summary>
	/// クエスト終了.
	/// </summary>
	public class QuestEndConnection : AbstractDalnomexApiConnection<QuestEndResponseDto, MissionCheckResponseDto>
	{
		/// <summary>
		/// Set by the UserTrainingRequest callback. OnConnectionSuccess reads its training member,
		/// so the callback must have run by then.
		/// </summary>
		private UserTrainingResponseDto _userTrainingDto;
		/// <summary>
		/// Set by the TrainingListRequest callback. Its trainings, cheers and frames lists are each
		/// passed to the training info update on success.
		/// </summary>
		private TrainingListResponseDto _trainingListDto;
		private MissionListResponseDto _missionListDto;
		private EventListResponseDto _eventListDto;

		//API仕様書 ResultCode
		private readonly ReadOnlyCollection<string> _INVALID_QUEST_CODE = new List<string>
		{
			"tutorial.invalid",
			"tutorial.character.invalid",
			"quest.invalid",
			"quest.supporter.invalid",
			"quest.stamina.invalid",
			"quest.enemy.invalid",
			"quest.token.invalid",
			"quest.not_found"
		}.AsReadOnly();

		/// <summary>
		/// クエスト終了プレ版Dtoを取得する.
		/// </summary>
		/// <value>プレバージョンのクエスト終了Dto.</value>
		public PreQuestEndDto preDto { get; private set; }

		/// <summary>
		/// Holds the same object as _ResponseDto, so callers can read the quest end result once the
		/// batch is done.
		/// </summary>
		public QuestEndResponseDto questEnd { get; private set; }

		public MissionCheckResponseDto missionCheck { get; private set; }

		public QuestEndConnection(string stageId, string token, List<QuestEndWavesDto> waves, int maxDamage
			, int averageDamage, int battleTurn, int maxBossDamage, int totalBossDamage, int playerCommandCount, List<int> characterHps
			, int attackScore, ConnectionSuccess OnSuccess, CreateCacheKeyHendler CreateCacheKey) : base(OnSuccess)
		{
			SetCachekeyHandler(CreateCacheKey);
			// Built from the stage id alone, before any request is queued.
			preDto = new PreQuestEndDto(stageId);
			AddApiMethod(QuestEndRequest.CreateAPI(stageId, token, waves, maxDamage, averageDamage
				, battleTurn, maxBossDamage, totalBossDamage, playerCommandCount, characterHps, attackScore, (dto) =>
				{
					_ResponseDto = dto;
					questEnd = dto;
				}));

			AddApiMethod(MissionCheckRequest.CreateAPI((dto) =>
			{
				_ResponseDto2 = dto;
				missionCheck = dto;
			}, UPDATABLE_API_ID));

			//チュートリアルで使用するためローディング
			AddApiMethod(UserTrainingRequest.CreateAPI((dto) =>
			{
				_userTrainingDto = dto;
			}, UPDATABLE_API_ID));

			//チュートリアルで使用するためローディング
			AddApiMethod(TrainingListRequest.CreateAPI((dto) =>
			{
				_trainingListDto = dto;
			}, UPDATABLE_API_ID));

			//チュートリアルで使用するためローディング
			AddApiMethod(EventListRequest.CreateAPI((dto) =>
			{
				_eventListDto = dto;
			}, UPDATABLE_API_ID));

			AddApiMethod(MissionListRequest.CreateAPI((dto) =>
			{
				_missionListDto = dto;
			}, UPDATABLE_API_ID2));

			SetUpdateableApi(UpdateableApi.UserBase |
				UpdateableApi.UserQuartz |
				UpdateableApi.UserCharacters |
				UpdateableApi.UserDress |
				UpdateableApi.UserAbility |
				UpdateableApi.UserCards |
				UpdateableApi.UserDeck |
				UpdateableApi.ItemList |
				UpdateableApi.UserKeyItem |
				UpdateableApi.UserAlbum |
				UpdateableApi.UserStage |
				UpdateableApi.FavoriteList |
				UpdateableApi.UserVoice);

			// Runs last, after every request and the updateable flags are registered.
			Execute(true, false);
		}

		public override IEnumerator Connection(MonoBehaviour executer)
		{
			// Runs the base batch to completion. A cancelled run stops here.
			yield return executer.StartCoroutine(base.Connection(executer));

			if (state == State.CANCEL)
			{
				yield break;
			}

			//APIが成功
			if (state == State.NONE)
			{
			}
			else
			{
			}
		}

		/// <summary>
		/// 通信成功.
		/// </summary>
		protected override bool OnConnectionSuccess(MonoBehaviour executer)
		{
			var baseResult = true;

			if (!base.OnConnectionSuccess(executer))
			{
				return false;
			}

			//エリアクリア確認
			DalnomexDataManager.GetUser().UpdateUserArea();

			//ミッション状況を挿げ替え
			DalnomexDataManager.Instance.UpdateMissionList(_missionListDto);

			//イベント情報を挿げ替え
			DalnomexDataManager.Instance.UpdateEventList(_eventListDto);

			// == binds tighter than &&, so this reads trainings && cheers && frames && (training
			// == true). Evaluation stops at the first false: if the cheers update returns false,
			// frames and the user training are not updated.
			return DalnomexDataManager.GetTrainingInfo().Update(_trainingListDto.trainings) &&
					DalnomexDataManager.GetTrainingInfo().Update(_trainingListDto.cheers) &&
					DalnomexDataManager.GetTrainingInfo().Update(_trainingListDto.frames) &&
					DalnomexDataManager.GetTrainingInfo().Update(_userTrainingDto.training) == baseResult;
		}

		/// <summary>
		/// Matching is exact against the listed codes. On a match, the resumable battle data and
		/// the quest start info are cleared. The base handler runs afterward whether or not the
		/// code matched.
		/// </summary>
		protected override IEnumerator OnDalnomexError(DalnomexConnectionError error)
		{
			//クエスト情報がない場合を考慮し、戦闘中のデータをクリアする
			if (_INVALID_QUEST_CODE.Contains(error.Code))
			{
				DalnomexDataManager.ClearBattleResumeData();
				DalnomexDataManager.Instance.UpdateQuestStart(null);
			}
			yield return base.OnDalnomexError(error);
		}
	}
}
