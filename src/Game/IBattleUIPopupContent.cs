namespace Game
{
    /// <summary>
    /// Content shown inside a battle popup window (AbstBattleUIPopupWindow).
    /// </summary>
    public interface IBattleUIPopupContent
    {
        /// <summary>
        /// Height of the content; the window adds its frame height to it.
        /// </summary>
        int Height { get; }

        /// <summary>
        /// Called once after creation, before the window is sized.
        /// </summary>
        void Initialize(BattleFixedInfo battleFixedInfo);
    }
}
