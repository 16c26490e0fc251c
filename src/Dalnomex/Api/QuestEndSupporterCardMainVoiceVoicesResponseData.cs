/*
 * One voice entry: a GameEnum.BattleVoiceType and the voice id string it maps to.
 */
using UnityEngine;

namespace Dalnomex.Api {
	[System.Serializable]
	public class QuestEndSupporterCardMainVoiceVoicesResponseData {
		[MsgPack.Serialization.MessagePackMember(0)]
		public GameEnum.BattleVoiceType type;
		[MsgPack.Serialization.MessagePackMember(1)]
		public string voice_id;
	}
}
