/*
 * Groups a character's AI settings. The constructor wraps the data's hate and skill sections in
 * their info classes once, and the public setters allow either wrapper to be replaced later.
 */
using UnityEngine;

namespace Game
{
	public class BattleCharacterAIInfo
	{
		private BattleCharacterAIData _data;

		public BattleCharacterAIInfo( BattleCharacterAIData data )
		{
			this._data = data;
			this.hateRate = new BattleCharacterAIHateInfo( data.hateRate );
			this.skillRate = new BattleCharacterAISkillInfo( data.skillRate );
		}

		/// <summary>
		/// AI敵対心関係
		/// </summary>
		public BattleCharacterAIHateInfo hateRate
		{
			get; set;
		}

		/// <summary>
		/// AIスキル関係
		/// </summary>
		public BattleCharacterAISkillInfo skillRate
		{
			get; set;
		}
	}
}
