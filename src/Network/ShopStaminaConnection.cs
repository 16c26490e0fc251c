/*
 * Requests a stamina grant in the shop for the given price as a one-request batch. It allows base
 * and quartz user data to be refreshed, then starts with Execute(true, false).
 */
using Dalnomex.Api;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Network
{
	/// <summary>
	/// ショップ スタミナ付与.
	/// </summary>
	public class ShopStaminaConnection : AbstractDalnomexApiConnection<ShopStaminaResponseDto>
	{
		public ShopStaminaConnection(int price, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(ShopStaminaRequest.CreateAPI(price, (dto) =>
			{
				_ResponseDto = dto;
			}));

			SetUpdateableApi(UpdateableApi.UserBase | UpdateableApi.UserQuartz);

			Execute(true, false);
		}

		public override IEnumerator Connection(MonoBehaviour executer)
		{
			// Waits for the base batch. A cancelled run ends here with no further work.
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
