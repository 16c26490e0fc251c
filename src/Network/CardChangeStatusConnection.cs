/*
 * Sends a lock or unlock change for one user card, flags cards and deck, and executes from a
 * constructor that passes no success callback to the base. Any server error opens a
 * retry-or-cancel window with the generic connect-error texts in place of the base error handling.
 */
using UnityEngine;
using System.Collections;
using Dalnomex.Api;

namespace Network
{
	public class CardChangeStatusConnection : AbstractDalnomexApiConnection<CardChangeStatusResponseDto>
	{
		private UserCardResponseDto userCards;

		public CardChangeStatusConnection (string userCardId, bool locked)
		{
			AddApiMethod (CardChangeStatusRequest.CreateAPI (userCardId, locked, (CardChangeStatusResponseDto dto) => {
				_ResponseDto = dto;
			}, 1));

			SetUpdateableApi(UpdateableApi.UserCards | UpdateableApi.UserDeck, 0);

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

		protected override IEnumerator OnDalnomexError (DalnomexConnectionError error)
		{
			// These are localization keys resolved through Localize.Get, not display text.
			var title = "error_connect.title";
			var message = "error_connect.message";
			CreateRetryOrCancelWindow (Localize.Get (title), Localize.Get (message));
			yield break;
		}
	}

}
