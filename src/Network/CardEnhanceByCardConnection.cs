/*
 * Enhances a base card by consuming a list of material cards, then runs a mission check in the
 * same connection. The enhance response fills _ResponseDto and the mission check fills
 * _ResponseDto2.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Network
{
	public class CardEnhanceByCardConnection : AbstractDalnomexApiConnection<Dalnomex.Api.CardEnhanceByCardResponseDto, Dalnomex.Api.MissionCheckResponseDto> {

		public CardEnhanceByCardConnection (string @base, List<string> materials, AbstractDalnomexApiConnection<Dalnomex.Api.CardEnhanceByCardResponseDto, Dalnomex.Api.MissionCheckResponseDto>.ConnectionSuccess OnSuccess) : base (OnSuccess)
		{
			// @base is the verbatim identifier form, letting the keyword base be used as a
			// parameter name.
			AddApiMethod(Dalnomex.Api.CardEnhanceByCardRequest.CreateAPI(@base, materials, (Dalnomex.Api.CardEnhanceByCardResponseDto dto) => {
				_ResponseDto = dto;
			}, 0));

			AddApiMethod(Dalnomex.Api.MissionCheckRequest.CreateAPI((Dalnomex.Api.MissionCheckResponseDto dto) => {
				_ResponseDto2 = dto;
			}, 1));

			// Flags base, cards, deck and album; compared with the item-based enhance, UserBase
			// takes the place of ItemList.
			SetUpdateableApi(UpdateableApi.UserBase | UpdateableApi.UserCards | UpdateableApi.UserDeck | UpdateableApi.UserAlbum, 0);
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
