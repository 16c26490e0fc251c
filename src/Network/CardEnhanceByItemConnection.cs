/*
 * Enhances a base card by consuming a list of items, then runs a mission check in the same
 * connection. The enhance response fills _ResponseDto and the mission check fills _ResponseDto2.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Network
{
	public class CardEnhanceByItemConnection : AbstractDalnomexApiConnection<Dalnomex.Api.CardEnhanceByItemResponseDto, Dalnomex.Api.MissionCheckResponseDto> {

		public CardEnhanceByItemConnection (string @base, List<string> items, AbstractDalnomexApiConnection<Dalnomex.Api.CardEnhanceByItemResponseDto, Dalnomex.Api.MissionCheckResponseDto>.ConnectionSuccess OnSuccess) : base (OnSuccess)
		{
			// @base is the verbatim identifier form, letting the keyword base be used as a
			// parameter name.
			AddApiMethod(Dalnomex.Api.CardEnhanceByItemRequest.CreateAPI(@base, items, (Dalnomex.Api.CardEnhanceByItemResponseDto dto) => {
				_ResponseDto = dto;
			}, 0));

			AddApiMethod(Dalnomex.Api.MissionCheckRequest.CreateAPI((Dalnomex.Api.MissionCheckResponseDto dto) => {
				_ResponseDto2 = dto;
			}, 1));

			// Flags cards, deck, item list and album; compared with the card-based enhance,
			// ItemList takes the place of UserBase.
			SetUpdateableApi(UpdateableApi.UserCards | UpdateableApi.UserDeck | UpdateableApi.ItemList | UpdateableApi.UserAlbum, 0);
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
