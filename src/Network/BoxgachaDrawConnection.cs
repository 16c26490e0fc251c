/*
 * Draws from a box gacha and then fetches the box state for the group in the same connection. The
 * draw response goes to _ResponseDto and the state to _ResponseDto2.
 */
using UnityEngine;
using System.Collections;

namespace Network{
	// ガチャ実行
	public class BoxgachaDrawConnection : AbstractDalnomexApiConnection<Dalnomex.Api.BoxgachaDrawResponseDto, Dalnomex.Api.BoxgachaGetResponseDto> {

		public BoxgachaDrawConnection(string gachaId, int drawCount, string gachaGroupId ,AbstractDalnomexApiConnection<Dalnomex.Api.BoxgachaDrawResponseDto, Dalnomex.Api.BoxgachaGetResponseDto>.ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(Dalnomex.Api.BoxgachaDrawRequest.CreateAPI(gachaId, drawCount, (Dalnomex.Api.BoxgachaDrawResponseDto dto) => {
				_ResponseDto = dto;
			}, 1));

			AddApiMethod (Dalnomex.Api.BoxgachaGetRequest.CreateAPI (gachaGroupId, (Dalnomex.Api.BoxgachaGetResponseDto dto) => {
				_ResponseDto2 = dto;
			}, 2));

			// Nine UpdateableApi flags are combined with bitwise OR: base, quartz, characters,
			// dress, ability, cards, item list, key item and album. This is the widest set among
			// these connections.
			SetUpdateableApi (UpdateableApi.UserBase | UpdateableApi.UserQuartz | UpdateableApi.UserCharacters | UpdateableApi.UserDress | UpdateableApi.UserAbility | UpdateableApi.UserCards | UpdateableApi.ItemList | UpdateableApi.UserKeyItem | UpdateableApi.UserAlbum ,0);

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
