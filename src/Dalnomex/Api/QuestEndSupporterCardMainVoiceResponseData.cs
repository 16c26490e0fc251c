/*
 * Groups the main card's voices by GameEnum.BattleVoiceScene, with each scene holding an array of
 * typed voice entries.
 */
using UnityEngine;

namespace Dalnomex.Api {
	[System.Serializable]
	public class QuestEndSupporterCardMainVoiceResponseData {
		[MsgPack.Serialization.MessagePackMember(0)]
		public GameEnum.BattleVoiceScene scene;
		[MsgPack.Serialization.MessagePackMember(1)]
		public QuestEndSupporterCardMainVoiceVoicesResponseData[] voices;
	}
}
