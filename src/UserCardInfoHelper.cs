/*
 * Tells whether a card is fully raised: each skill from index 1 on with a level above 0 must be at
 * its maximum (index 0 is not checked), phase must be 2, and level must reach the phase-2 cap for
 * the card's rarity.
 */
using Network;
using System.Collections.Generic;

/// <summary>
/// カード情報のヘルパー.
/// </summary>
public class UserCardInfoHelper
{
	public static bool IsAllMax(CardInfo master, int phase, int level, List<int> skillLevels)
	{
		var maxSkillLevels = master.skills.GetMaxSkillLevelList();
		for (var i = 1; i < maxSkillLevels.Count; i++)
		{
			var skillLevel = skillLevels.GetSafe(i);
			if (0 < skillLevel && skillLevel < maxSkillLevels[i]) // i番目のスキルが設定されていて、かつMAXに達していない
			{
				return false;
			}
		}
		return phase == 2
		&& level >= GameDefine.MAX_CARD_LEVEL[master.rarity][2];
	}
}
