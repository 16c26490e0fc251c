/*
 * Starts an EC story and, when asked, also requests EC progress. Quartz and item user data are
 * marked as refreshable only in that case. After a successful run, any progress that was received
 * is pushed into DalnomexDataManager.
 */
using Dalnomex.Api;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Network
{
	/// <summary>
	/// EC(ストーリ)閲覧.
	/// </summary>
	public class StoryStartEndContentConnection : AbstractDalnomexApiConnection<StoryStartEcStoryResponseDto>
	{
		/// <summary>
		/// Stays null unless updateProgress queued the progress request and its callback ran.
		/// </summary>
		private EcProgressResponseDto _ecProgress;

		public StoryStartEndContentConnection(string ecStoryId, bool updateProgress, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(StoryStartEcStoryRequest.CreateAPI(ecStoryId, (dto) =>
			{
				_ResponseDto = dto;
			}));

			if (updateProgress)
			{
				// The progress request is sent with null as its first argument.
				AddApiMethod(EcProgressRequest.CreateAPI(null, (dto) =>
				{
					_ecProgress = dto;
				}, UPDATABLE_API_ID));

				SetUpdateableApi(UpdateableApi.UserQuartz | UpdateableApi.ItemList);
			}

			Execute(true, false);
		}

		public override IEnumerator Connection(MonoBehaviour executer)
		{
			// Runs the base batch. A cancel returns before any progress update.
			yield return executer.StartCoroutine(base.Connection(executer));

			if (state == State.CANCEL)
			{
				yield break;
			}

			//APIが成功
			if (state == State.NONE)
			{
				//更新
				if (_ecProgress != null)
				{
					// Runs only in State.NONE with progress present. With updateProgress false,
					// this step is skipped.
					DalnomexDataManager.Instance.UpdateEndContentProgress(_ecProgress);
				}
			}
		}
	}
}
