/*
 * A charge skill's effect: an array of effect list entries plus an integer cool_down.
 */
using UnityEngine;

namespace Dalnomex.Api {
	[System.Serializable]
	public class QuestStartWavesEnemiesChargeSkillsSkillEffectResponseData {
		[MsgPack.Serialization.MessagePackMember(0)]
		public QuestStartWavesEnemiesChargeSkillsSkillEffectEffectListResponseData[] effect_list;
		[MsgPack.Serialization.MessagePackMember(1)]
		public int cool_down;
	}
}
