/*
 * Applies the POISON ailment. At each turn end it logs, and unless the value is zero it deals
 * damage from the value condition measured against the target's total health. It also adds that
 * damage and the rank to the turn result.
 */
using UnityEngine;
using Game.Log;

namespace Game.AttachEffect
{
    /// <summary>
    /// 毒
    /// </summary>
    public class Poison : AilmentBase
    {
        public override EffectFlag effectFlag
        {
            get { return EffectFlag.POISON; }
        }

        public override void OnTurnEnd(AttachEffectTempData temp)
        {
            _LogCallback(temp, Log.BattleStringUtility.AttachEffectEventType.TURN_END);

            if (effectInfo.unsignedValue == 0)
            {
                return;
            }

            var condition = CreateValueCondition();
            // Example: a rated 5 against totalHealth 2000 gives 100, and a fixed cap of 80 lowers
            // it to 80 before it is summed and dealt.
            var damage = condition.CalculateValue(0, temp.targetCharacter.totalHealth);
            temp.result.sumOfPoisonDamage += damage;
            temp.result.maxPoisonRank = Mathf.Max(temp.result.maxPoisonRank, unsignedRank);
            temp.targetCharacter.baseCharacter.Damage(damage);
        }
    }
}
