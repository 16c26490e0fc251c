/*
 * Fetches an event by eventId and a box gacha by gachaId in one connection. The event response
 * goes to _ResponseDto and the gacha response to _ResponseDto2.
 */
using UnityEngine;
using System.Collections;

namespace Network{
	// ガチャ情報取得
	public class BoxgachaGetConnection : AbstractDalnomexApiConnection<Dalnomex.Api.EventGetResponseDto, Dalnomex.Api.BoxgachaGetResponseDto> {
		public BoxgachaGetConnection(string eventId, string gachaId, AbstractDalnomexApiConnection<Dalnomex.Api.EventGetResponseDto, Dalnomex.Api.BoxgachaGetResponseDto>.ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(Dalnomex.Api.EventGetRequest.CreateAPI(eventId, (Dalnomex.Api.EventGetResponseDto dto) => {
				_ResponseDto = dto;
			}, 1));

			AddApiMethod(Dalnomex.Api.BoxgachaGetRequest.CreateAPI(gachaId, (Dalnomex.Api.BoxgachaGetResponseDto dto) => {
				_ResponseDto2 = dto;
			}, 2));

			// Only the item list and key item flags are set, a narrower set than the nine used by
			// the draw connection.
			SetUpdateableApi (UpdateableApi.ItemList | UpdateableApi.UserKeyItem, 0);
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
