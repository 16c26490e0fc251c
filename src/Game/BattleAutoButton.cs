/*
 * Toggles auto battle; the on state also needs the button to be allowed, and each change is saved
 * to local settings.
 */
using TalsaRa;

namespace Game
{
    public class BattleAutoButton : AbstBattleUIToggleButton
    {
        public override bool IsOn
        {
            get { return this._allowButton && MonoBehaviourExtendSingleton<BattleManager>.Instance.isAuto; }
            set
            {
                // Changes the battle mode, then saves the local setting so the choice persists.
                MonoBehaviourExtendSingleton<BattleManager>.Instance.SetBattleMode(value);
                MonoBehaviourExtendSingleton<BattleManager>.Instance.SaveLocalSetting();
            }
        }
    }
}
