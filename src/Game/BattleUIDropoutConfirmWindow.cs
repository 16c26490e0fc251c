namespace Game
{
    /// <summary>
    /// Asks whether to give up the battle. Yes drops out, No (or closing) goes back to the battle.
    /// </summary>
    public class BattleUIDropoutConfirmWindow : AbstBattleUIPopupWindow<BattleUIDropoutConfirmWindow, BattleUIDropoutConfirmContent>
    {
        public override string TitleLocalizeKey
        {
            get { return "game.dropout_confirm_title"; }
        }

        protected override BattleUIDropoutConfirmContent _CreateContent()
        {
            return BattleUIDropoutConfirmContent.Create();
        }

        protected override void _OnInitialize()
        {
            base._OnInitialize();

            frame.AddWindowButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_NO, () =>
            {
                content.Cancel();
                frame.Close();
            });
            frame.AddWindowButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_YES, () =>
            {
                content.Dropout();
                frame.Close();
            });
        }
    }
}
