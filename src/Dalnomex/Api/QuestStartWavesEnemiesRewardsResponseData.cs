/*
 * One enemy reward entry. It holds string fields for card, item, exchange material and key item
 * ids, along with reward_type, type, effect_type, weapon_type, rarity and name. An integer
 * quantity is the only non-string member.
 */
using UnityEngine;

namespace Dalnomex.Api {
	[System.Serializable]
	public class QuestStartWavesEnemiesRewardsResponseData {
		[MsgPack.Serialization.MessagePackMember(0)]
		public string reward_type;
		[MsgPack.Serialization.MessagePackMember(1)]
		public string card_id;
		[MsgPack.Serialization.MessagePackMember(2)]
		public string type;
		[MsgPack.Serialization.MessagePackMember(3)]
		public string item_id;
		[MsgPack.Serialization.MessagePackMember(4)]
		public string effect_type;
		[MsgPack.Serialization.MessagePackMember(5)]
		public string weapon_type;
		[MsgPack.Serialization.MessagePackMember(6)]
		public string rarity;
		[MsgPack.Serialization.MessagePackMember(7)]
		public string name;
		[MsgPack.Serialization.MessagePackMember(8)]
		public string exchange_material_id;
		[MsgPack.Serialization.MessagePackMember(9)]
		public string key_item_id;
		[MsgPack.Serialization.MessagePackMember(10)]
		public int quantity;
	}
}
