/*
 * Toggles whether attack effects play, storing the flag in local settings and saving on each
 * change.
 */
namespace Game
{
    public class BattleUIAnimationButton : AbstBattleUIToggleButton
    {
        public override bool IsOn
        {
            get { return DalnomexDataManager.GetLocalSetting().enableAttackEffect; }
            set
            {
                DalnomexDataManager.GetLocalSetting().enableAttackEffect = value;
                DalnomexDataManager.SaveLocalSetting();
            }
        }
    }
}
