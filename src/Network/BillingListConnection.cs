/*
 * Runs an IAP info request and a billing list request in one connection, storing the first
 * response in _ResponseDto and the second in _ResponseDto2. Execution starts in the constructor,
 * and Connection only waits for the base coroutine.
 */
using UnityEngine;
using System.Collections;
using Dalnomex.Api;

namespace Network
{
	public class BillingListConnection : AbstractDalnomexApiConnection<IAPInfoDataResponseDto, BillingListResponseDto>
	{
		public BillingListConnection (AbstractDalnomexApiConnection<IAPInfoDataResponseDto,BillingListResponseDto>.ConnectionSuccess OnSuccess) : base (OnSuccess)
		{
			AddApiMethod (IAPInfoRequset.CreateAPI((IAPInfoDataResponseDto dto) => {
				_ResponseDto = dto;
			}, 1));

			AddApiMethod (BillingListRequest.CreateAPI((BillingListResponseDto dto) => {
				_ResponseDto2 = dto;
			}, 2));

			Execute (false, false);
		}

		public override IEnumerator Connection (MonoBehaviour executer)
		{
			yield return executer.StartCoroutine (base.Connection (executer));

			// キャンセル時
			if(state == State.CANCEL)
			{
				yield break;
			}
		}

	}
}
