namespace Game
{
    /// <summary>
    /// The battle's pause menu: where the battle stands, the drops found so far, dropout and options.
    /// </summary>
    public class BattleUIPauseWindow : AbstBattleUIPopupWindow<BattleUIPauseWindow, BattleUIPauseContent>
    {
        public override string TitleLocalizeKey
        {
            get { return "game.pause_title"; }
        }

        protected override BattleUIPauseContent _CreateContent()
        {
            return BattleUIPauseContent.Create();
        }
    }
}
