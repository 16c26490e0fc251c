/*
 * Buys card capacity with a price and an amount in a one-request batch. The request is tagged with
 * UPDATABLE_API_ID, and only quartz user data is marked as refreshable.
 */
using Dalnomex.Api;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Network
{
	/// <summary>
	/// カード拡張購入.
	/// </summary>
	public class ShopExpandCardConnection : AbstractDalnomexApiConnection<ShopExpandCardResponseDto>
	{
		public ShopExpandCardConnection(int price, int amount, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(ShopExpandCardRequest.CreateAPI(price, amount, (dto) =>
			{
				_ResponseDto = dto;
			}, UPDATABLE_API_ID));

			SetUpdateableApi(UpdateableApi.UserQuartz);

			Execute(true, false);
		}

		public override IEnumerator Connection(MonoBehaviour executer)
		{
			// Runs the base batch to completion. State.CANCEL ends the coroutine early.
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
