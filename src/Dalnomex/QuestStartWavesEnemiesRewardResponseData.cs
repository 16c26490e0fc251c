/*
 * One reward entry in a quest-start response, decoded by MsgPack with each field bound to a fixed
 * array position.
 */
using System;

using MsgPack.Serialization;

namespace Dalnomex
{
	namespace Api
	{
		[System.Serializable]
		public class
		QuestStartWavesEnemiesRewardResponseData
		{
			/// <summary>
			/// The indexes set the serialized order; they must match the sender's layout, so
			/// renumbering a field breaks decoding.
			/// </summary>
			[MessagePackMember(0)]
			public string reward_type;
			[MessagePackMember(1)]
			public string card_id;
			[MessagePackMember(2)]
			public string type;
			[MessagePackMember(3)]
			public string item_id;
			[MessagePackMember(4)]
			public string effect_type;
			[MessagePackMember(5)]
			public string weapon_type;
			[MessagePackMember(6)]
			public string rarity;
			[MessagePackMember(7)]
			public string name;
			[MessagePackMember(8)]
			public string exchange_material_id;
			[MessagePackMember(9)]
			public int quantity;
		}
	}
}
