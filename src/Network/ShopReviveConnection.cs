/*
 * Sends a revive purchase for a price and token. The caller's cache key handler is installed
 * first, and only quartz user data is marked as refreshable. Connection just waits on the base
 * batch and returns early on cancel.
 */
using TalsaRa.Proteus;
using Dalnomex.Api;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Network
{
	/// <summary>
	/// ショップ 復活処理.
	/// </summary>
	public class ShopReviveConnection : AbstractDalnomexApiConnection<ShopReviveResponseDto>
	{
		public ShopReviveConnection(int price, string token, ConnectionSuccess OnSuccess, CreateCacheKeyHendler CreateCacheKey) : base(OnSuccess)
		{
			// Installed before the request is added, so the handler is already in place when the
			// request is registered.
			SetCachekeyHandler(CreateCacheKey);

			AddApiMethod(ShopReviveRequest.CreateAPI(price, token, (dto) =>
			{
				_ResponseDto = dto;
			}, UPDATABLE_API_ID));

			SetUpdateableApi(UpdateableApi.UserQuartz);

			Execute(true, false);
		}

		public override IEnumerator Connection(MonoBehaviour executer)
		{
			// Waits for the base coroutine. Nothing runs after a cancel.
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
