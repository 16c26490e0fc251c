/*
 * Wraps one AttachEffectData record and applies the turn, use-count and destroy changes that
 * AttachEffectBase forwards to it. Read-only properties expose the record's fields and derive
 * signed and unsigned forms of rank and value from the sign of value. Character lookups resolve
 * the stored run and target indices against a BattleInfo or compare them with a TempStatus.
 */
using UnityEngine;
using System.Linq;

namespace Game
{
    public class AttachEffectInfo
    {
        /// <summary>
        /// Every property reads this record and every mutating method writes to it.
        /// </summary>
        private AttachEffectData _data;

        public AttachEffectInfo(AttachEffectData data)
        {
            _data = data;
        }

        #region Data-Wrapping Properties

        public int turn
        {
            get { return _data.turn; }
        }

        public int remainTurn
        {
            get { return _data.remainTurn; }
        }

        public int remainUseCount
        {
            get { return _data.remainUseCount; }
        }

        public bool isMainGroup
        {
            get { return _data.isMainGroup; }
        }

        public bool isPermanent
        {
            get { return _data.isPermanent; }
        }

        public bool isUnlimitedTurn
        {
            get { return _data.isUnlimitedTurn; }
        }

        public bool isUnlimitedUseCount
        {
            get { return _data.isUnlimitedUseCount; }
        }

        public GameEnum.BattleTargetType targetType
        {
            get { return _data.targetType; }
        }

        public GameEnum.BattleTargetGroup groupType
        {
            get { return _data.groupType; }
        }

        /// <summary>
        /// Carries the sign of value over to rank: rank 3 with value -10 gives -3, and a value of 0
        /// counts as positive.
        /// </summary>
        public int signedRank
        {
            get { return _data.value >= 0 ? _data.rank : _data.rank * -1; }
        }

        public int unsignedRank
        {
            get { return _data.rank; }
        }

        public bool isNegative
        {
            get { return _data.value < 0; }
        }

        public int unsignedValue
        {
            get { return Mathf.Abs(_data.value); }
        }

        public int signedValue
        {
            get { return _data.value; }
        }

        public int signedValue2
        {
            get { return _data.value2; }
        }

        public GameEnum.SkillEffectValueType valueType
        {
            get { return _data.valueType; }
        }

        public int signedValueCap
        {
            get { return _data.valueCap; }
        }

        public bool hasValueCap
        {
            // Either int extreme marks the value as uncapped here.
            get { return _data.valueCap != int.MaxValue && _data.valueCap != int.MinValue; }
        }

        public GameEnum.SkillEffectValueCapType valueCapType
        {
            get { return _data.valueCapType; }
        }

        public int probability
        {
            get { return _data.probability; }
        }

        public bool destroyed
        {
            get { return _data.destroyed; }
        }

        public AttachEffect.AttachEffectType type
        {
            get { return _data.type; }
        }

        public GameEnum.SkillTargetSkillEffectType targetSkillEffectCondition
        {
            get { return _data.targetSkillEffectCondition; }
        }

        #endregion // Data-Wrapping Properties

        /// <summary>
        /// Sets only the destroyed flag, which nothing here clears again; permanent effects are
        /// skipped unless includePermanent is true.
        /// </summary>
        public void MarkDestroy(bool includePermanent = false)
        {
            if (isPermanent && !includePermanent)
            {
                return;
            }

            _data.destroyed = true;
        }

        /// <summary>
        /// Unlimited effects keep their turns. Otherwise remainTurn 1 reduced by 1 reaches 0 and
        /// destroys the effect, though a permanent one stays alive at zero or below.
        /// </summary>
        public void ReduceTurn(int count)
        {
            if (_data.isUnlimitedTurn)
            {
                return;
            }

            _data.remainTurn -= count;
            if (_data.remainTurn <= 0)
            {
                MarkDestroy();
            }
        }

        /// <summary>
        /// Same rule as ReduceTurn, applied to remainUseCount.
        /// </summary>
        public void ReduceUseCount(int count)
        {
            if (_data.isUnlimitedUseCount)
            {
                return;
            }

            _data.remainUseCount -= count;
            if (_data.remainUseCount <= 0)
            {
                MarkDestroy();
            }
        }

        public void RecoverTurn(int count)
        {
            if (_data.isUnlimitedTurn)
            {
                return;
            }

            // Clamped to the configured turn count: turn 3, remainTurn 1 and RecoverTurn(5) give
            // 3. Recovery does not undo an earlier destroy.
            _data.remainTurn = Mathf.Min(_data.turn, _data.remainTurn + count);
        }

        public void RecoverUseCount(int count)
        {
            if (_data.isUnlimitedUseCount)
            {
                return;
            }

            // Clamped to useCount the same way.
            _data.remainUseCount = Mathf.Min(_data.useCount, _data.remainUseCount + count);
        }

        /// <summary>
        /// Resolves runCharacterIndex through the battle's executeInfo.
        /// </summary>
        public BattleCharacterInfo GetRunCharacter(BattleInfo info)
        {
            return info.executeInfo.GetCharacterInfo(_data.runCharacterIndex);
        }

        /// <summary>
        /// Returns false for a missing status or a missing baseCharacter; otherwise compares the
        /// stored index with the character's index.
        /// </summary>
        public bool IsRunCharacter(Game.AttachEffect.TempStatus tempStatus)
        {
            if (tempStatus == null || tempStatus.baseCharacter == null)
            {
                return false;
            }
            else
            {
                return _data.runCharacterIndex == tempStatus.baseCharacter.index;
            }
        }

        public BattleCharacterInfo GetTargetCharacter(BattleInfo info)
        {
            return info.executeInfo.GetCharacterInfo(_data.targetCharacterIndex);
        }

        /// <summary>
        /// Same null handling as IsRunCharacter, checked against targetCharacterIndex.
        /// </summary>
        public bool IsTargetCharacter(Game.AttachEffect.TempStatus tempStatus)
        {
            if (tempStatus == null || tempStatus.baseCharacter == null)
            {
                return false;
            }
            else
            {
                return _data.targetCharacterIndex == tempStatus.baseCharacter.index;
            }
        }
    }
}
