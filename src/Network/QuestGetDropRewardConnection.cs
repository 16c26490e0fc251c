/*
 * Fetches the drop rewards for a list of stage ids in a one-request batch and stores the result in
 * _ResponseDto. It sets no updateable user data and starts at once with Execute(false, false).
 */
using Dalnomex.Api;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Network
{
	/// <summary>
	/// クエスト ドロップ報酬取得.
	/// </summary>
	public class QuestGetDropRewardConnection : AbstractDalnomexApiConnection<QuestGetDropRewardsListResponseDto>
	{
		public QuestGetDropRewardConnection(List<string> stageIds, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(QuestGetDropRewardsListRequest.CreateAPI(stageIds, (dto) =>
			{
				_ResponseDto = dto;
			}));

			Execute(false, false);
		}

		public override IEnumerator Connection(MonoBehaviour executer)
		{
			// Waits for the base batch coroutine to finish. A cancelled run ends here.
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
	}
}
