using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// The player's items of one category (null: all) and key items.
	/// </summary>
	public class ItemListConnection : AbstractDalnomexApiConnection<ItemListResponseDto, UserKeyItemResponseDto>
	{
		public ItemListConnection(string category, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(ItemListRequest.CreateAPI(category, (dto) =>
			{
				_ResponseDto = dto;
			}, 0));
			AddApiMethod(UserKeyItemRequest.CreateAPI((dto) =>
			{
				_ResponseDto2 = dto;
			}, 0));
			Execute(false, false);
		}
	}
}
