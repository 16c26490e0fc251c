namespace Game
{
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// パッシブスキルを発動させるフェーズ
	/// </summary>
	public class BattlePassiveSkillPhase : OneShotSkillPhaseBase
	{
		protected override IEnumerator _OnExecuteSkills (BattleWave wave, BattleSkillManager skillManager
			, bool isUser, ICollection<BattleCharacterInfo> characters)
		{
			// Every character's passive skills fire, in collection order; characters with no list
			// are skipped, not treated as an end.
			foreach (var character in characters) {
				if (character == null || character.passiveSkills == null) {
					continue;
				}

				foreach (var passiveSkill in character.passiveSkills) {
					skillManager.ExecuteSkill (character, passiveSkill, character.index);
				}
			}
			yield break;
		}
	}
}
