/*
 * Limit-breaks the card given as @base, then runs a mission check in the same connection. The
 * limit-break response fills _ResponseDto and the mission check fills _ResponseDto2.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Network
{
	public class CardLimitBreakConnection : AbstractDalnomexApiConnection<Dalnomex.Api.CardLimitbreakResponseDto, Dalnomex.Api.MissionCheckResponseDto> {

		public CardLimitBreakConnection (string @base, AbstractDalnomexApiConnection<Dalnomex.Api.CardLimitbreakResponseDto, Dalnomex.Api.MissionCheckResponseDto>.ConnectionSuccess OnSuccess) : base (OnSuccess)
		{
			AddApiMethod(Dalnomex.Api.CardLimitbreakRequest.CreateAPI(@base, (Dalnomex.Api.CardLimitbreakResponseDto dto) => {
				_ResponseDto = dto;
			}, 1));

			AddApiMethod(Dalnomex.Api.MissionCheckRequest.CreateAPI((Dalnomex.Api.MissionCheckResponseDto dto) => {
				_ResponseDto2 = dto;
			}, 2));

			// Flags base, cards, deck and item list; unlike the two enhance connections, album is
			// not included.
			SetUpdateableApi(UpdateableApi.UserBase | UpdateableApi.UserCards | UpdateableApi.UserDeck | UpdateableApi.ItemList, 0);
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
