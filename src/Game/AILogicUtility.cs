/*
 * Scores how attractive a target is to a battle AI and lists which skills an actor can aim at
 * which characters. CalculateHate sums weights from the actor's hateRate table based on the
 * target's debuffs, sleep, health band, compatibility and card type, and RandomHate scales a score
 * down at random. FindUsableSkills builds one skill-and-targets entry per skill and fills each
 * through _FindSelectableTargets, which asks AttachEffectManager for candidates effect by effect
 * and keeps those the caller's selector accepts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.AI;
using Game.AttachEffect;

namespace Game
{
	/// <summary>
	/// バトルAIのロジック計算に関係する便利メソッド群
	/// </summary>
	public static class AILogicUtility
	{
		/// <summary>特殊攻撃ターゲットを判定するデリゲート</summary>
		/// <param name="runner">攻撃者</param>
		/// <param name="target">ターゲット</param>
		/// <param name="skill">スキル</param>
		/// <param name="effect">スキルに含まれるエフェクト</param>
		public delegate bool ValidTargetSelector(BattleCharacterInfo runner, BattleCharacterInfo target, BattleCharacterSkillInfo skill, BattleCharacterSkillEffectInfo effect);

		/// <summary>体力が危険域の割合</summary>
		public static readonly float HEALTH_DANGER = 20 / 100.0f;
		/// <summary>体力が半分の割合</summary>
		public static readonly float HEALTH_HALF = 50 / 100.0f;

		/// <summary>ヘイトを取得</summary>
		/// <param name="battleType">バトルタイプ</param>
		/// <param name="actor">計算対象となるキャラクター</param>
		/// <param name="target">作用先となるキャラクター</param>
		public static int CalculateHate(GameEnum.BattleType battleType, BattleCharacterInfo actor, BattleCharacterInfo target)
		{
			int result = 0;

			// Any missing input logs an error and returns a hate of 0 before anything is
			// dereferenced.
			if ((target == null) || (actor == null) || (actor.ai == null) || (actor.ai.hateRate == null))
			{
				Debug.LogError("(target == null) || (actor == null) || (actor.ai == null) || (actor.ai.hateRate == null)");
				return result;
			}

			GameEnum.Compatibility compatibility = BattleUtility.GetCompatibility(battleType, actor, target);
			bool hasDamageUp = false;	// 攻撃力アップ付与状態
			bool hasSleep = false;		// 睡眠

			// Only flags are gathered here, so several damage-up debuffs or sleep effects on the
			// target still add each weight once.
			foreach (AttachEffectBase effect in target.attachEffects)
			{
				if (EffectTypeManager.IsDamageUpDebuff(effect))
				{
					hasDamageUp = true;
				}
				// Sleep is matched by exact runtime type, so only the type mapped from SLEEP
				// counts, not a subclass of it.
				if (EffectTypeManager.ConvertEffectEnumToSystemType(AttachEffectType.SLEEP) == effect.GetType())
				{
					hasSleep = true;
				}
			}
			
			float per = target.currentHpRate;

			BattleCharacterAIHateInfo ai = actor.ai.hateRate;
			if (hasDamageUp)
			{
				result += ai.weakeningCharacterHate;
			}
			// The health bands exclude each other: below 0.2 adds only the danger weight, 0.2 up
			// to just under 0.5 adds only the half weight, and 0.5 or more adds neither, so a
			// target at 0.3 gets halfHealthCharacterHate.
			if (per < HEALTH_DANGER)
			{
				result += ai.dangerHealthCharacterHate;
			}
			else if (per < HEALTH_HALF)
			{
				result += ai.halfHealthCharacterHate;
			}
			
			if (compatibility == GameEnum.Compatibility.GOOD)
			{
				result += ai.advantageAttributeCharacterHate;
			}
			else if (compatibility == GameEnum.Compatibility.BAD)
			{
				result += ai.disadvantageAttributeChracterHate;
			}

			if (hasSleep)
			{
				result += ai.sleepingCharacterHate;
			}

			result += ai.GetCardTypeHate(target.cardType);

			return result;
		}

		/// <summary>ヘイトをランダムに調整する。0倍～1倍</summary>
		public static int RandomHate(int hateValue)
		{
			// Unity's integer Random.Range excludes its upper bound, so 10 yields 0 to 10
			// inclusive and -5 yields -5 to 0; 0 takes the else branch and always yields 0.
			if (hateValue > 0)
			{
				return UnityEngine.Random.Range(0, hateValue + 1);
			}
			else
			{
				return UnityEngine.Random.Range(hateValue, 1);
			}
		}

		/// <summary>使用可能なスキルを検索（CPが足りていて、ターゲット指定が成功）</summary>
		/// <param name="executeInfo">実行情報</param>
		/// <param name="actor">検索対象になる自キャラクター</param>
		/// <param name="selector">ターゲット判定</param>
		public static List<BattleAILogicBase.SkillAndTargets> FindUsableSkills(BattleExecuteInfo executeInfo, BattleCharacterInfo actor, ValidTargetSelector selector)
		{
			List<BattleAILogicBase.SkillAndTargets> result = new List<BattleAILogicBase.SkillAndTargets>();
			if ((executeInfo == null) || (actor == null) || (selector == null))
			{
				return result;
			}

			foreach (BattleCharacterSkillInfo skill in actor.skills)
			{
				// Every skill gets an entry, even an unusable one, whose target list then stays
				// empty.
				BattleAILogicBase.SkillAndTargets resultUnit = new BattleAILogicBase.SkillAndTargets(skill);
				result.Add(resultUnit);

				if (skill.canUseSkill)
				{
					resultUnit.SelectableTargetList.AddRange(_FindSelectableTargets(executeInfo, actor, skill, selector));
				}
			}

			// A charged skill is appended as an extra entry after the regular skills, without a
			// canUseSkill check.
			if (actor.HasChargedSkill())
			{
				BattleAILogicBase.SkillAndTargets resultUnit = new BattleAILogicBase.SkillAndTargets(actor.currentChargeSkill);
				resultUnit.SelectableTargetList.AddRange(_FindSelectableTargets(executeInfo, actor, actor.currentChargeSkill.skill, selector));
				result.Add(resultUnit);
			}

			return result;
		}

		/// <summary>選べるターゲットを列挙。CPが足りななくても結果が返される</summary>
		private static List<BattleCharacterInfo> _FindSelectableTargets(BattleExecuteInfo executeInfo, BattleCharacterInfo actor, BattleCharacterSkillInfo skill, ValidTargetSelector selector)
		{
			List<BattleCharacterInfo> result = new List<BattleCharacterInfo>();
			List<BattleCharacterInfo> restTargets = null;

			switch (skill.target)
			{
				// NONE and any unlisted group leave restTargets null, so the loop below returns an
				// empty list at its first effect.
				case GameEnum.BattleTargetGroup.ENEMY: restTargets = executeInfo.GetEnemyCharacter(actor.playerIndex); break;
				case GameEnum.BattleTargetGroup.USER:  restTargets = executeInfo.GetAllyCharacter(actor.playerIndex); break;
				// ALL copies characters, so the removals below leave executeInfo.characters as it
				// was.
				case GameEnum.BattleTargetGroup.ALL:   restTargets = new List<BattleCharacterInfo>(executeInfo.characters); break;
				case GameEnum.BattleTargetGroup.NONE:  break;
			}
			foreach (BattleCharacterSkillEffectInfo effect in skill.effects)
			{
				// Once earlier effects have taken every candidate, the search stops early.
				if (Utility.IsNullOrEmpty(restTargets))
				{
					return result;
				}
				if (effect == null)
				{
					continue;
				}

				List<BattleCharacterInfo> selectableTargets = AttachEffectManager.FindSelectableTarget(
					skill, effect, restTargets);
				if (Utility.IsNullOrEmpty(selectableTargets))
				{
					continue;
				}

				foreach (BattleCharacterInfo target in selectableTargets)
				{
					if(!AttachEffectManager.CanSelectSkillTarget(target, skill, effect))
					{
						continue;
					}
					if (selector(actor, target, skill, effect))
					{
						result.Add(target);
						// Removing an accepted target keeps later effects of this skill from
						// offering it again.
						restTargets.Remove(target);
					}
				}
			}

			return result;
		}
	}
}
