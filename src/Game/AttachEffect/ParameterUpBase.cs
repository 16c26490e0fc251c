
/*
 * Shared base for stat-modifying effects. A subclass callback hands a lambda to _ModifyParameters,
 * which builds one value condition. The lambda then runs for the main part and for each sub part
 * whose attribute fits the effect's target type. Each call pairs a base parameter with its
 * temporary copy. A second overload does the same for the speciality block. Negative versions are
 * weakenings removed at wave end; positive ones are enhancements exempt from dex/eva adjustment.
 */
using Game.Log;

using UnityEngine;

namespace Game.AttachEffect
{
    public abstract class ParameterUpBase : AttachEffectBase
    {
        /// <summary>
        /// Only negative versions are removed when the wave ends.
        /// </summary>
        public override bool destroyOnWaveEnd { get { return isNegative; } }

        public override bool ignoreDexEvaAdjustment { get { return (!isNegative); } }

#region AttachEffectBase
        public override EffectFlag effectFlag { get { return (isNegative) ? EffectFlag.WEAKENING : EffectFlag.ENHANCE; } }

        public override bool IsReduceUseCount(AttachEffectTempData temp, AttachEffectCallbackType callbackType)
        {
            return (callbackType == AttachEffectCallbackType.TURN_END);
        }

        public override string GetIdleEffect()
        {
            return DalnomexResourceDefine.Effect.Battle.GetLoopEffectId(sourceType, unsignedRank, signedEffectValue);
        }

        public abstract override void PreAttack(AttachEffectTempData temp);
#endregion

#region ParameterUpBase

        protected delegate void BasicParameterModifyAction(
            ValueCondition condition,
            bool isMainParameter,
            BattleCharacterParameterInfo baseParameter,
            TempParameter tempParameter
            );

        /// <summary>
        /// FIXED_VALUE applies to the main part only. Example: fixed +50 gives main +50 and each
        /// sub part +0. Every other value type uses factor 1 on all parts.
        /// </summary>
        protected virtual int _AdjustmentFactor(bool isMain, GameEnum.SkillEffectValueType valueType)
        {
            if (valueType == GameEnum.SkillEffectValueType.FIXED_VALUE && !isMain) return 0;
            return 1;
        }

        protected void _ModifyParameters(AttachEffectTempData temp, BasicParameterModifyAction modifyAction)
        {
            // Null input logs an error and changes nothing.
            if ((temp == null) || (modifyAction == null)) { UnityEngine.Debug.LogError("(temp == null) || (modifyAction == null)"); return; }

            TempStatus targetTempStatus = temp.targetCharacter;
            BattleCharacterInfo targetBaseStatus = (temp.targetCharacter == null) ? null : temp.targetCharacter.baseCharacter;
            if ((targetTempStatus == null) || (targetBaseStatus == null)) { UnityEngine.Debug.LogError("(targetTempStatus == null) || (targetBaseStatus == null)"); return; }

            // One condition is shared by every part processed in this call.
            var condition = CreateValueCondition();

            // The main part runs first; the null check on the temporary main parameter is done in
            // _IsValidTarget.
            if (targetBaseStatus.mainParameter != null && _IsValidTarget(targetTempStatus.mainParameter))
            {
                modifyAction(condition, true, targetBaseStatus.mainParameter, targetTempStatus.mainParameter);
            }

            if (targetBaseStatus.subParameters != null && targetTempStatus.subParameters != null)
            {
                // A count mismatch is logged but does not stop the loop. Only the shared prefix is
                // processed: 3 base and 2 temporary parts handle indices 0 and 1.
                if (targetBaseStatus.subParameters.Count != targetTempStatus.subParameters.Count)
                {
                    UnityEngine.Debug.LogError("targetBaseStatus.subParameters.Count != targetTempStatus.subParameters.Count");
                }

                int validPartCount = UnityEngine.Mathf.Min(targetBaseStatus.subParameters.Count, targetTempStatus.subParameters.Count);
                for (int iPart = 0; iPart < validPartCount; iPart++)
                {
                    if (_IsValidTarget(targetTempStatus.subParameters[iPart]))
                    {
                        modifyAction(condition, false, targetBaseStatus.subParameters[iPart], targetTempStatus.subParameters[iPart]);
                    }
                }
            }
        }

        /// <summary>
        /// ONE and ALL accept every part. Attribute target types accept only parts of that
        /// attribute, and any other type or a null part is rejected.
        /// </summary>
        private bool _IsValidTarget(TempParameter targetParameter)
        {
            if (targetParameter == null) return false;

            switch (effectInfo.targetType)
            {
                case GameEnum.BattleTargetType.ONE:
                case GameEnum.BattleTargetType.ALL:     return true;
                case GameEnum.BattleTargetType.BLUE:    return (targetParameter.attribute == GameEnum.Attribute.BLUE);
                case GameEnum.BattleTargetType.GREEN:   return (targetParameter.attribute == GameEnum.Attribute.GREEN);
                case GameEnum.BattleTargetType.RED:     return (targetParameter.attribute == GameEnum.Attribute.RED);
                case GameEnum.BattleTargetType.WHITE:   return (targetParameter.attribute == GameEnum.Attribute.WHITE);
                case GameEnum.BattleTargetType.BLACK:   return (targetParameter.attribute == GameEnum.Attribute.BLACK);
                default:                                return false;
            }
        }

        protected delegate void SpecialityParameterModifyAction(
            ValueCondition condition,
            BattleCharacterSpecialityInfo baseSpeciality,
            TempSpeciality tempSpeciality
            );

        protected void _ModifyParameters(AttachEffectTempData temp, SpecialityParameterModifyAction modifyAction)
        {
            if ((temp == null) || (modifyAction == null)) { UnityEngine.Debug.LogError("(temp == null) || (modifyAction == null)"); return; }

            TempStatus targetTempStatus = temp.targetCharacter;
            BattleCharacterInfo targetBaseStatus = (temp.targetCharacter == null) ? null : temp.targetCharacter.baseCharacter;
            if ((targetTempStatus == null) || (targetBaseStatus == null)) { UnityEngine.Debug.LogError("(targetTempStatus == null) || (targetBaseStatus == null)"); return; }

            // A missing temporary speciality is logged and rebuilt from the base speciality, so
            // the action receives a copy to modify.
            if (targetTempStatus.speciality == null)
            {
                UnityEngine.Debug.LogError("targetTempStatus.speciality == null");
                targetTempStatus.speciality = new TempSpeciality(targetBaseStatus.speciality);
            }

            var condition = CreateValueCondition();
            modifyAction(condition, targetBaseStatus.speciality, targetTempStatus.speciality);
        }
#endregion

    }
}
