/*
 * Fetches one user card by user id and user card id and stores it in _ResponseDto. No update flags
 * are set, though Execute gets true as its first argument.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Network
{
	public class CardGetConnection : AbstractDalnomexApiConnection<Dalnomex.Api.CardGetResponseDto>
	{

		public CardGetConnection (string userId, string userCardId, AbstractDalnomexApiConnection<Dalnomex.Api.CardGetResponseDto>.ConnectionSuccess OnSuccess) : base (OnSuccess) {

			AddApiMethod(Dalnomex.Api.CardGetRequest.CreateAPI(userId, userCardId, (Dalnomex.Api.CardGetResponseDto dto) => {
				_ResponseDto = dto;
			}, 1));

			Execute (true, false);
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
