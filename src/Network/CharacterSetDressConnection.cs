/*
 * Sets the dresses for one character and then runs a mission check in the same connection. The
 * dress response fills _ResponseDto and the mission check fills _ResponseDto2.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Network
{
	public class CharacterSetDressConnection : AbstractDalnomexApiConnection<Dalnomex.Api.CharacterSetDressResponseDto, Dalnomex.Api.MissionCheckResponseDto>
	{
		public CharacterSetDressConnection (string character_id , List<Dalnomex.Api.CharacterSetDressDressesDto> dresses, AbstractDalnomexApiConnection<Dalnomex.Api.CharacterSetDressResponseDto,Dalnomex.Api.MissionCheckResponseDto>.ConnectionSuccess Onsuccess) : base(Onsuccess)
		{
			AddApiMethod (Dalnomex.Api.CharacterSetDressRequest.CreateAPI (character_id,dresses,(Dalnomex.Api.CharacterSetDressResponseDto dto)=>{
				_ResponseDto = dto;
			},1));

			AddApiMethod (Dalnomex.Api.MissionCheckRequest.CreateAPI ((Dalnomex.Api.MissionCheckResponseDto dto) => {
				_ResponseDto2 = dto;
			}, 2));

			// Only the characters flag is set. Dress data is not flagged here, even though the
			// draw connection flags UserDress.
			SetUpdateableApi(UpdateableApi.UserCharacters, 0);
			Execute (true ,false);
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
