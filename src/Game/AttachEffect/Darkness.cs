/*
 * Applies the DARKNESS ailment: on PreAttack it logs the event and lowers the target's dexterity
 * by the effect value read as a percentage.
 */
using UnityEngine;
using Log = Game.Log;
using Game.AttachEffect;

namespace Game.AttachEffect
{
    /// <summary>
    /// 暗闇
    /// </summary>
    public class Darkness : AilmentBase
    {
        public override EffectFlag effectFlag
        {
            get { return EffectFlag.DARKNESS; }
        }

        public override void PreAttack(AttachEffectTempData temp)
        {
            _LogCallback(temp, Log.BattleStringUtility.AttachEffectEventType.PRE_ATTACK);

            var param = temp.targetCharacter;
            var dexterity = param.mainParameter.dexterity;
            // A zero value leaves dexterity as it is; any other value, positive or negative, cuts
            // it by that percentage, e.g. 30 or -30 turns 250 into 250 - 75 = 175.
            if (effectInfo.unsignedValue != 0)
            {
                dexterity = dexterity - (dexterity * effectInfo.unsignedValue / 100);
            }

            temp.targetCharacter.mainParameter.dexterity = dexterity;
        }
    }
}
