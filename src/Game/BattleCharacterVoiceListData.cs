/*
 * Serializable data pairing a battle voice scene with its list of voices, each holding a voice
 * type and an asset name.
 */
using System;
using System.Collections.Generic;

namespace Game
{
	[Serializable]
	public class BattleCharacterVoiceListData
	{
		public GameEnum.BattleVoiceScene scene;

		public List<BattleCharacterVoiceData> voices;
	}

	[Serializable]
	public class BattleCharacterVoiceData
	{
		public GameEnum.BattleVoiceType type;

		public string assetName;
	}
}
