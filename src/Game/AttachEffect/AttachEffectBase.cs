/*
 * Defines the common contract for effects attached to battle characters. Each instance wraps an
 * AttachEffectInfo set through SetEffectInfo and exposes its value, rank, turn and use-count state
 * through read-only properties. Subclasses choose an EffectFlag and decide in IsWakeUpTiming and
 * IsReduceUseCount which callback types they react to. They override the empty hooks such as
 * OnTurnBegin, PreAttack, Attack and OnDefense to change the data carried by AttachEffectTempData.
 * ValueCondition turns the stored value and cap into an integer against a base range.
 * ExecutionSorter orders effects by executionOrder, which defaults to the numeric flag value, and
 * all turn, use-count and destroy changes go to the wrapped info.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;
using GameLog = Game.Log.BattleStringUtility;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Game.AttachEffect
{
    public abstract class AttachEffectBase
    {
        public enum AttachEffectCallbackType
        {
            NONE = 0,
            TURN_BEGIN = 1,
            TURN_END = 2,
            PRE_ATTACK = 3,
            ATTACK = 4,
            POST_ATTACK = 5,
            DEFENSE = 6,
            PRE_COUNT_TIME = 7,
        }

        #region BitShift

        /// <summary>
        /// Bit positions behind EffectFlag; each flag is 1 shifted by its position, e.g. POISON is
        /// 1 &lt;&lt; 9 = 512, so a new flag needs an unused position here.
        /// </summary>
        private enum BitShift
        {
            ENHANCE = 0,
            ANTI_WEAKENING = 1,
            WEAKENING = 2,
            DEFENCE_IGNORE = 3,
            RESURRECTION = 4,
            PARALYS = 5,
            SLEEP = 6,
            DARKNESS = 7,
            CONFUSION = 8,
            POISON = 9,
            ATTACK = 10,
        }

        #endregion // BitShift

        /// <summary>
        /// 効果フラグです。
        /// </summary>
        [Flags]
        public enum EffectFlag
        {
            NONE = 0,
            ENHANCE = 1 << (int)BitShift.ENHANCE, // Spec: 強化（数値で増量されるものでありステートで付与されるものはdebuffを使用）
            ANTI_WEAKENING = 1 << (int)BitShift.ANTI_WEAKENING, // Spec: デバフ効果耐性
            WEAKENING = 1 << (int)BitShift.WEAKENING, // Spec: 弱体化（数値で減量されるものでありステートで付与されるものはconditionを使用）
            DEFENCE_IGNORE = 1 << (int)BitShift.DEFENCE_IGNORE, // Spec: 防御無視
            RESURRECTION = 1 << (int)BitShift.RESURRECTION, // Spec: リザレクション
            /// <summary>
            /// STOP takes the PARALYS bit position; there is no separate flag named PARALYS.
            /// </summary>
            STOP = 1 << (int)BitShift.PARALYS, // Spec: スタン/Stop/Stun/Paralys
            SLEEP = 1 << (int)BitShift.SLEEP, // Spec: 睡眠/Sleep
            DARKNESS = 1 << (int)BitShift.DARKNESS, // Spec: 暗闇/Darkness/Blind
            CONFUSION = 1 << (int)BitShift.CONFUSION, // Spec: 混乱/Confusion
            POISON = 1 << (int)BitShift.POISON, // Spec: 毒/Poison
            ATTACK = 1 << (int)BitShift.ATTACK, // Spec: 攻撃を防ぐ（範囲指定だと味方のみ）
            /// <summary>
            /// Combining the five ailment bits lets one mask test, such as a release flag, match
            /// any of them.
            /// </summary>
            STATUS_AILMENT = STOP | SLEEP | DARKNESS | CONFUSION | POISON, // Spec: 状態異常
        }

        /// <summary>
        /// Outcome of one hit handed to OnDefense; its defensedDamage is the value the default
        /// OnDefense and Sleep pass on.
        /// </summary>
        public class AttackResult
        {
            /// <summary>
            /// ミスフラグです。
            /// </summary>
            /// <value><c>true</c> if is miss; otherwise, <c>false</c>.</value>
            public bool isMiss
            {
                get;
                set;
            }

            /// <summary>
            /// クリティカルフラグです
            /// </summary>
            public bool isCritical
            {
                get;
                set;
            }

            public bool isBlocked
            {
                get;
                set;
            }

            public int plainDamage
            {
                get;
                set;
            }

            public int defensedDamage
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Snapshot of an effect's value and cap, built by CreateValueCondition, that turns them
        /// into an integer amount against a base range.
        /// </summary>
        public struct ValueCondition
        {
            public int value;
            public GameEnum.SkillEffectValueType valueType;
            public int valueCap;
            public GameEnum.SkillEffectValueCapType valueCapType;

            /// <summary>
            /// Takes the raw amount from value, caps it with the routine matching valueCapType,
            /// then rounds up. Example: rated value 10 with top 1234 gives 123.4, and a rated cap
            /// of 5 over 0..1234 gives 61.7. The smaller is kept and the result is 62. With -10 and
            /// cap -5, the larger, -61.7, is kept and the ceiling gives -61.
            /// </summary>
            public int CalculateValue(float baseLimitBottom, float baseLimitTop)
            {
                var adjValue = 0f;
                if (IsFixedValue)
                {
                    adjValue = value;
                }
                else
                {
                    // Any value type other than FIXED_VALUE is a percentage of the top limit; the
                    // bottom limit matters only to the rated cap.
                    adjValue = value * baseLimitTop / 100f;
                }

                if (IsFixedValueCap)
                {
                    adjValue = RoundByFixedValueCap(adjValue);
                }
                else
                {
                    adjValue = RoundByRatedValueCap(adjValue, baseLimitBottom, baseLimitTop);
                }

                // Rounding goes toward positive infinity, so positive fractions round up and
                // negative ones move toward zero.
                return Mathf.CeilToInt(adjValue);
            }

            /// <summary>
            /// A positive cap is an upper bound and a negative cap a lower bound, so gains and
            /// losses are both limited; zero means no cap.
            /// </summary>
            public float RoundByFixedValueCap(float input)
            {
                if (valueCap == 0)
                {
                    return input;
                }

                // Reached only when called directly with the wrong cap type, since CalculateValue
                // always picks the matching routine; the input then comes back uncapped after
                // logging.
                if (!IsFixedValueCap)
                {
                    Debug.LogError("valueCapType != SkillEffectValueCapType.FIXED_VALUE");
                    return input;
                }

                if (valueCap > 0)
                {
                    return Mathf.Min(valueCap, input);
                }
                else
                {
                    return Mathf.Max(valueCap, input);
                }
            }

            /// <summary>
            /// Same sign rule as the fixed cap, but the cap is a percentage of the span between the
            /// two limits: cap 25 over 200..600 bounds the input at 100.
            /// </summary>
            public float RoundByRatedValueCap(float input, float minRatedValue, float maxRatedValue)
            {
                if (valueCap == 0)
                {
                    return input;
                }

                if (IsFixedValueCap)
                {
                    Debug.LogError("valueCapType != SkillEffectValueCapType.RATED_VALUE");
                    return input;
                }

                if (valueCap > 0)
                {
                    var adj = (maxRatedValue - minRatedValue) * valueCap / 100;
                    return Mathf.Min(adj, input);
                }
                else
                {
                    var adj = (maxRatedValue - minRatedValue) * valueCap / 100;
                    return Mathf.Max(adj, input);
                }
            }

            public bool IsFixedValueCap
            {
                get { return valueCapType == GameEnum.SkillEffectValueCapType.FIXED_VALUE; }
            }

            public bool IsFixedValue
            {
                get { return valueType == GameEnum.SkillEffectValueType.FIXED_VALUE; }
            }
        }

        /// <summary>
        /// Orders effects for execution: lower executionOrder first, null entries after every
        /// non-null one.
        /// </summary>
        private class AttachEffectSorter : Comparer<AttachEffectBase>
        {
            public override int Compare(AttachEffectBase x, AttachEffectBase y)
            {
                if (x == null)
                {
                    return 1;
                }

                if (y == null)
                {
                    return -1;
                }

                // Only the sign of this difference matters to the sort.
                return x.executionOrder - y.executionOrder;
            }
        }

        /// <summary>
        /// The wrapped info that every value, turn and destroy member reads or writes;
        /// SetEffectInfo must run before any of them is used, as nothing here checks it for null.
        /// </summary>
        protected AttachEffectInfo effectInfo;

        /// <summary>
        /// Builds a new sorter on each access.
        /// </summary>
        public static Comparer<AttachEffectBase> ExecutionSorter
        {
            get { return new AttachEffectSorter(); }
        }

        public AttachEffectType sourceType
        {
            get { return effectInfo.type; }
        }

        /// <summary>Spec:
        /// 効果フラグを返します。
        /// </summary>
        public virtual EffectFlag effectFlag
        {
            get { return EffectFlag.NONE; }
        }

        public virtual EffectFlag disallowFlag
        {
            get { return EffectFlag.NONE; }
        }

        /// <summary>Spec:
        /// 同一効果の他情報がすでに適用されていた場合、
        /// ターンを再設定するかどうかを返します。
        /// </summary>
        public virtual bool recoverTurnBySameEffect
        {
            get { return true; }
        }

        public virtual bool rejectSameEffect
        {
            get { return true; }
        }

        public virtual bool ignoreDexEvaAdjustment
        {
            get { return false; }
        }

        /// <summary>Spec:
        /// 実行順序を表現する整数値です。
        /// この値が低いほど先に実行されます。
        /// </summary>
        public virtual int executionOrder
        {
            // Defaults to the numeric flag value, so ENHANCE (1) runs before WEAKENING (4) and
            // POISON (512), and effects reporting NONE (0) run first.
            get { return (int)effectFlag; }
        }

        public virtual bool destroyOnWaveEnd
        {
            get { return true; }
        }

        public int signedEffectValue
        {
            get { return effectInfo.signedValue; }
        }

        public int signedEffectValue2
        {
            get { return effectInfo.signedValue2; }
        }

        public bool destroyed
        {
            get { return effectInfo.destroyed; }
        }

        /// <summary>Spec:残りターン数</summary>
        public int remainTurn
        {
            get { return effectInfo.remainTurn; }
        }

        /// <summary>Spec:残り使用回数</summary>
        public int remainUseCount
        {
            get { return effectInfo.remainUseCount; }
        }

        public bool isMainGroup { get { return effectInfo.isMainGroup; } }

        public bool isPermanent { get { return effectInfo.isPermanent; } }

        public GameEnum.BattleTargetType targetType
        {
            get { return effectInfo.targetType; }
        }

        public bool isWideRange
        {
            get { return targetType == GameEnum.BattleTargetType.ALL; }
        }

        public int signedRank
        {
            get { return effectInfo.signedRank; }
        }

        public int unsignedRank
        {
            get { return effectInfo.unsignedRank; }
        }

        public bool isNegative
        {
            get { return effectInfo.isNegative; }
        }

        public int cachingIndex { get; set; }

        /// <summary>
        /// Turn and use-count changes are forwarded to the info, which ignores them for unlimited
        /// effects, clamps recovery at the configured total, and destroys the effect when a count
        /// drops to zero or below.
        /// </summary>
        public void ReduceTurn(int count)
        {
            effectInfo.ReduceTurn(count);
        }

        public void RecoverTurn(int count)
        {
            effectInfo.RecoverTurn(count);
        }

        public void ReduceUseCount(int count)
        {
            effectInfo.ReduceUseCount(count);
        }

        public void RecoverUseCount(int count)
        {
            effectInfo.RecoverUseCount(count);
        }

        public void SetEffectInfo(AttachEffectInfo info)
        {
            effectInfo = info;
        }

        /// <summary>
        /// Permanent effects stay alive unless includePermanent is true.
        /// </summary>
        public void MarkDestroy(bool includePermanent = false)
        {
            effectInfo.MarkDestroy(includePermanent);
        }

        /// <summary>
        /// Each subclass decides on which callback types one use is spent.
        /// </summary>
        public abstract bool IsReduceUseCount(
            AttachEffectTempData temp, AttachEffectCallbackType callbackType);

        /// <summary>
        /// Uses the configured turn count, not the remaining one: effects configured with 0 turns
        /// wake at PRE_ATTACK, all others at POST_ATTACK.
        /// </summary>
        public virtual bool IsWakeUpTiming(
            AttachEffectTempData temp, AttachEffectCallbackType callbackType)
        {
            if (effectInfo.turn == 0)
            {
                return callbackType == AttachEffectCallbackType.PRE_ATTACK;
            }
            else
            {
                return callbackType == AttachEffectCallbackType.POST_ATTACK;
            }
        }

        /// <summary>
        /// Asks AttachEffectManager for a probability from the flag, info, battle data and
        /// ignoreDexEvaAdjustment, then rolls it with BattleUtility.RandomCheck against 100.
        /// </summary>
        public virtual bool IsSuccessful(AttachEffectTempData temp)
        {
            var probability = AttachEffectManager.CalculateProbability(
                effectFlag, effectInfo, temp, ignoreDexEvaAdjustment);
            var success = BattleUtility.RandomCheck(probability, 100f);
            return success;
        }

        public virtual void OnAttachSuccess(AttachEffectTempData temp)
        {
        }

        public virtual void OnTurnBegin(AttachEffectTempData temp)
        {
        }

        public virtual void OnTurnEnd(AttachEffectTempData temp)
        {
        }

        public virtual void PreAttack(AttachEffectTempData temp)
        {
        }

        public virtual void Attack(AttachEffectTempData temp)
        {
        }

        public virtual void OnAttack(AttachEffectTempData temp)
        {
        }

        public virtual void PostAttack(AttachEffectTempData temp)
        {
        }

        /// <summary>
        /// By default the damage passes through unchanged, and a missing result yields 0.
        /// </summary>
        public virtual int OnDefense(AttachEffectTempData temp, AttachEffectBase.AttackResult result)
        {
            return result == null ? 0 : result.defensedDamage;
        }

        public virtual void PreCountTime(AttachEffectTempData temp)
        {
        }

        /// <summary>
        /// The icon name comes from the effect type, unsigned rank and signed value.
        /// </summary>
        public virtual string GetIconName()
        {
            return BattleDefine.GetStatusIconName(
                sourceType, unsignedRank, signedEffectValue);
        }

        public virtual string GetIdleEffect()
        {
            return string.Empty;
        }

        public virtual BattleResourceManager.CharacterMotionType GetOverrideIdleMotion()
        {
            return BattleResourceManager.CharacterMotionType.IDLE;
        }

        /// <summary>
        /// 制約
        /// </summary>
        public bool CheckDisallowFlag(EffectFlag disallow)
        {
            return (effectFlag & disallow) != EffectFlag.NONE;
        }

        public override string ToString()
        {
            return string.Format(
                "[AttachEffectBase: effectFlag={0}, disallowFlag={1}, recoverTurnBySameEffect={2}, rejectSameEffect={3}, executionOrder={4}, destroyed={5}, remainTurn={6}, isPermanent={7}]",
                effectFlag,
                disallowFlag,
                recoverTurnBySameEffect,
                rejectSameEffect,
                executionOrder,
                destroyed,
                remainTurn,
                isPermanent);
        }

        /// <summary>
        /// Copies value, type and cap from the info into a new struct, so changes to the returned
        /// condition never reach the effect.
        /// </summary>
        public ValueCondition CreateValueCondition()
        {
            return new ValueCondition()
            {
                value = effectInfo.signedValue,
                valueType = effectInfo.valueType,
                valueCap = effectInfo.signedValueCap,
                valueCapType = effectInfo.valueCapType,
            };
        }

        /// <summary>
        /// Does nothing here; the shown subclasses call it first in their callbacks with the
        /// matching event type.
        /// </summary>
        protected virtual void _LogCallback(
            AttachEffectTempData temp, GameLog.AttachEffectEventType logEvent)
        {
        }
    }
}
