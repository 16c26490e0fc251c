/*
 * Sells a list of user cards for a given price and flags base and cards data. Any server error
 * opens a retry-or-cancel window with the generic connect-error texts, and the final yield break
 * ends the coroutine whether or not the state is CANCEL.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dalnomex.Api;

namespace Network
{
	public class CardSellConnection : AbstractDalnomexApiConnection<CardSellResponseDto>
	{
		/// <summary>
		/// isPoint is optional and comes after OnSuccess, so calls that leave it out send false.
		/// </summary>
		public CardSellConnection (List<string> userCardIds, int price, AbstractDalnomexApiConnection<CardSellResponseDto>.ConnectionSuccess OnSuccess, bool isPoint = false) : base (OnSuccess) {
			AddApiMethod (CardSellRequest.CreateAPI (userCardIds, price, isPoint, (CardSellResponseDto dto) => {
				_ResponseDto = dto;
			}, 1));

			SetUpdateableApi(UpdateableApi.UserBase | UpdateableApi.UserCards, 0);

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

			yield break;
		}

		protected override IEnumerator OnDalnomexError (DalnomexConnectionError error)
		{
			var title = "error_connect.title";
			var message = "error_connect.message";
			CreateRetryOrCancelWindow (Localize.Get (title), Localize.Get (message));
			yield break;

		}
	}
}
