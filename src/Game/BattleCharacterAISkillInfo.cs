/*
 * Passes the AI skill choice rate from BattleCharacterAISkillData through as a read-only float.
 */
using UnityEngine;

namespace Game
{
	public class BattleCharacterAISkillInfo
	{
		private BattleCharacterAISkillData _data;

		public BattleCharacterAISkillInfo( BattleCharacterAISkillData data )
		{
			this._data = data;
		}

		public float skillChooseRate
		{
			get { return this._data.skillChooseRate; }
		}
	}
}
