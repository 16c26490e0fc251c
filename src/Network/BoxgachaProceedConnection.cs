/*
 * Gets the proceed data for one box gacha and then the box state for its group in one connection.
 * The first response goes to _ResponseDto and the second to _ResponseDto2.
 */
using UnityEngine;
using System.Collections;

namespace Network{
	// ガチャ演出取得
	public class BoxgachaProceedConnection : AbstractDalnomexApiConnection<Dalnomex.Api.BoxgachaProceedResponseDto, Dalnomex.Api.BoxgachaGetResponseDto> {

		public BoxgachaProceedConnection(string boxGachaId, string boxGroupGachaId, AbstractDalnomexApiConnection<Dalnomex.Api.BoxgachaProceedResponseDto, Dalnomex.Api.BoxgachaGetResponseDto>.ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(Dalnomex.Api.BoxgachaProceedRequest.CreateAPI(boxGachaId, (Dalnomex.Api.BoxgachaProceedResponseDto dto) => {
				_ResponseDto = dto;
			}, 1));

			AddApiMethod(Dalnomex.Api.BoxgachaGetRequest.CreateAPI(boxGroupGachaId, (Dalnomex.Api.BoxgachaGetResponseDto dto) => {
				_ResponseDto2 = dto;
			}, 2));

			// Only the item list flag is set, narrower than the nine flags used by the draw
			// connection.
			SetUpdateableApi (UpdateableApi.ItemList, 0);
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
