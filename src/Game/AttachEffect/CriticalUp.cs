
/*
 * Before an attack, raises the acting character's main critical probability by the computed
 * amount. It then rerolls canCritical against the new probability. Null data or a non-matching
 * target returns early.
 */
using Game.Log;

using UnityEngine;

namespace Game.AttachEffect
{
    public class CriticalUp : AtkParameterUpBase
    {
        public override void PreAttack(AttachEffectTempData temp)
        {
            _LogCallback(temp, BattleStringUtility.AttachEffectEventType.PRE_ATTACK);

            if (temp == null) return;
            if (temp.runCharacter == null) return;
            if (temp.runCharacter.mainParameter == null) return;

            if (!effectInfo.IsTargetCharacter(temp.runCharacter))
            {
                return;
            }

            _ModifyParameters(temp, (condition, isMain, baseParameter, tempParameter) =>
            {
                // Sub parts are skipped. The increase is written to the acting character's main
                // parameter rather than to the lambda's tempParameter.
                if (!isMain) return;
                int deltaCritical = condition.CalculateValue(0f, temp.runCharacter.mainParameter.criticalProbability);
                temp.runCharacter.mainParameter.criticalProbability += deltaCritical;

                temp.runCharacter.canCritical = BattleUtility.RandomCheck(temp.runCharacter.mainParameter.criticalProbability, 100);
            });
        }
    }
}
