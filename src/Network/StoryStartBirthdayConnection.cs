/*
 * Starts the character birthday story in a one-request batch with no updateable user data.
 * Connection only waits on the base coroutine and stops on cancel.
 */
using Dalnomex.Api;
using System.Collections;
using UnityEngine;

namespace Network
{
	/// <summary>
	/// キャラ誕生日ストーリ閲覧.
	/// </summary>
	public class StoryStartBirthdayConnection : AbstractDalnomexApiConnection<StoryStartBirthdayResponseDto>
	{
		public StoryStartBirthdayConnection(ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(StoryStartBirthdayRequest.CreateAPI((dto) =>
			{
				_ResponseDto = dto;
			}));

			Execute(true, false);
		}

		public override IEnumerator Connection(MonoBehaviour executer)
		{
			// Runs the base batch. A cancel ends the coroutine at once.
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
