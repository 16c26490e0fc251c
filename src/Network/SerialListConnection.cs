/*
 * Fetches the serial code list in a one-request batch and stores the response in _ResponseDto. It
 * sets no updateable user data and starts with Execute(false, false).
 */
using Dalnomex.Api;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Network
{
	/// <summary>
	/// シリアル 一覧取得.
	/// </summary>
	public class SerialListConnection : AbstractDalnomexApiConnection<SerialListResponseDto>
	{
		public SerialListConnection(ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(SerialListRequest.CreateAPI((dto) =>
			{
				_ResponseDto = dto;
			}));

			Execute(false, false);
		}

		public override IEnumerator Connection(MonoBehaviour executer)
		{
			// Waits for the base batch to finish. A cancelled run returns at once.
			yield return executer.StartCoroutine(base.Connection(executer));

			if (state == State.CANCEL)
			{
				yield break;
			}

			//APIが成功
			if (state == State.NONE)
			{
			}
			else
			{
			}
		}
	}
}
