/*
 * Packs the key items a user holds as an array of entries. Each entry is a key_item_id with an int
 * quantity.
 */
using System;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
	[Serializable]
	public class UserKeyItemResponseDto
	{
		[MessagePackMember(0)]
		public UserKeyItemKeyItemsResponseData[] key_items;
	}
	[Serializable]
	public class UserKeyItemKeyItemsResponseData
	{
		[MessagePackMember(0)]
		public string key_item_id;

		[MessagePackMember(1)]
		public int quantity;
	}
}
