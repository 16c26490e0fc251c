namespace Home.Card
{
    /// <summary>
    /// 現在選択しているカードスロットの識別
    /// </summary>
    public enum CurrentEditCard
    {
        /// <summary>
        /// メインカード
        /// </summary>
        MAIN = 0,

        /// <summary>
        /// サブ１
        /// </summary>
        SUB1,

        /// <summary>
        /// サブ２
        /// </summary>
        SUB2,

        /// <summary>
        /// サブ３
        /// </summary>
        SUB3,

        /// <summary>
        /// フル編成
        /// </summary>
        FULL,
    }
}
