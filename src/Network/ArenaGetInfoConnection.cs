/*
 * Requests arena info with one API call started from the constructor; Connection waits for the
 * whole base run before it returns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	public class ArenaGetInfoConnection : AbstractDalnomexApiConnection<ArenaGetInfoResponseDto>
	{
		public ArenaGetInfoConnection (ConnectionSuccess OnSuccess) : base (OnSuccess)
		{
			AddApiMethod (ArenaGetInfoRequest.CreateAPI (dto => _ResponseDto = dto));
			Execute (false);
		}

		public override IEnumerator Connection (MonoBehaviour executer)
		{
			yield return executer.StartCoroutine (base.Connection (executer));
			
			if (state == State.CANCEL) {
				yield break;
			}
		}
	}
}
