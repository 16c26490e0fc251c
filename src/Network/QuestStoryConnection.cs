/*
 * Starts a quest story for a stage. After the tutorial is cleared, it also checks missions in the
 * same batch. It allows base, quartz and stage user data to be refreshed. On success it rechecks
 * area clears once the base success handling has passed.
 */
using TalsaRa.Proteus;
using Dalnomex.Api;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Network
{
	/// <summary>
	/// クエストストーリー.
	/// </summary>
	public class QuestStoryConnection : AbstractDalnomexApiConnection<QuestStoryResponseDto, MissionCheckResponseDto>
	{
		public QuestStoryConnection(string stageId, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(QuestStoryRequest.CreateAPI(stageId, (dto) =>
			{
				_ResponseDto = dto;
			}));

			// The mission check is queued only after the tutorial is cleared. Before that,
			// _ResponseDto2 is never set by this class.
			if (DalnomexDataManager.GetUser().IsClearTutorial())
			{
				AddApiMethod(MissionCheckRequest.CreateAPI((dto) =>
				{
					_ResponseDto2 = dto;
				}, UPDATABLE_API_ID2));
			}

			SetUpdateableApi(UpdateableApi.UserBase | UpdateableApi.UserQuartz |
												UpdateableApi.UserStage);

			Execute(true, false);
		}

		public override IEnumerator Connection(MonoBehaviour executer)
		{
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
			// If base success handling fails, the area update is skipped and false is passed on.
			if (!base.OnConnectionSuccess(executer))
			{
				return false;
			}

			//エリアクリア確認
			DalnomexDataManager.GetUser().UpdateUserArea();
			return true;
		}
	}
}
