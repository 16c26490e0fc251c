namespace Game
{
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// リーダースキルを発動させるフェーズ
	/// </summary>
	public class BattleLeaderSkillPhase : OneShotSkillPhaseBase
	{
		protected override IEnumerator _OnExecuteSkills (BattleWave wave, BattleSkillManager skillManager
			, bool isUser, ICollection<BattleCharacterInfo> characters)
		{
			// Only the first leader in the collection fires its skills; the loop stops after that
			// leader even if it has no leader skills.
			foreach (var character in characters) {
				if (character == null || !character.isLeader) {
					continue;
				}
				if (character.leaderSkills == null) {
					break;
				}

				foreach (var leaderSkill in character.leaderSkills) {
					skillManager.ExecuteSkill (character, leaderSkill, character.index);
				}
				break;
			}
			yield break;
		}
	}
}
