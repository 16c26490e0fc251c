/*
 * Passes limit and offset straight to the history request, keeps the reply in _ResponseDto and
 * starts from its constructor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// One page of the opened gifts.
	/// </summary>
	public class GiftHistoryConnection : AbstractDalnomexApiConnection<GiftHistoryResponseDto>
	{
		public GiftHistoryConnection(int limit, int offset, ConnectionSuccess success) : base(success)
		{
			AddApiMethod(GiftHistoryRequest.CreateAPI(limit, offset, (dto) =>
			{
				_ResponseDto = dto;
			}, 0));
			Execute(false, false);
		}
	}
}
