/*
 * Turns status effects into battle numbers and decisions: damage, hit and ailment chances,
 * targeting, resurrection, and the labels and categories used by the UI. An attack runs
 * ExecuteAttack, then _CalculateAttack (miss and critical rolls, base damage via
 * _CalculateBaseAttackDamage and the two _CalculateAttackValue overloads, near-miss and
 * attribute-defense scaling, critical bonus), then _ExecuteDefense, where the target's effects
 * rewrite the damage before it is counted and applied. The AttachEffectTempData passed through
 * these calls holds the attacker, the target, both effect lists and the result counters, and each
 * step reads or changes it. Flag queries OR together the effectFlag of non-permanent effects
 * through GetTotalEffectFlag. Target checks go from CheckTarget or CanSelectSkillTarget, through
 * the main-side or other-side group test, into _CheckTargetCategory.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;
using TalsaRa;

using GameEnum;
using static Game.BattleDefine;

namespace Game
{
	using AttachEffect;	
	
    /// <summary>
    /// 状態異常エフェクトを管理するクラス
    /// </summary>
    public class AttachEffectManager
    {
        /// <summary>
        /// 攻撃スキルの属性強弱補正率からダメージを算出
        /// </summary>
        public static void ExecuteAttack(AttachEffectTempData temp, int skillValue, int baseDamageValue, int probability)
        {
			// A null temp is logged and the call returns at once, so no counter changes and no
			// damage is applied.
			if(temp == null)
			{
				Debug.LogError("temp == " + temp);
				return;
			}
			
            // The raw roll and damage come first, then the target's defensive effects overwrite
            // defensedDamage; the counters and the applied damage below read the result only after
            // both steps.
            AttachEffectBase.AttackResult result = _CalculateAttack(temp, skillValue, baseDamageValue, probability);
            result = _ExecuteDefense(temp, result);

            // These counters can overlap. isMiss and isCritical never both hold, because a
            // critical needs a hit, but isBlocked comes only from attribute defense and can sit
            // beside either. The normal-hit counter rises only when none of the three flags is
            // set.
            if(result.isMiss)
                ++temp.result.attackMissHitCount;	// ミス計数加算
            if(result.isCritical)
                ++temp.result.attackCriticalHitCount;	// クリティカルヒット計数加算
            if(result.isBlocked)
                ++temp.result.blockedCount;		// ダメージを無効化
            if( (!result.isMiss) && (!result.isCritical) && (!result.isBlocked) )
                ++temp.result.attackNormalHitCount;	// 通常ヒット計数加算

            // This adds the value left after defense. When attribute defense is above 100,
            // _CalculateAttack yields a negative value, and it is summed and applied here as it
            // is.
            temp.result.sumOfAttackedDamage += result.defensedDamage;		// 受けたダメージ加算
			
			// Damage is applied even on a miss or a block: a miss still deals near-miss damage,
			// and a block deals whatever value defense left.
			var target = temp.targetCharacter.baseCharacter;
			var damage = result.defensedDamage;
			
			target.Damage(damage);
        }

		/// <summary>
		/// キャラメータを算出する -> ダメージ算出
		/// </summary>
		private static int _CalculateBaseAttackDamage(AttachEffectTempData temp, bool isCritical)
		{
			// Any early exit here returns 0, not the usual floor of 1, so the later damage formula
			// starts from zero.
			if(temp == null)
			{
				Debug.LogError("temp == " + temp);
				return 0;
			}
			
			// Both sides are needed, because the attack value reads the attacker's and the
			// target's parameters and the defense value reads the target.
			if( (temp.runCharacter == null) || (temp.targetCharacter == null) )
			{
				Debug.LogError("(temp.runCharacter == null) || (temp.targetCharacter == null)");
				return 0;
			}
			
			// The BattleParameter constants are percentages; dividing by 100 turns them into
			// multipliers, so a value of 150 becomes 1.5.
			float attackCoefficient = BattleParameter.ATTACK_COEFFICIENT / 100.0f;
			float defenseCoefficient = BattleParameter.DEFENSE_COEFFICIENT / 100.0f;
			float criticalDefenseDownPercent = BattleParameter.CRITICAL_DEFENSE_DOWN_PERCENT / 100.0f;
			
			// This attack value already includes attribute compatibility and the weapon-type
			// bonus, summed over the attacker's main and sub parameters.
			int attackValue = _CalculateAttackValue(temp.battleType, temp.runCharacter, temp.targetCharacter);

			int targetDefenseValue = temp.targetCharacter.totalDefense;
			// The attacker's DEFENCE_IGNORE flag, taken only from non-permanent effects through
			// GetTotalEffectFlag, treats the target's defense as 0.
			targetDefenseValue = CheckFlag(temp.runCharacterEffects, AttachEffectBase.EffectFlag.DEFENCE_IGNORE) == true ? 0 : targetDefenseValue;
			
			int criticalCorrectionValue = 0;
			if(isCritical == true)
			{
				// On a critical, part of the effective defense is removed. If defenseCoefficient
				// were 0.5 and the critical percent 0.5, a defense of 100 would give ceil(100 *
				// 0.5 * 0.5) = 25.
				criticalCorrectionValue = Mathf.CeilToInt((float)targetDefenseValue * defenseCoefficient * criticalDefenseDownPercent);
			}
			
			// damage = ceil(attack * attackCoefficient - (defense * defenseCoefficient -
			// criticalCorrection)). With attack 200, coefficients 1.0 and 0.5 and defense 100, a
			// normal hit gives 150 and the critical above gives 175. The value can be negative
			// before the floor below.
			int damageValue = Mathf.CeilToInt((float)attackValue * attackCoefficient - ((float)targetDefenseValue * defenseCoefficient - (float)criticalCorrectionValue) );

			int maxRaondamFluctuation = BattleParameter.DAMAGE_RANGE;
			// The int overload of UnityEngine.Random.Range leaves out its upper bound, so the +1
			// makes the spread run from -DAMAGE_RANGE to +DAMAGE_RANGE inclusive.
			int randomFluctuation = UnityEngine.Random.Range(-maxRaondamFluctuation, maxRaondamFluctuation +1);	// 付け足しの方がINTの範囲が広いので付け足しを使う

			// Raw damage of -30 with a +5 roll gives -25 and is raised to 1, so this step never
			// returns less than 1.
			int finalDamage = Mathf.Max(1, (damageValue + randomFluctuation) );	// 最低は１ダメ
			
			return finalDamage;
		}

		/// <summary>
		/// キャラメータを算出する -> 攻撃力
		/// </summary>
		private static int _CalculateAttackValue(BattleType battleType, TempStatus attacker, TempStatus target)
		{
			// Without an attacker there is nothing to measure, so the attack value is 0.
			if(attacker == null)
			{
				Debug.LogError("attacker == null");
				return 0;
			}
			if(target == null)
			{
				Debug.LogError("target == null");
				// Without a target, the attacker's totalAttack is returned as it is, with no
				// compatibility or weapon adjustment.
				return attacker.totalAttack;
			}
			
			// A character whose isUser is false counts as an enemy, and that turns off the
			// weapon-type coefficient in the per-parameter overload.
			bool isEnemyAttacking = (attacker.baseCharacter.isUser == false);
			
			// The main parameter is compared with the target's main parameter, using the weapon
			// type of the attacker's base character.
			int mainParameterAttackValue = _CalculateAttackValue(
				battleType,
				attacker.mainParameter,
				target.mainParameter,
				isEnemyAttacking,
				attacker.baseCharacter.weaponType,
				target.baseCharacter.weaponCoefficients,
				"Main");

			// Each sub parameter is also compared with the target's main parameter, not a sub
			// parameter of the target. It uses its own weapon, and every result is added to the
			// running total.
			for(int i = 0 ; i < attacker.subParameters.Count ; ++i)
			{
				mainParameterAttackValue += _CalculateAttackValue(
					battleType,
					attacker.subParameters[i],
					target.mainParameter,
					isEnemyAttacking,
					attacker.subParameters[i].weapon,
					target.baseCharacter.weaponCoefficients,
					"Sub" + i);
			}

			return mainParameterAttackValue;
		}

		/// <summary>
		/// キャラメータを算出する -> メインパラメータの攻撃力
		/// </summary>
		private static int _CalculateAttackValue(BattleType battleType, TempParameter attacker, TempParameter target, bool isEnemyAttacking, WeaponType attackerWeapon, Dictionary<WeaponType, float> targetWeaponCoefficients, string debugMsgTag = null)
		{
			// A missing attacker parameter contributes 0 to the sum built by the caller.
			if(attacker == null)
			{
				Debug.LogError("attacker == null");
				return 0;
			}
			if(target == null)
			{
				Debug.LogError("target == null");
				// Without a target parameter, the plain attack value is returned with no attribute
				// or weapon change.
				return attacker.attack;
			}
			
			// Compatibility decides the attribute part. GOOD adds a percentage, BAD subtracts one,
			// and any other result leaves it at 0.
			Compatibility compatibility = BattleUtility.GetCompatibility(battleType, attacker, target, isEnemyAttacking);
			float attackSkillContribution = 0.0f;
			float weaponSkillContribution = 0.0f;
			
			if(compatibility == Compatibility.GOOD)
			{
				attackSkillContribution = BattleParameter.ADVANTAGE_ATTRIBUTE_DAMAGE_FLUCTUATION / 100.0f;
			}
			else if(compatibility == Compatibility.BAD)
			{
				attackSkillContribution = -BattleParameter.DISADVANTAGE_ATTRIBUTE_DAMAGE_FLUCTUATION / 100.0f;
			}
			
			// The weapon coefficient is looked up in the target's table by the attacker's weapon
			// type, and only when the attacker is on the user side.
			if(isEnemyAttacking == false)
			{
				weaponSkillContribution = targetWeaponCoefficients.GetSafe(attackerWeapon);
			}
			else
			{
				// 敵の攻撃の場合、武器種補正なし
			}
			
			// The two parts multiply instead of adding. With +0.2 and +0.5, (1.2 * 1.5) - 1 = 0.8,
			// so an attack of 100 gains ceil(80) = 80 and returns 180. With -0.2 and 0, an attack
			// of 100 returns 100 - 20 = 80.
			float skillContribution = (1.0f + attackSkillContribution) * (1.0f + weaponSkillContribution) - 1.0f;
			
			int skillUpDamage = Mathf.CeilToInt(attacker.attack * skillContribution);

			// CeilToInt rounds toward positive infinity, so a negative part such as -20.5 becomes
			// -20, and the loss is rounded down in size.
			return attacker.attack + skillUpDamage;
		}
		
		/// <summary>
		/// ダメージを算出する
		/// </summary>
		private static AttachEffectBase.AttackResult _CalculateAttack(AttachEffectTempData temp, int skillValue, int baseDamageValue, int probability)
		{	
			// ANY_VALUE holds true, so comparing canCritical with it below means the same as
			// canCritical == true.
			bool ANY_VALUE = true;	// 意味のない変数を入れ勝手に動作が変わらないように

			
			// A null temp yields a fresh AttackResult with no roll and no damage computed.
			if(temp == null)
			{
				Debug.LogError("temp == " + temp);
				return new AttachEffectBase.AttackResult();
			}
			
			TempStatus runCharacter = temp.runCharacter;
			TempStatus targetCharacter = temp.targetCharacter;
			// isMiss first comes from BattleUtility.RandomCheck called with attacker mainDexterity
			// plus the skill probability minus target mainEvasion, and 100. The result is
			// inverted, so a failed check is a miss.
			bool isMiss = false;
			bool isCritical = false;
			bool isBlocked = false;

			
			// ミス判定
			isMiss = !BattleUtility.RandomCheck(runCharacter.mainDexterity + probability - targetCharacter.mainEvasion, 100);

			// criticalOrMiss replaces the roll: the attack misses exactly when canCritical is
			// false, so with canCritical true it always hits and, by the line below, always crits.
			// alwaysHit is looked at only when criticalOrMiss is off, and then it forces a hit.
			if(runCharacter.criticalOrMiss == true)
			{
				isMiss = (runCharacter.canCritical == false);
			}
			else if(runCharacter.alwaysHit == true)
			{
				// A critical is not rolled here. Any hit becomes critical when the attacker's
				// canCritical is true.
				isMiss = false;
			}
			
			// クリティカル判定
			isCritical = (isMiss == false) && (runCharacter.canCritical == ANY_VALUE);
			
			// 与ダメを算出
			int originalDamage = _CalculateBaseAttackDamage(temp, isCritical);
			
			// ニアミスであるならばダメージを削る
			float nearMissCorrectionValue = isMiss == true ? BattleParameter.NEAR_MISS_DAMAGE_RATE : 100.0f;	// 屈折率の割合
			// A miss still deals damage, scaled by NEAR_MISS_DAMAGE_RATE percent, while a hit
			// keeps 100 percent, which is 1.0.
			nearMissCorrectionValue /= 100.0f;	// 倍率へ

			// 属性耐性を取得
			float attributeDefense = AttachEffectManager.GetAttributeDefenseSpeciality(targetCharacter, runCharacter.baseCharacter.mainAttribute) / 100.0f;
			// The target's moon defense against the attacker's main attribute becomes a
			// multiplier: 30 gives 0.7, 100 gives 0 (a block), and 150 gives -0.5 (negative
			// damage). The damage is then ceil((base * skillValue / 100 + baseDamageValue) *
			// nearMiss * this). For example, base 150, skill 120, add 10, hit and 0.7 give
			// ceil(190 * 0.7) = 133.
			float attributeDefenseCoefficient = 1.0f - attributeDefense; // 割合から倍率へ

			// ダメージ算出
			int damage = Mathf.CeilToInt((originalDamage * (skillValue / 100.0f) + baseDamageValue) * nearMissCorrectionValue * attributeDefenseCoefficient);

			// 増加分ダメージ
			int addDamage = 0;
			// The critical bonus is added only to positive damage, so zero and negative results
			// are never scaled. If CRITICAL_DAMAGE_UP_PERCENT were 50, 133 would gain ceil(66.5) =
			// 67 and become 200.
			if( (isCritical == true) && (damage > 0) )
			{
				addDamage = Mathf.CeilToInt(damage * BattleParameter.CRITICAL_DAMAGE_UP_PERCENT / 100.0f);	// 増加分
				damage = damage + addDamage;	// ダメージ加算
			}
			
			// 最終ダメージ設定
			if(Mathf.Approximately(attributeDefenseCoefficient, 0.0f))
			{
				// A multiplier near 0 marks the hit as blocked. In this branch the damage is not
				// clamped, so it keeps whatever the ceiling of a near-zero product gave.
				isBlocked = true;
			}
			else if(attributeDefenseCoefficient > 0.0f )
			{
				// With a positive multiplier the damage is at least 1, matching the floor in
				// _CalculateBaseAttackDamage.
				damage = Mathf.Max(1, damage);
			}
			else
			{
				// With a negative multiplier the damage is at most -1, so defense above 100 always
				// yields a negative value rather than 0.
				damage = Mathf.Min(-1, damage);
			}

			AttachEffectBase.AttackResult result = new AttachEffectBase.AttackResult();
			// plainDamage and defensedDamage start equal. _ExecuteDefense rewrites only
			// defensedDamage, so plainDamage keeps the value from before defense.
			result.plainDamage = damage;
			result.defensedDamage = damage;
			result.isCritical = isCritical;
			result.isMiss = isMiss;
			result.isBlocked = isBlocked;
			
			return result;
		}
		
		/// <summary>
		/// 防御効果を実行する
		/// </summary>
		private static AttachEffectBase.AttackResult _ExecuteDefense(AttachEffectTempData temp, AttachEffectBase.AttackResult result)
		{
			// Effects are applied in list order, and each OnDefense sees defensedDamage as the
			// earlier effects left it, so the order of targetCharacterEffects can change the final
			// number.
			foreach(AttachEffectBase effect in temp.targetCharacterEffects)
			{					
				result.defensedDamage = effect.OnDefense(temp, result);
				
				// 受けたダメージを削る
				// 効果は別途ターン開始時点で効力が無くならないように、 OnDefenseでは「消滅」しない
				// ただキャラクターの途中経過のヒットポイントを返却している状態なので、ここでReduceCountしないとハンドスペックの効果が常時発生してしまう
				if(effect.IsReduceUseCount(temp, AttachEffectBase.AttachEffectCallbackType.DEFENSE))
				{
					effect.ReduceUseCount(1);
				}
			}
			
			return result;
		}
		
		/// <summary>
		/// ターンをスキップするかを判定
		/// </summary>
		public static bool CheckTurnSkip(BattleCharacterInfo info)
		{
            // The two flags are ORed, so either STOP or SLEEP on a non-permanent effect is enough
            // to skip the turn.
            AttachEffectBase.EffectFlag flag = AttachEffectBase.EffectFlag.STOP | AttachEffectBase.EffectFlag.SLEEP;
			return (CheckFlag(info, flag));
		}
		
		/// <summary>
		/// 混乱判定をするかを確認
		/// </summary>
		public static bool CheckConfusion(BattleCharacterInfo info)
		{
            // This only tells whether a confusion roll is needed; IsConfusionTurn does the roll.
            AttachEffectBase.EffectFlag flag = AttachEffectBase.EffectFlag.CONFUSION;
			return (CheckFlag(info, flag));
		}
		
		/// <summary>
		/// 混乱しているか判定する
		/// </summary>
		public static bool IsConfusionTurn(BattleCharacterInfo info)
		{
            // With no character info there is nothing to roll, and the turn is never confused.
            if(info == null)
            {
                return false;
            }
			
            int confusionProbability = 0;
            foreach(AttachEffectBase effect in info.attachEffects)
            {
                if(CheckFlag(effect, AttachEffectBase.EffectFlag.CONFUSION) == true)
                {
                    // Every effect carrying CONFUSION adds its signedEffectValue, permanent ones
                    // included, because the single-effect CheckFlag does not skip them. Two
                    // effects of 30 and 20 give a roll of 50 against 100.
                    confusionProbability += effect.signedEffectValue;
                }
            }
			
            bool isConfusion = BattleUtility.RandomCheck(confusionProbability, 100);
            return isConfusion;
		}
		
		/// <summary>
		/// 蘇生状態を確認する
		/// </summary>
		public static bool IsResurrection(BattleCharacterSkillInfo skill)
		{
			// The skill counts as resurrection if any one of its effects has the RESURRECTION
			// type.
			foreach(var effect in skill.effects)
			{
				if (effect.type == AttachEffectType.RESURRECTION)
				{
					return true;
				}
			}
			
			return false;
		}

		/// <summary>
		/// 蘇生効果を処理して返却を行う
		/// </summary>
		/// <param name="currentCharacter">そこせいを使う人</param>
		/// <param name="deadList">死亡状態のキャラを一覧</param>
		/// <param name="results">攻撃結果格納用オブジェクト</param>
		/// <returns>蘇生済みのキャラクター</returns>
		public static List<BattleCharacterInfo> ExecuteResurrection(BattleType battleType, BattleCharacterInfo currentCharacter, List<BattleCharacterInfo> deadList, Dictionary<BattleCharacterInfo, AttachEffectTempResult> results)
		{
			// Each dead character is wrapped in a new TempStatus. A null or empty list gives an
			// empty wrapper list, so the overload revives no one.
			List<TempStatus> deadCharacterStatus = new List<TempStatus>();
			if (deadList.IsNullOrEmpty() == false) 
			{
				deadList.ForEach((BattleCharacterInfo character)=>
				{
					deadCharacterStatus.Add(new TempStatus(character));
				});
			}

			// The character using the resurrection is wrapped the same way before the shared logic
			// runs.
			return ExecuteResurrection(battleType, new TempStatus(currentCharacter), deadCharacterStatus, results);
		}
		
		/// <summary>
		/// 蘇生効果を処理して返却を行う
		/// </summary>
		/// <param name="currentCharacter">そこせいを使う人</param>
		/// <param name="deadList">死亡状態のキャラを一覧</param>
		/// <param name="results">攻撃結果格納用オブジェクト</param>
		/// <returns>蘇生済みのキャラクター</returns>
		public static List<BattleCharacterInfo> ExecuteResurrection(BattleType battleType, TempStatus currentCharacter, List<TempStatus> deadList, Dictionary<BattleCharacterInfo, AttachEffectTempResult> results)
		{
			List<BattleCharacterInfo> resurrectionList = new List<BattleCharacterInfo>();
			
			// Characters already alive are skipped, so listing a living character has no effect.
			foreach(var deadCharacter in deadList)
			{
				if (deadCharacter.baseCharacter.isAlive == true) 
				{
					continue;
				}
				
				ReadOnlyCollection<AttachEffectBase> effects = deadCharacter.baseCharacter.attachEffects;
				AttachEffectTempData temp = new AttachEffectTempData(battleType, currentCharacter, deadCharacter);
				AttachEffectTempResult result = null;
				// Counters already stored for this character are reused, so repeated calls add to
				// one record. When there are none, the result temp was built with is kept and
				// stored back below.
				if (results.TryGetValue(deadCharacter.baseCharacter, out result) == true)
				{
					temp.result = result;
				}
				
				
				// @process 先に攻撃のみ実行させて処理する
				foreach(var effect in effects)
				{
					// Only effects on the dead character's own list that carry the RESURRECTION
					// flag run. Every Attack call finishes before any PostAttack call starts.
					if ((effect.effectFlag & AttachEffectBase.EffectFlag.RESURRECTION) == AttachEffectBase.EffectFlag.NONE) 
					{
						continue;
					}

					effect.Attack(temp);
				}
				
				
				// @process 遅延を含めた処理を実行する
				foreach(var posAttackEffect in effects)
				{
					// The second pass repeats the same flag filter, so the same effects get their
					// PostAttack step after all Attack steps are done.
					if ((posAttackEffect.effectFlag & AttachEffectBase.EffectFlag.RESURRECTION) == AttachEffectBase.EffectFlag.NONE) 
					{
						continue;
					}
					
					posAttackEffect.PostAttack(temp);
				}
				
				// The counters are stored whether or not the character came back.
				results[deadCharacter.baseCharacter] = temp.result;	// 計数を格納する
				
				// Whether the character came back is read from isAlive after both passes, so the
				// effects themselves decide the revival. Only revived characters lose their
				// non-permanent effects and are returned.
				if (deadCharacter.baseCharacter.isAlive == true)
				{
					deadCharacter.baseCharacter.RemoveNonPermanentAttachEffects();	// 一時ステータスを除去
					resurrectionList.Add(deadCharacter.baseCharacter);	// 復活リストに追加
				}
			}

			return resurrectionList;
		}
		
		/// <summary>
		/// 存在するエフェクトを確認してフラグに沿っているかを確認する
		/// </summary>
        public static bool CheckFlag(ReadOnlyCollection<AttachEffectBase> effects, AttachEffectBase.EffectFlag checkFlag)
        {
            // The combined flag leaves out permanent effects, and the check passes if any bit of
            // checkFlag is present. A flag given only by a permanent effect is not seen here.
            AttachEffectBase.EffectFlag flag = GetTotalEffectFlag(effects);
			bool isInclud = ((flag & checkFlag) != AttachEffectBase.EffectFlag.NONE);
			return isInclud;
        }

		/// <summary>
		/// キャラクター情報を直接渡し存在するエフェクトを確認してフラグに沿っているかを確認する
		/// </summary>
		public static bool CheckFlag(BattleCharacterInfo info, AttachEffectBase.EffectFlag checkFlag)
		{
            // Missing character info counts as having no flags.
            if(info == null)
            {
                return false;
            }
            return CheckFlag(info.attachEffects, checkFlag);
		}
		
		/// <summary>
		/// 単体エフェクトに渡すことで、フラグが含まれているかを確認する
		/// </summary>
        public static bool CheckFlag(AttachEffectBase effect, AttachEffectBase.EffectFlag checkFlag)
        {
            if(effect == null)
            {
                return false;
            }
			
            // Unlike the collection overload, a single effect is tested even when it is permanent.
            bool isInclud = ((effect.effectFlag & checkFlag) != AttachEffectBase.EffectFlag.NONE);
            return isInclud;
        }

		/// <summary>
		/// エフェクト情報内に付与割合が含まれているかどうかを確認する
		/// </summary>
		public static KeyValuePair<int, BattleCharacterSkillInfo> GetAttackSkillInfo(AttachEffectTempData temp)
		{
			// ダメージを計算するスキル情報
			BattleCharacterSkillInfo attackSkill = null;

			// スキルを確認し、攻撃計算に必要なスキルを抽出
			bool isFindKey = false;
			// The runner's skills are searched in order, and the first skill with any attack-type
			// effect is taken. The inner break ends the effect loop, and isFindKey then ends the
			// skill loop.
			foreach(var skill in temp.runCharacter.baseCharacter.skills)
			{
				foreach (var effect in skill.effects) 
				{
					if (EffectTypeManager.IsAttackType(effect.type) == false) 
					{
						continue;
					}

					attackSkill = skill;
					isFindKey = true; 
					break;
				}
				
				// keyが見つかっているなら、loop終了
				if ( isFindKey == true ) 
				{
					break;
				}
			}
			
			// The key is the target's index, not the runner's. When no attack skill is found, the
			// value is null but the pair is still returned.
			return new KeyValuePair<int, BattleCharacterSkillInfo>(temp.targetCharacter.baseCharacter.index, attackSkill) ;
		}
		
		/// <summary>
		/// 対象条件に対して、内包するか検索をし結果を返却する
		/// </summary>
		public static List<AttachEffectBase> FindAttachEffect(ICollection<AttachEffectBase> effects, System.Func<AttachEffectBase, bool> findFunc)
		{
			// A null collection or predicate gives an empty list instead of an exception.
			if (effects.IsNull() == true || findFunc.IsNull() == true) 
			{
				return new List<AttachEffectBase>(0);
			}
			
			// The list is sized for the case where every item matches. Null items are skipped
			// before the predicate runs, so findFunc never receives null.
			List<AttachEffectBase> resultList = new List<AttachEffectBase>(effects.Count);
			foreach (var item in effects)
			{
				if (item != null && findFunc(item) == true ) 
				{
					resultList.Add(item);
				} 
			}
			
			return resultList;
		}
		
		/// <summary>
		/// オブジェクトに割り当てられているAttachEffectを取得し、Type情報と比較させて返す
		/// </summary>
		public static List<AttachEffectBase> FindAttachEffectByType(ICollection<AttachEffectBase> effects, System.Type type, bool excludePermanent, bool excludeDestroyed = true)
		{
			// Without a type nothing can match, so an empty list is returned.
			if(type == null)
			{
				return new List<AttachEffectBase>(0);
			}
			
			return AttachEffectManager.FindAttachEffect(effects, (AttachEffectBase effect) =>
			{
				// Destroyed effects are dropped by default and permanent ones only when the caller
				// asks. IsInstanceOfType matches subclasses of the given type as well.
				if(excludeDestroyed && effect.destroyed)
				{
					return false;
				}
				if(excludePermanent && effect.isPermanent)
				{
					return false;
				}
				return type.IsInstanceOfType(effect);
			});
		}

		/// <summary>
		/// 効果に紐付いたインスタンスを生成する
		/// </summary>
		public static AttachEffectBase CreateAttachEffectInstance(System.Type effectClass)
		{
			if(effectClass == null)
			{
				Debug.LogError("info.effectClass == null");
				return null;
			}
			
			// Activator.CreateInstance needs a public parameterless constructor. The as-cast turns
			// a type that is not an AttachEffectBase into null, which is logged below.
			var newInstance = System.Activator.CreateInstance(effectClass) as AttachEffectBase;
			if(newInstance == null)
			{
				Debug.LogError("Effect Class is not AttachEffectBase");
				return null;
			}
			
			return newInstance;
		}

		/// <summary>
		///  効果に紐付いたインスタンスを生成する
		/// </summary>
		public static AttachEffectBase CreateAttachEffectInstance(AttachEffectType effectType)
		{
			// The enum is turned into a class type first. If that gives null, the overload above
			// logs it and returns null.
			return CreateAttachEffectInstance(EffectTypeManager.ConvertEffectEnumToSystemType(effectType));
		}

		/// <summary>
		/// 指定した情報で継続効果を初期化
		/// </summary>
		public static void InitializeAttachEffect(AttachEffectData effectData, AttachEffectBase effect)
		{
			// A new AttachEffectInfo is built from the data on each call and handed to the effect.
			AttachEffectInfo effectInfo = new AttachEffectInfo(effectData);
			effect.SetEffectInfo(effectInfo);
		}

		/// <summary>
		/// キャラクターが現在割り当てられている継続効果のフラグ値
		/// </summary>
		public static AttachEffectBase.EffectFlag GetTotalEffectFlag(ReadOnlyCollection<AttachEffectBase> attachEffects)
		{
            // A null list counts as no flags at all.
            if(attachEffects == null)
            {
                return AttachEffectBase.EffectFlag.NONE;
            }
			
            AttachEffectBase.EffectFlag flag = AttachEffectBase.EffectFlag.NONE;
            foreach(AttachEffectBase effect in attachEffects)
            {
                // Permanent effects are left out, so every query built on this method ignores
                // them.
                if(effect.isPermanent == true)
                {
                    continue;   // 恒久的なエフェクト、攻撃補正などは除去
                }
				
                flag = flag | effect.effectFlag;
            }
			
            return flag;
		}

		/// <summary>
		/// キャラクターが現在割り当てられている継続効果の付与拒絶フラグ値
		/// battleExecMain での BattleCalc.CalcSkillDisallowState とは若干解釈が違う計算
		/// （必要だと思われるのは、継続効果・スキル効果・特別な計算は状態異常系には含まれないなどの違い）
		/// </summary>
		public static AttachEffectBase.EffectFlag GetTotalDisallowFlag(ReadOnlyCollection<AttachEffectBase> attachEffects)
		{
            // Unlike GetTotalEffectFlag, every effect's disallowFlag is ORed here, permanent ones
            // included.
            AttachEffectBase.EffectFlag flag = AttachEffectBase.EffectFlag.NONE;
            foreach(AttachEffectBase effect in attachEffects)
            {
				flag = flag | effect.disallowFlag;
            }
			
            return flag;
		}
		
		/// <summary>
		/// エフェクトが指定されているターゲットかどうかを確認する
		/// スキル発動の効果としてLogic側でターゲットの判定をしているのに注意
		/// ターゲット判定をしているCheckTargetCategoryはBattleExecMainのDefScriptsFunc.CalcSkillTargetStateと重複しているため注意
		/// </summary>
		public static bool CheckTarget(
			CharacterSituation targetCharacter,
			BattleCharacterSkillInfo skill,
			BattleCharacterSkillEffectInfo effect,
			int targetIndex,
			bool includeSubParemeters = false)
		{
			// Any null argument is warned about and returns false.
			if(NullSafe.HasNullWithWarning("AttachEffectManager.CheckTarget ", targetCharacter, skill, effect))
			{
				return false;
			}
			// A dead character can be hit only by effects that EffectTypeManager marks as
			// dead-target effects.
			if(targetCharacter.character.isDie == true && EffectTypeManager.IsDeadTargetEffect(effect.type) == false)
			{
				// 死亡状態は死亡状態のみに影響を与える
				return false;
			}

			// Main-group effects follow the skill's own target group, and the others are sent to
			// the opposite side.
			if (effect.isMainGroup == true)
			{
				return _CheckMainTarget(targetCharacter, skill, effect, targetIndex, includeSubParemeters);
			}

			return _CheckAnotherSideTarget(targetCharacter, skill, effect, targetIndex, includeSubParemeters);
		}
		
		/// <summary>
		/// SideEffectを除いたスキルが対象としているメインターゲットかどうかを確認する
		/// </summary>
		private static bool _CheckMainTarget(BattleCharacterInfo targetCharacter, BattleCharacterSkillInfo skill, BattleCharacterSkillEffectInfo effect, int targetIndex, bool includeSubParemeters)
		{
			// The CharacterSituation built here sets only the character, so its HP fields stay 0.
			return _CheckMainTarget(
				new CharacterSituation(targetCharacter),
				skill,
				effect,
				targetIndex,
				includeSubParemeters);
		}

		/// <summary>
		/// The target group is judged from the skill user's playerIndex: USER needs the same side,
		/// ENEMY the other side, and ALL either. The category check then uses the given target
		/// index.
		/// </summary>
		private static bool _CheckMainTarget(
			CharacterSituation targetCharacter,
			BattleCharacterSkillInfo skill,
			BattleCharacterSkillEffectInfo effect,
			int targetIndex,
			bool includeSubParemeters)
		{
			if(NullSafe.HasNullWithWarning(
				"AttachEffectManager.CheckTarget ", targetCharacter, effect) == true)
			{
				return false;
			}
			
			// Effects outside the main group are refused here; they belong to
			// _CheckAnotherSideTarget.
			if(effect.isMainGroup == false)
			{
				return false;
			}
			switch(skill.target)
			{
				case BattleTargetGroup.NONE:	return false;
				case BattleTargetGroup.USER:	if(targetCharacter.character.playerIndex != skill.character.playerIndex) return false;	break;
				case BattleTargetGroup.ENEMY:	if(targetCharacter.character.playerIndex == skill.character.playerIndex) return false;	break;
				case BattleTargetGroup.ALL:		break;
				default:
					// An unknown target group is logged and never matches.
					LoggerManager.logger.LogError("Game", "invalid skill target type " + skill.target);
					return false;
			}

			return _CheckTargetCategory(targetCharacter, effect, targetIndex, includeSubParemeters);
		}

		/// <summary>
		/// SideEffectを除いた、スキルの対象となるが、メインのターゲットからは決められていない側のターゲットを確認する
		/// </summary>
		private static bool _CheckAnotherSideTarget(BattleCharacterInfo targetCharacter, BattleCharacterSkillInfo skill, BattleCharacterSkillEffectInfo effect, int targetIndex, bool includeSubParemeters)
		{
			return _CheckAnotherSideTarget(new CharacterSituation(targetCharacter), skill, effect, targetIndex, includeSubParemeters);
		}

		/// <summary>
		/// The group test is the reverse of the main check. For a USER skill the side effect lands
		/// on the other side, and for an ENEMY skill it lands on the user's side.
		/// </summary>
		private static bool _CheckAnotherSideTarget(CharacterSituation targetCharacter, BattleCharacterSkillInfo skill, BattleCharacterSkillEffectInfo effect, int targetIndex, bool includeSubParemeters)
		{
			if(NullSafe.HasNullWithWarning(
				"AttachEffectManager.CheckTarget ", targetCharacter, effect) == true)
			{
				return false;
			}
			
			if(effect.isMainGroup == true)
			{
				return false;
			}

			// 対象違いであるのなら、判定も何も関係ない
			switch(skill.target)
			{
				case BattleTargetGroup.NONE:	return false;
				case BattleTargetGroup.USER:	if(targetCharacter.character.playerIndex == skill.character.playerIndex) return false;	break;
				case BattleTargetGroup.ENEMY:	if(targetCharacter.character.playerIndex != skill.character.playerIndex) return false;	break;
				case BattleTargetGroup.ALL:		break;
				default:
					LoggerManager.logger.LogError("Game", "invalid skill target type " + skill.target);
					return false;
			}
			
			// For a single-target side effect, the index compared is the skill user's own index,
			// not the selected target's.
			int realTargetIndex = effect.target == BattleTargetType.ONE ? skill.character.index : targetIndex;
			
			return _CheckTargetCategory(targetCharacter, effect, realTargetIndex, includeSubParemeters);
		}

		/// <summary>
		/// メインターゲット情報かサブターゲット情報かを判定し対象が存在するかを確認する
		/// </summary>
		private static bool _CheckTargetCategory(CharacterSituation targetCharacter, BattleCharacterSkillEffectInfo effect, int targetIndex, bool includeSubParemeters)
		{
			// A missing situation or effect means there is no target, so the result is false.
			if(targetCharacter == null || effect == null)
			{
				// 対象自体が存在していない
				return false;
			}

			// 死亡状態の対象可不可を確認する
			if(targetCharacter.character.isDie == true && EffectTypeManager.IsDeadTargetEffect(effect.type) == false)
			{
				// A dead character accepts only dead-target effects.
				return false;
			}
			
			// 生存状態の対象可不可を確認する
			if(targetCharacter.character.isAlive == true && EffectTypeManager.IsDeadTargetEffect(effect.type) == true)
			{
				// A living character refuses dead-target effects, so those reach only the dead.
				return false;
			}
			
			switch(effect.target)
			{
				case BattleTargetType.NONE:		return false;
				// ONE matches the single character whose index equals the index passed in.
				case BattleTargetType.ONE:		return (targetCharacter.character.index == targetIndex);
				
				case BattleTargetType.ALL:		return true;
				// The colour target types match on attribute, looking at sub-parameter attributes
				// only when includeSubParemeters is set.
				case BattleTargetType.RED:		return _CheckAttributes(targetCharacter.character, Attribute.RED, includeSubParemeters);
				case BattleTargetType.BLUE:		return _CheckAttributes(targetCharacter.character, Attribute.BLUE, includeSubParemeters);
				case BattleTargetType.GREEN:	return _CheckAttributes(targetCharacter.character, Attribute.GREEN, includeSubParemeters);
				case BattleTargetType.WHITE:	return _CheckAttributes(targetCharacter.character, Attribute.WHITE, includeSubParemeters);
				case BattleTargetType.BLACK:	return _CheckAttributes(targetCharacter.character, Attribute.BLACK, includeSubParemeters);
				
				// HP_LESS compares the situation's currentHpAsc field and passes only when it is
				// strictly below registerLimit.
				case BattleTargetType.HP_LESS:	return targetCharacter.currentHpAsc < effect.registerLimit;

				default:
					// Any target type not listed never matches.
					return false;
			}
		}
		
		/// <summary>
		/// キャラクターの属性情報がAttributeと一致しているかを確認する
		/// </summary>
		private static bool _CheckAttributes(BattleCharacterInfo character, Attribute attr, bool includeSubParemeters)
		{
			// The main attribute is tried first, and a match returns at once.
			if (character.mainAttribute == attr)
			{
				return true;
			}
			
			// Sub parameters are searched only on request, and a null list is treated as having
			// none.
			if(includeSubParemeters == true && character.subParameters != null)
			{
				foreach (var param in character.subParameters)
				{
					if (param.attribute == attr)
					{
						return true;
					}
				}
			}
			
			return false;
		}

		/// <summary>
		/// スキルに必要な発動属性が存在するか判定する
		/// </summary>
		public static bool CanSelectSkillTarget(BattleCharacterInfo targetCharacter, BattleCharacterSkillInfo skill)
		{
			// A target is selectable if at least one effect of the skill accepts it.
			if(NullSafe.HasNullWithWarning("AttachEffectManager.IsEffectiveSkill ", targetCharacter, skill))
			{
				return false;
			}
			
			int effectCount = skill.effects.Count;
			for(int i = 0 ; i < effectCount ; i++)
			{
				if(CanSelectSkillTarget(targetCharacter, skill, skill.effects[i]))
				{
					return true;
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// スキルのエフェクト情報に対し有効な対象か確認する
		/// </summary>
		public static bool CanSelectSkillTarget(
			BattleCharacterInfo targetCharacter,
			BattleCharacterSkillInfo skill,
			BattleCharacterSkillEffectInfo effect)
		{
			if(NullSafe.HasNullWithWarning(
				"AttachEffectManager.IsEffectiveSkill ", targetCharacter, skill, effect))
			{
				return false;
			}

			// どちらかしか対象に取らないので、その判別
			var executor = skill.character;
			// A skill with no owner cannot be judged by side, so it is logged and refused.
			if(executor == null)
			{
				Debug.LogError("executor == null");
				return false;
			}

			// The side test here covers only ENEMY and USER. Any other group passes on to the
			// dead, alive and main-target checks.
			if(skill.target == BattleTargetGroup.ENEMY)
			{
				if(executor.playerIndex == targetCharacter.playerIndex)
				{
					return false;
				}
			}
			else if(skill.target == BattleTargetGroup.USER)
			{
				if(executor.playerIndex != targetCharacter.playerIndex)
				{
					return false;
				}
			}
			
			// スキルが死亡状態を対象に取るのかを確認する
			// （メインのみであり、大元の効果はサイドエフェクトの効果を許容してしまうため、サイドエフェクトの効果は考慮しない）
			if(targetCharacter.isDie == true)
			{
				// Selection uses the skill's own allowDeadTarget and allowAliveTarget flags, not
				// the per-effect dead-target types.
				if(skill.allowDeadTarget == false)
				{
					return false;
				}
			}
			else 
			{
				if(skill.allowAliveTarget == false)
				{
					return false;
				}
			}
			
			// Passing the target's own index makes a ONE effect always match by index.
			// includeSubParemeters is false, so colour targets look only at the main attribute.
			return _CheckMainTarget(
				targetCharacter,
				skill,
				effect,
				targetCharacter.index,
				false);
		}
		
		/// <summary>
		/// スキルの対象として対象を選択することが可能かどうかを確認する
		/// </summary>
		public static bool HasEffectiveTarget(BattleCharacterSkillInfo skill, ICollection<BattleCharacterInfo> characterList)
		{
			// Null input or an empty list means there is no target. Otherwise the loop stops at
			// the first selectable character.
			if(skill == null || characterList == null || characterList.Count == 0)
			{
				return false;
			}
			
			foreach(BattleCharacterInfo target in characterList)
			{
				if(CanSelectSkillTarget(target, skill))
				{
					return true;
				}
			}
			
			return false;
		}

		/// <summary>
		/// スキルの対象として選択できる対象リストを抜粋しコレクションに割り当てる
		/// </summary>
		public static List<BattleCharacterInfo> FindSelectableTarget(BattleCharacterSkillInfo skill, List<BattleCharacterInfo> characterList)
		{
			// The list is created first, so bad input still returns an empty list.
			var result = new List<BattleCharacterInfo>();

			if(skill == null || characterList == null || characterList.Count == 0)
			{
				return result;
			}
			
			// 対象となるキャラを列挙する
			var characterLength = characterList.Count;
			for(int characterIndex = 0 ; characterIndex < characterLength ; characterIndex++)
			{
				// Selected characters keep the order they had in characterList.
				if(CanSelectSkillTarget(characterList[characterIndex], skill))
				{
					result.Add(characterList[characterIndex]);
				}
			}
			
			return result;
		}

		/// <summary>
		/// スキルの対象として選択できる対象リストを抜粋しコレクションに割り当てる
		/// </summary>
		public static List<BattleCharacterInfo> FindSelectableTarget(
			BattleCharacterSkillInfo skill,
			BattleCharacterSkillEffectInfo skillEffect,
			List<BattleCharacterInfo> characterList)
		{
			// Only the effect and the list are checked here; the skill is checked inside
			// CanSelectSkillTarget for each character.
			if(skillEffect == null || characterList == null)
			{
				return new List<BattleCharacterInfo>();
			}

			var result = new List<BattleCharacterInfo>();
			var characterLength = characterList.Count;
			for(int characterIndex = 0 ; characterIndex < characterLength ; characterIndex++)
			{
				if(CanSelectSkillTarget(characterList[characterIndex], skill, skillEffect))
				{
					result.Add(characterList[characterIndex]);
				}
			}

			return result;
		}

		/// <summary>
		/// 付与ステータスの成功可能性を算出
		/// </summary>
		public static float CalculateProbability(
			AttachEffectBase.EffectFlag effectFlag,
			AttachEffectInfo effect,
			AttachEffectTempData temp,
			bool ignoreDexEvaAdjustment)
		{
			// Without effect info the chance is 0.
			if(effect == null)
			{
				Debug.LogError("effect == null");
				return 0.0f;
			}
			if(temp == null)
			{
				Debug.LogError("temp == null");
				// Without battle context the raw probability is returned with no correction.
				return effect.probability;
			}
			TempStatus runner = temp.runCharacter;
			TempStatus target = temp.targetCharacter;
			if(runner == null || target == null)
			{
				Debug.LogError("(runner == null) || (target == null)");
				return effect.probability;
			}
			
			// The base chance is the effect's probability; the corrections below are added to it
			// and subtracted from it in the same units.
			int baseProbability = effect.probability;

			// 行動補正
			float dexterityCorrectionValue = 0.0f;
			float evasionCorrectionValue = 0.0f;
			{
				// ignoreDexEvaAdjustment turns off both the dexterity and the evasion correction.
				if(ignoreDexEvaAdjustment == false)
				{
					if(runner != null)
					{
						// The dexterity correction applies only when the effect's group is not
						// USER. It is the runner's dexterity above the base unit, times the
						// calibration percent over 100. If the base unit were 100 and the
						// calibration 50, dexterity 120 would add 10.
						if(effect.groupType != BattleTargetGroup.USER)
						{
							dexterityCorrectionValue =
								((runner.mainDexterity - BattleParameter.ATTACH_EFFECT_ACCURACY_BASE_UNIT_DEXTERITY)
									* BattleParameter.ATTACH_EFFECT_ACCURACY_DEXTERITY_CALIBRATION_PERCENT / 100.0f);
						}
					}
					// The evasion correction is subtracted only when the runner and the target are
					// on different sides.
					if(runner.baseCharacter.playerIndex != target.baseCharacter.playerIndex)
					{
						evasionCorrectionValue =
							((target.mainEvasion - BattleParameter.ATTACH_EFFECT_ACCURACY_BASE_UNIT_EVASION)
								* BattleParameter.ATTACH_EFFECT_ACCURACY_EVASION_CALIBRATION_PERCENT / 100.0f);
					}
				}
			}

			float attributeFluctuation = 0.0f;
			
			// Attribute compatibility shifts the chance only between opposite sides.
			if(runner.baseCharacter.playerIndex != target.baseCharacter.playerIndex)
			{
				Compatibility compatibility = BattleUtility.GetCompatibility(temp.battleType, runner.baseCharacter, target.baseCharacter);
				if(compatibility == Compatibility.GOOD)
				{
					attributeFluctuation = BattleParameter.ADVANTAGE_ATTRIBUTE_EFFECT_PROBABILITY_FLUCTUATION;
				}
				else if(compatibility == Compatibility.BAD)
				{
					attributeFluctuation = -1.0f * BattleParameter.DISADVANTAGE_ATTRIBUTE_EFFECT_PROBABILITY_FLUCTUATION;	// float なのでマイナス
				}
			}

			// アンチステータスを取得
			float antiSpeciality = GetAntiAlimentSpeciality(target, effectFlag) / 100.0f;	// 割合へ

			// 最終値を算出
			float rate = (baseProbability + attributeFluctuation + dexterityCorrectionValue - evasionCorrectionValue) * (1.0f - antiSpeciality);
			
			// rate = (base + attribute + dexterity - evasion) * (1 - anti / 100). Base 50, +10,
			// +10 and -5 give 65, and 20 percent resistance makes that 52. The result is not
			// clamped, so it can fall below 0 or rise above 100.
			return rate;
		}

		/// <summary>
		/// パラメータ情報に直接FlagEnumを渡すことで、状態異常への耐性を確認する
		/// </summary>
		public static int GetAntiAlimentSpeciality(TempStatus characterParameter, AttachEffectBase.EffectFlag singleAlimentFlag)
		{
			// Missing parameters or speciality give 0 resistance.
			if(characterParameter == null || characterParameter.speciality == null)
			{
				Debug.LogError("(characterParameter == null) || (characterParameter.speciality == null)");
				return 0;
			}

			// The switch matches exact values, so a combined flag goes to default. The five
			// ailments add the general antiStateProbability to their own resistance, while
			// WEAKENING and ENHANCE use only their own.
			switch(singleAlimentFlag)
			{
				case AttachEffectBase.EffectFlag.NONE:		return 0;
				case AttachEffectBase.EffectFlag.STOP:		return characterParameter.speciality.antiStopProbability + characterParameter.speciality.antiStateProbability;
				case AttachEffectBase.EffectFlag.POISON:	return characterParameter.speciality.antiPoisonProbability + characterParameter.speciality.antiStateProbability;
				case AttachEffectBase.EffectFlag.DARKNESS:	return characterParameter.speciality.antiDarknessProbability + characterParameter.speciality.antiStateProbability;
				case AttachEffectBase.EffectFlag.CONFUSION:	return characterParameter.speciality.antiConfusionProbability + characterParameter.speciality.antiStateProbability;
				case AttachEffectBase.EffectFlag.SLEEP:		return characterParameter.speciality.antiSleepProbability + characterParameter.speciality.antiStateProbability;
				case AttachEffectBase.EffectFlag.WEAKENING:	return characterParameter.speciality.antiWeakeningProbability;
				case AttachEffectBase.EffectFlag.ENHANCE:	return characterParameter.speciality.antiStrongProbability;
				
				default:
					// Only a combined or unknown value that contains a STATUS_AILMENT bit is
					// logged, together with each flag ToList gives. Every value that reaches
					// default returns 0.
					if((singleAlimentFlag & AttachEffectBase.EffectFlag.STATUS_AILMENT) != 0)
					{
						Debug.LogError("invalid effect flag !! " + singleAlimentFlag);
						singleAlimentFlag.ToList().ForEach((AttachEffectBase.EffectFlag flag) =>
						{
							Debug.LogError(flag);
						});
					}
					return 0;
			}
		}
		
		/// <summary>
		/// 完全単体でのFlagEnumから、耐性解除に必要なエフェクトタイプを取得する
		/// </summary>
		public static AttachEffectType? GetAntiAilmentEffectType(AttachEffectBase.EffectFlag singleAilmentFlag)
		{
			// Only the five single ailment flags map to a resistance-up effect type; anything else
			// gives null.
			switch(singleAilmentFlag)
			{
				case AttachEffectBase.EffectFlag.STOP:		return AttachEffectType.PARALYS_DEF_UP;
				case AttachEffectBase.EffectFlag.POISON:	return AttachEffectType.POISON_DEF_UP;
				case AttachEffectBase.EffectFlag.DARKNESS:	return AttachEffectType.DARKNESS_DEF_UP;
				case AttachEffectBase.EffectFlag.CONFUSION:	return AttachEffectType.CONFUSION_DEF_UP;
				case AttachEffectBase.EffectFlag.SLEEP:		return AttachEffectType.SLEEP_DEF_UP;
				default:									return null;	// null は無効
			}
		}

		/// <summary>
		/// 属性からMoonBuffの属性抵抗性を取得
		/// </summary>
		public static int GetAttributeDefenseSpeciality(TempStatus characterParameter, Attribute attackerAttribute)
		{
			// Missing parameters or speciality give 0 attribute defense, so the damage is not
			// reduced.
			if(characterParameter == null || characterParameter.speciality == null)
			{
				Debug.LogError("(characterParameter == null) || (characterParameter.speciality == null)");
				return 0;
			}

			// Each attacker attribute reads one moon defense: WHITE reads fullMoonDefense and
			// BLACK reads newMoonDefense. An unknown attribute gives 0.
			switch(attackerAttribute)
			{
				case GameEnum.Attribute.RED:	return characterParameter.speciality.redMoonDefense;
				case GameEnum.Attribute.BLUE:	return characterParameter.speciality.blueMoonDefense;
				case GameEnum.Attribute.GREEN:	return characterParameter.speciality.greenMoonDefense;
				case GameEnum.Attribute.WHITE:	return characterParameter.speciality.fullMoonDefense;
				case GameEnum.Attribute.BLACK:	return characterParameter.speciality.newMoonDefense;
				default:						return 0;
			}
		}
		
		/// <summary>
		/// 効果情報を渡すことで、適用される Idle モーション情報を算出する
		/// </summary>
		/// <param name="info">キャラのバトル情報</param>
		/// <returns>モーション情報</returns>
		public static BattleResourceManager.CharacterMotionType SelectIdleMotion(BattleCharacterInfo info)
		{
			// A null character falls back to the plain IDLE motion.
			return ((info == null) ? BattleResourceManager.CharacterMotionType.IDLE : SelectIdleMotion(info.attachEffects));
		}

		/// <summary>
		/// 効果情報を渡すことで、適用される Idle モーション情報を算出する
		/// </summary>
		/// <param name="effects">キャラの持つ効果リスト</param>
		/// <returns>モーション情報</returns>
		public static BattleResourceManager.CharacterMotionType SelectIdleMotion(ICollection<AttachEffectBase> effects)
		{
			// With no effects there is nothing to override, so IDLE is used.
			if(Utility.IsNullOrEmpty<AttachEffectBase>(effects))
			{
				return BattleResourceManager.CharacterMotionType.IDLE;
			}
			
			// 全エフェクトを走査し効果 Idle を探す
			foreach(var effect in effects)
			{
				// The first effect in collection order that returns something other than IDLE
				// wins, and later effects are not asked.
				var motion = effect.GetOverrideIdleMotion();
				if(motion != BattleResourceManager.CharacterMotionType.IDLE)
				{
					return motion;
				}
			}
			
			return BattleResourceManager.CharacterMotionType.IDLE;
		}
		
		/// <summary>
		/// アイドルエフェクト情報一覧を取得する
		/// </summary>
		/// <param name="info">キャラのバトル情報</param>
		/// <returns>エフェクトアセット名一覧</returns>
		public static List<string> CollectIdleEffectList(BattleCharacterInfo info)
		{
			// A dead or missing character shows no idle effects.
			if((info == null) || info.isDie)
			{
				return new List<string>(0);
			}
			ReadOnlyCollection<AttachEffectBase> attachEffect = info.attachEffects;
			if(attachEffect == null)
			{
				return new List<string>(0);
			}
			
			var list = new List<string>();
			
			// 継続効果を走査
			foreach(var effect in attachEffect)
			{
				// Permanent effects are left out, so only temporary effects add visuals.
				if(effect.isPermanent == true)
				{
					continue;  // 恒久的なエフェクト、状態補正の属性などなどは除去
				}
				
				string IdleEffect = effect.GetIdleEffect();
				// Effects without an idle asset name are skipped. Duplicate names from several
				// effects are all kept.
				if(string.IsNullOrEmpty(IdleEffect) == true)
				{
					continue;
				}
				
				list.Add(IdleEffect);
			}
			
			return list;
		}

		
		/// <summary>
		/// 付与た情報からローカライズベース文字列を返す
		/// </summary>
		public static string GetAttachResultLocalizeBase(AttachEffectType type, int value, int rank)
		{
			// For the up-type effects, the sign of value picks the _up or _down key, and 0 gives
			// an empty string. rank is read only by POISON, and unlisted types also give an empty
			// string.
			switch(type)
			{
				case AttachEffectType.ATK_UP:			return _CreateUpOrDownEffectString("game.attach_effect_type.attack", value);
				case AttachEffectType.DEF_UP:			return _CreateUpOrDownEffectString("game.attach_effect_type.defense", value);
				case AttachEffectType.SPD_UP:			return _CreateUpOrDownEffectString("game.attach_effect_type.speed", value);
				case AttachEffectType.DEX_UP:			return _CreateUpOrDownEffectString("game.attach_effect_type.dexterity", value);
				case AttachEffectType.EVA_UP:			return _CreateUpOrDownEffectString("game.attach_effect_type.evasion", value);
				case AttachEffectType.BLUE_DEF_UP:		return _CreateUpOrDownEffectString("game.attach_effect_type.blue_moon_defense", value);
				case AttachEffectType.GREEN_DEF_UP:		return _CreateUpOrDownEffectString("game.attach_effect_type.green_moon_defense", value);
				case AttachEffectType.RED_DEF_UP:		return _CreateUpOrDownEffectString("game.attach_effect_type.red_moon_defense", value);
				case AttachEffectType.WHITE_DEF_UP:		return _CreateUpOrDownEffectString("game.attach_effect_type.white_moon_defense", value);
				case AttachEffectType.BLACK_DEF_UP:		return _CreateUpOrDownEffectString("game.attach_effect_type.black_moon_defense", value);
				case AttachEffectType.BLUE_ATK_UP:		return _CreateUpOrDownEffectString("game.attach_effect_type.blue_moon_atk", value);
				case AttachEffectType.RED_ATK_UP:		return _CreateUpOrDownEffectString("game.attach_effect_type.red_moon_atk", value);
				case AttachEffectType.GREEN_ATK_UP:		return _CreateUpOrDownEffectString("game.attach_effect_type.green_moon_atk", value);
				case AttachEffectType.WHITE_ATK_UP:		return _CreateUpOrDownEffectString("game.attach_effect_type.white_moon_atk", value);
				case AttachEffectType.BLACK_ATK_UP:		return _CreateUpOrDownEffectString("game.attach_effect_type.black_moon_atk", value);

				// Rank 0 gives poison_1 and rank 5 gives poison_2, because the clamp keeps the
				// suffix at 1 or 2.
				case AttachEffectType.POISON:			return string.Format("game.attach_effect_type.poison_{0}", Mathf.Clamp(rank, 1, 2));	// 1 - 2 の範囲に収める
				case AttachEffectType.PARALYS:			return "game.attach_effect_type.stop";
				case AttachEffectType.DARKNESS:			return "game.attach_effect_type.darkness";
				case AttachEffectType.CONFUSION:		return "game.attach_effect_type.confusion";
				case AttachEffectType.SLEEP:			return "game.attach_effect_type.sleep";
				case AttachEffectType.ANTI_WEAKENING:	return "game.attach_effect_type.anti_weakening";
				case AttachEffectType.ANTI_WEAKENING_UP:return "game.attach_effect_type.anti_weakening_up";
				case AttachEffectType.ANTI_STRONG_UP:	return "game.attach_effect_type.anti_strong_up";
				case AttachEffectType.ANTI_STATE_ABNORMAL:	return "game.attach_effect_type.anti_state_abnormal";
				// UI上属性は関係ないので、ローカライズを統一
				case AttachEffectType.BLACK_IMPREGNABLE:
				case AttachEffectType.BLUE_IMPREGNABLE:
				case AttachEffectType.GREEN_IMPREGNABLE:
				case AttachEffectType.IMPREGNABLE:
				case AttachEffectType.PERFECT_IMPREGNABLE:
				case AttachEffectType.RED_IMPREGNABLE:
				case AttachEffectType.WHITE_IMPREGNABLE:			return "game.attach_effect_type.impregnable";	
				case AttachEffectType.DEF_IGNORE:					return "game.attach_effect_type.defense_ignore";
				case AttachEffectType.ANTI_DAMAGE:					return "game.attach_effect_type.anti_damage";
				case AttachEffectType.PREEMPTIVE_ATTACK:			return "game.attach_effect_type.preemptive_attack";
				default:
					return string.Empty;
			}
		}
		
		/// <summary>
		/// アップ系・ダウン系の効果をローカライズ用の文字列を生成する
		/// </summary>
		private static string _CreateUpOrDownEffectString(string text, int upOrDownValue)
		{
			// The suffix follows the sign only; the size of the value does not change the key.
			if(upOrDownValue > 0)
			{
				return text + "_up";
			}
			if(upOrDownValue < 0)
			{
				return text + "_down";
			}
			return string.Empty;
		}


		/// <summary>
		/// HP回復系かを確認する
		/// </summary>
		public static bool IsHPRecoverType(AttachEffectType type)
		{
			// This passes straight to EffectTypeManager.
			return EffectTypeManager.IsHPRecoverType(type);
		}
		
		
		/// <summary>
		/// 能力低下回復系に直接タイプを渡し、継続効果回復系かを確認
		/// </summary>
		public static bool IsNegativeEffectReleaseType(AttachEffectType type)
		{
			// This passes straight to EffectTypeManager.
			return EffectTypeManager.IsNegativeEffectReleaseType(type);
		}
		
		/// <summary>
		/// BasicInfo に直接渡すことでバフかどうかを確認
		/// </summary>
		public static bool IsBuff(AttachEffectBase attachEffect)
		{
			// No effect is not a buff.
			if(attachEffect == null)
			{
				return false;
			}
			
			// The effect's signedRank supplies the sign used for parameter types.
			return IsBuff(attachEffect.sourceType, attachEffect.signedRank);
		}
		
		/// <summary>
		/// タイプと値を渡すことで、適用された効果がバフ系かどうかを確認
		/// </summary>
		public static bool IsBuff(AttachEffectType flag, int effectValue)
		{
			// 基本ステータス効果であるのなら、正ならバフ
			if(EffectTypeManager.IsParameterEnhanceType(flag) == true)
			{
				// For parameter types the sign decides: a positive value is a buff, and 0 is
				// neither buff nor debuff.
				return (effectValue > 0);
			}

			// The listed types count as buffs whatever their value; any other type is not a buff.
			switch(flag)
			{
				case AttachEffectType.ANTI_DAMAGE:
				case AttachEffectType.ANTI_STATE_ABNORMAL:		// 耐性系はバフ	
				case AttachEffectType.ANTI_WEAKENING:	
				case AttachEffectType.ANTI_WEAKENING_UP:	
				case AttachEffectType.ATK_UP_BY_STATE_ABNORMAL: // 状態異常バフ（発動条件があれども、バフ行為）
				case AttachEffectType.BLACK_IMPREGNABLE:		// 全部ダメージカット
				case AttachEffectType.BLUE_IMPREGNABLE:
				case AttachEffectType.DEF_IGNORE:
				case AttachEffectType.GREEN_IMPREGNABLE:
				case AttachEffectType.IMPREGNABLE:
				case AttachEffectType.PERFECT_IMPREGNABLE:
				case AttachEffectType.PREEMPTIVE_ATTACK:		// 先制攻撃は通常より早く動くことが出来るため利点
				case AttachEffectType.RED_IMPREGNABLE:
				case AttachEffectType.WHITE_IMPREGNABLE:		
				{
					return true;
				}
			}
			
			return false;
		}

		/// <summary>
		/// BasicInfo に直接渡すことでデバフかどうかを確認
		/// </summary>
		public static bool IsDebuff(AttachEffectBase attachEffect)
		{
			// No effect is not a debuff.
			if(attachEffect == null)
			{
				return false;
			}
			
			// Like IsBuff, this reads signedRank for the sign.
			return IsDebuff(attachEffect.sourceType, attachEffect.signedRank);
		}
		
		/// <summary>
		/// タイプと値を渡すことで、適用された効果がデバフ系かどうかを確認
		/// </summary>
		public static bool IsDebuff(AttachEffectType flag, int effectValue)
		{
			// 基本ステータス効果であるのなら、負ならデバフ
			if(EffectTypeManager.IsParameterEnhanceType(flag) == true)
			{
				// For parameter types a negative value is a debuff.
				return (effectValue < 0);
			}

			// The IMPREGNABLE types are listed here and in IsBuff, so for them IsBuff and IsDebuff
			// both return true.
			switch(flag)
			{
				case AttachEffectType.BLACK_IMPREGNABLE:	// 全部ダメージカット
				case AttachEffectType.BLUE_IMPREGNABLE:
				case AttachEffectType.GREEN_IMPREGNABLE:
				case AttachEffectType.IMPREGNABLE:
				case AttachEffectType.ANTI_STRONG_UP:		// 強化弱化つまりはネガティブな効果
				case AttachEffectType.PERFECT_IMPREGNABLE:
				case AttachEffectType.RED_IMPREGNABLE:
				case AttachEffectType.WHITE_IMPREGNABLE:
				{
					return true;
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// 状態異常かを判定するメソッド
		/// </summary>
		public static bool IsAilment(AttachEffectType flag)
		{
			// Only these five types count as ailments; every other type returns false.
			switch(flag)
			{
				case AttachEffectType.CONFUSION:
				case AttachEffectType.DARKNESS:
				case AttachEffectType.PARALYS:
				case AttachEffectType.POISON:
				case AttachEffectType.SLEEP:
					return true;
		
				default:
					break;
			}

			return false;
		}

		/// <summary>
		/// ダメージを軽減する効果かどうかを判定する
		/// </summary>
		public static bool IsDamageCut(AttachEffectType type, int value)
		{
			// A negative value never counts as a damage cut, even for an IMPREGNABLE type.
			if(value < 0)
			{
				return false;
			}
			
			switch(type)
			{
				case AttachEffectType.BLACK_IMPREGNABLE:
				case AttachEffectType.BLUE_IMPREGNABLE:
				case AttachEffectType.GREEN_IMPREGNABLE:
				case AttachEffectType.IMPREGNABLE:
				case AttachEffectType.PERFECT_IMPREGNABLE:
				case AttachEffectType.RED_IMPREGNABLE:
				case AttachEffectType.WHITE_IMPREGNABLE:
					return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// 広範囲対象かどうかを確認する
		/// </summary>
		public static bool IsWideRangeSkill(BattleCharacterSkillInfo skill)
		{
			// A skill or effect list that is missing is not wide range.
			if(skill == null || skill.effects == null)
			{
				return false;
			}

			foreach(var effect in skill.effects)
			{
				if(effect == null || effect.isMainGroup == false)
				{
					continue;
				}
				// Any main-group effect whose target is not NONE or ONE, such as ALL, a colour or
				// HP_LESS, makes the skill wide range. Side effects are ignored.
				if(effect.target == BattleTargetType.NONE || effect.target == BattleTargetType.ONE)
				{
					continue;
				}

				return true;
			}

			return false;
		}


		/// <summary>
		/// 遅れて処理する効果かどうかを確認する
		/// </summary>
		public static bool IsDelayEffect(AttachEffectBase attachEffect)
		{
			// Ailments, debuffs and the parameter-release types are handled late. Note that the
			// debuff test here uses signedEffectValue, while IsDebuff(AttachEffectBase) uses
			// signedRank.
			if(IsAilment(attachEffect.sourceType))
			{
				return true;
			}
			if(IsDebuff(attachEffect.sourceType, attachEffect.signedEffectValue))
			{
				return true;
			}
			// キャラに利き、少し遅れてからの処理であるためPostにして良い
			if(attachEffect.sourceType == AttachEffectType.PARAMETER_UP_RELEASE ||
			   attachEffect.sourceType == AttachEffectType.PARAMETER_UP_RELEASE_ALL)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Pairs a character with HP values for target checks. The constructor sets only the
		/// character, so the HP fields are 0 until assigned, and characterIndex reads through
		/// character.
		/// </summary>
		public class CharacterSituation
		{
			public BattleCharacterInfo character;
			public int currentHpDisc;
			public int currentHpAsc;

			public int characterIndex { get{ return character.index; }}

			public CharacterSituation(BattleCharacterInfo character)
			{
				this.character = character;
			}
		}
	}
}
