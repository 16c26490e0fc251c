/*
 * Looks up a redeem code in a one-request batch. isLoading is exposed while the request runs, and
 * the response message is logged on success.
 */
using Dalnomex.Api;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Network
{
	/// <summary>
	/// シリアル 番号の検索.
	/// </summary>
	public class SerialNumberConnection : AbstractDalnomexApiConnection<SerialNumberResponseDto>
	{
		public SerialNumberConnection(string redeem_code_data, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(SerialNumberRequest.CreateAPI(redeem_code_data, (dto) =>
			{
				_ResponseDto = dto;
			}, UPDATABLE_API_ID));
			Execute(true, false);
		}

		/// <summary>
		/// True only between the start and the end of the base coroutine in Connection.
		/// </summary>
		public bool isLoading { get; private set; }

		public override IEnumerator Connection(MonoBehaviour executer)
		{
			isLoading = true;
			yield return executer.StartCoroutine(base.Connection(executer));
			isLoading = false;

			if (state == State.CANCEL)
			{
				yield break;
			}

			//APIが成功
			if (state == State.NONE)
			{
				// Reached only when the batch ends in State.NONE, when _ResponseDto has been
				// filled by the callback.
				Debug.Log(_ResponseDto.message);
			}
			else
			{
			}
		}
	}
}
