/*
 * Loads tower data and, when an event id is given, that event's data in one batch. isLoading stays
 * true while the base coroutine runs.
 */
using TalsaRa.Proteus;
using Dalnomex.Api;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Network
{
	/// <summary>
	/// クエストトップ.
	/// </summary>
	public class QuestTopConnection : AbstractDalnomexApiConnection<TowerGetByTowerIdResponseDto, EventGetResponseDto>
	{
		public bool isLoading { get; private set; }

		public QuestTopConnection(string eventId, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			// The tower request is always sent with an empty tower id.
			var towerId = string.Empty;

			AddApiMethod(TowerGetByTowerIdRequest.CreateAPI(towerId, (dto) =>
			{
				_ResponseDto = dto;
			}));

			// A null or empty event id queues no event request, so _ResponseDto2 stays unset.
			if (!string.IsNullOrEmpty(eventId))
			{
				AddApiMethod(EventGetRequest.CreateAPI(eventId, (dto) =>
				{
					_ResponseDto2 = dto;
				}));
			}
			Execute(false, false);
		}

		public override IEnumerator Connection(MonoBehaviour executer)
		{
			// Set before the base coroutine starts and cleared only after it returns, so callers
			// can poll it during the request.
			isLoading = true;
			yield return executer.StartCoroutine(base.Connection(executer));
			isLoading = false;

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
