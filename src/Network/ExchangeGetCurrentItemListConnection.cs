/*
 * Requests the item list of the current exchanges and keeps the reply in _ResponseDto.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// The items of the exchanges open now.
	/// </summary>
	public class ExchangeGetCurrentItemListConnection : AbstractDalnomexApiConnection<ExchangeGetCurrentItemListResponseDto>
	{
		public ExchangeGetCurrentItemListConnection(ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(ExchangeGetCurrentItemListRequest.CreateAPI((dto) =>
			{
				_ResponseDto = dto;
			}, 0));
			// Called from the constructor, so constructing the object starts the request.
			Execute(false, false);
		}
	}
}
