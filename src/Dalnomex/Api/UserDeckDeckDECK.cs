/*
 * MessagePack data shapes for numbered deck slots. Slots 1 to 5 each have a record that holds an
 * array of card entries and a time record with one ulong update value. Every card entry pairs one
 * main card with an array of sub cards, and each card is named by both a user_card_id and a
 * card_id. The slots share a structure, but each slot uses its own types, so a value from one slot
 * can only be moved to another by copying field by field. The MessagePackMember number sets each
 * member's position in the packed array.
 */
using System;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
	/// <summary>
	/// Slot 6 card entry: one main card plus any number of sub cards, with the same layout as the
	/// other slots' card entries.
	/// </summary>
	[Serializable]
	public class UserDeckDeckDECK6CardsResponseData
	{
		[MessagePackMember(0)]
		public UserDeckDeckDECK6CardsMainResponseData main;

		/// <summary>
		/// Sub cards come as an array rather than a fixed count, so its length is whatever the
		/// payload carries, including zero.
		/// </summary>
		[MessagePackMember(1)]
		public UserDeckDeckDECK6CardsSubResponseData[] sub;
	}
	/// <summary>
	/// Sub and main card records share the same two-string layout, but they stay separate types.
	/// </summary>
	[Serializable]
	public class UserDeckDeckDECK6CardsSubResponseData
	{
		/// <summary>
		/// user_card_id is packed before card_id. Both are plain strings, and these types enforce
		/// no format on them.
		/// </summary>
		[MessagePackMember(0)]
		public string user_card_id;

		[MessagePackMember(1)]
		public string card_id;
	}
	[Serializable]
	public class UserDeckDeckDECK6CardsMainResponseData
	{
		[MessagePackMember(0)]
		public string user_card_id;

		[MessagePackMember(1)]
		public string card_id;
	}
	/// <summary>
	/// Slot 5 record: index 0 holds the card entries and index 1 the time record. Swapping the
	/// numbers would misread payloads packed in this order.
	/// </summary>
	[Serializable]
	public class UserDeckDeckDECK5ResponseData
	{
		[MessagePackMember(0)]
		public UserDeckDeckDECK5CardsResponseData[] cards;

		[MessagePackMember(1)]
		public UserDeckDeckDECK5TimeResponseData time;
	}
	[Serializable]
	public class UserDeckDeckDECK5TimeResponseData
	{
		/// <summary>
		/// Stored as an unsigned 64-bit value, and nothing in these types converts it.
		/// </summary>
		[MessagePackMember(0)]
		public ulong update;
	}
	[Serializable]
	public class UserDeckDeckDECK5CardsResponseData
	{
		[MessagePackMember(0)]
		public UserDeckDeckDECK5CardsMainResponseData main;

		[MessagePackMember(1)]
		public UserDeckDeckDECK5CardsSubResponseData[] sub;
	}
	[Serializable]
	public class UserDeckDeckDECK5CardsSubResponseData
	{
		[MessagePackMember(0)]
		public string user_card_id;

		[MessagePackMember(1)]
		public string card_id;
	}
	[Serializable]
	public class UserDeckDeckDECK5CardsMainResponseData
	{
		[MessagePackMember(0)]
		public string user_card_id;

		[MessagePackMember(1)]
		public string card_id;
	}
	/// <summary>
	/// Slot 4 matches slot 5 field for field. Only the type names differ.
	/// </summary>
	[Serializable]
	public class UserDeckDeckDECK4ResponseData
	{
		[MessagePackMember(0)]
		public UserDeckDeckDECK4CardsResponseData[] cards;

		[MessagePackMember(1)]
		public UserDeckDeckDECK4TimeResponseData time;
	}
	[Serializable]
	public class UserDeckDeckDECK4TimeResponseData
	{
		[MessagePackMember(0)]
		public ulong update;
	}
	[Serializable]
	public class UserDeckDeckDECK4CardsResponseData
	{
		[MessagePackMember(0)]
		public UserDeckDeckDECK4CardsMainResponseData main;

		[MessagePackMember(1)]
		public UserDeckDeckDECK4CardsSubResponseData[] sub;
	}
	[Serializable]
	public class UserDeckDeckDECK4CardsSubResponseData
	{
		[MessagePackMember(0)]
		public string user_card_id;

		[MessagePackMember(1)]
		public string card_id;
	}
	[Serializable]
	public class UserDeckDeckDECK4CardsMainResponseData
	{
		[MessagePackMember(0)]
		public string user_card_id;

		[MessagePackMember(1)]
		public string card_id;
	}
	/// <summary>
	/// Slot 3 follows the same cards-then-time layout.
	/// </summary>
	[Serializable]
	public class UserDeckDeckDECK3ResponseData
	{
		[MessagePackMember(0)]
		public UserDeckDeckDECK3CardsResponseData[] cards;

		[MessagePackMember(1)]
		public UserDeckDeckDECK3TimeResponseData time;
	}
	[Serializable]
	public class UserDeckDeckDECK3TimeResponseData
	{
		[MessagePackMember(0)]
		public ulong update;
	}
	[Serializable]
	public class UserDeckDeckDECK3CardsResponseData
	{
		[MessagePackMember(0)]
		public UserDeckDeckDECK3CardsMainResponseData main;

		[MessagePackMember(1)]
		public UserDeckDeckDECK3CardsSubResponseData[] sub;
	}
	[Serializable]
	public class UserDeckDeckDECK3CardsSubResponseData
	{
		[MessagePackMember(0)]
		public string user_card_id;

		[MessagePackMember(1)]
		public string card_id;
	}
	[Serializable]
	public class UserDeckDeckDECK3CardsMainResponseData
	{
		[MessagePackMember(0)]
		public string user_card_id;

		[MessagePackMember(1)]
		public string card_id;
	}
	/// <summary>
	/// Slot 2 uses the same layout, with its own card, main, sub and time types.
	/// </summary>
	[Serializable]
	public class UserDeckDeckDECK2ResponseData
	{
		[MessagePackMember(0)]
		public UserDeckDeckDECK2CardsResponseData[] cards;

		[MessagePackMember(1)]
		public UserDeckDeckDECK2TimeResponseData time;
	}
	[Serializable]
	public class UserDeckDeckDECK2TimeResponseData
	{
		[MessagePackMember(0)]
		public ulong update;
	}
	[Serializable]
	public class UserDeckDeckDECK2CardsResponseData
	{
		[MessagePackMember(0)]
		public UserDeckDeckDECK2CardsMainResponseData main;

		[MessagePackMember(1)]
		public UserDeckDeckDECK2CardsSubResponseData[] sub;
	}
	[Serializable]
	public class UserDeckDeckDECK2CardsSubResponseData
	{
		[MessagePackMember(0)]
		public string user_card_id;

		[MessagePackMember(1)]
		public string card_id;
	}
	[Serializable]
	public class UserDeckDeckDECK2CardsMainResponseData
	{
		[MessagePackMember(0)]
		public string user_card_id;

		[MessagePackMember(1)]
		public string card_id;
	}
	/// <summary>
	/// Slot 1 record, with the same two-member layout as slots 2 to 5.
	/// </summary>
	[Serializable]
	public class UserDeckDeckDECK1ResponseData
	{
		[MessagePackMember(0)]
		public UserDeckDeckDECK1CardsResponseData[] cards;

		[MessagePackMember(1)]
		public UserDeckDeckDECK1TimeResponseData time;
	}
	[Serializable]
	public class UserDeckDeckDECK1TimeResponseData
	{
		[MessagePackMember(0)]
		public ulong update;
	}
	[Serializable]
	public class UserDeckDeckDECK1CardsResponseData
	{
		[MessagePackMember(0)]
		public UserDeckDeckDECK1CardsMainResponseData main;

		[MessagePackMember(1)]
		public UserDeckDeckDECK1CardsSubResponseData[] sub;
	}
	[Serializable]
	public class UserDeckDeckDECK1CardsSubResponseData
	{
		[MessagePackMember(0)]
		public string user_card_id;

		[MessagePackMember(1)]
		public string card_id;
	}
	[Serializable]
	public class UserDeckDeckDECK1CardsMainResponseData
	{
		[MessagePackMember(0)]
		public string user_card_id;

		[MessagePackMember(1)]
		public string card_id;
	}
}
