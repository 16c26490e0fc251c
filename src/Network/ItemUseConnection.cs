using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// Uses an item; the user data and items are refreshed.
	/// </summary>
	public class ItemUseConnection : AbstractDalnomexApiConnection<ItemUseResponseDto>
	{
		public ItemUseConnection(string itemId, int quantity, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(ItemUseRequest.CreateAPI(itemId, quantity, (dto) =>
			{
				_ResponseDto = dto;
			}, 1));
			SetUpdateableApi(UpdateableApi.UserBase | UpdateableApi.ItemList, 0);
			Execute(true, false);
		}
	}
}
