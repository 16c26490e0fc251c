/*
 * Applies the SLEEP ailment, which can end when the sleeper takes damage; the damage itself always
 * passes through unchanged.
 */
using UnityEngine;
using Log = Game.Log;

namespace Game.AttachEffect
{
    /// <summary>
    /// 眠り
    /// </summary>
    public class Sleep : AilmentBase
    {
        public override EffectFlag effectFlag
        {
            get { return EffectFlag.SLEEP; }
        }

        public override int OnDefense(
            AttachEffectTempData temp, AttachEffectBase.AttackResult result)
        {
            _LogCallback(temp, Log.BattleStringUtility.AttachEffectEventType.DEFENSE);

            if (result == null)
            {
                return 0;
            }

            // Zero damage never wakes the target; otherwise a roll on unsignedValue against 100
            // decides, and a failed roll destroys this sleep.
            if (result.defensedDamage != 0)
            {
                if (!BattleUtility.RandomCheck(effectInfo.unsignedValue, 100f))
                {
                    MarkDestroy();
                }
            }

            return result.defensedDamage;
        }
    }
}
