/*
 * Fetches the appearance list for the given gacha group id in one request and stores it in
 * _ResponseDto. Execution starts in the constructor, and Connection only waits for the base
 * coroutine.
 */
using UnityEngine;
using System.Collections;

namespace Network{
	public class BoxgachaAppearanceConnection : AbstractDalnomexApiConnection<Dalnomex.Api.BoxgachaGetAppearanceListResponseDto> {

		public BoxgachaAppearanceConnection(string gachaGroupId, AbstractDalnomexApiConnection<Dalnomex.Api.BoxgachaGetAppearanceListResponseDto>.ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(Dalnomex.Api.BoxgachaGetAppearanceListRequest.CreateAPI(gachaGroupId, (Dalnomex.Api.BoxgachaGetAppearanceListResponseDto dto) => {
				_ResponseDto = dto;
			}, 1));

			Execute (false, false);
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
