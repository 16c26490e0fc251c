using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// Builds the battle's fixed data from a quest or arena start.
	/// </summary>
	public class BattleDataBuilder
	{
		public BattleFixedData Build(Network.QuestStartInfo info)
		{
			var data = new BattleFixedData();
			data.stageId = info.stageId;
			data.token = info.token;
			data.situation = info.situation;
			data.background = info.background;
			data.waves = info.enemyWaves ?? new List<BattleWaveData>();
			data.characters = info.characters ?? new List<BattleCharacterData>();

			// Base parameters of the allies (enemies carry theirs in their wave entry), kept apart
			// so per-wave changes to the live characters can start again from them.
			data.characterBases = new List<BattleCharacterBaseData>();
			foreach (BattleCharacterData character in data.characters)
			{
				if (character != null && character.mainParameter != null)
				{
					data.characterBases.Add(BattleCharacterBaseData.CreateFromCharacterData(character));
				}
			}

			data.isInitialized = true;
			data.RebuildCheckSumManager();
			data.UpdateCheckSum();
			return data;
		}
	}
}
