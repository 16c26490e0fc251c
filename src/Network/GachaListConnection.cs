/*
 * Requests the gacha list, keeps the reply in _ResponseDto and starts from its constructor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// The gachas open now.
	/// </summary>
	public class GachaListConnection : AbstractDalnomexApiConnection<GachaListResponseDto>
	{
		public GachaListConnection(ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(GachaListRequest.CreateAPI((dto) =>
			{
				_ResponseDto = dto;
			}, 0));
			Execute(false, false);
		}
	}
}
