namespace Home.Quest
{
    /// <summary>
    /// クエストシーンでの選択（段階）
    /// </summary>
    public enum SelectState
    {
        /// <summary>
        /// AREA is pinned to zero; the others follow in declaration order.
        /// </summary>
        AREA = 0,        // エリア
        STAGE,           // 場所
        DECK,            // デッキ
        SUPPORT,         // 助っ人
        CONFIRM,         // 決定
        STAGE_INFO,      // フロア情報
        /// <summary>
        /// WINNER_DECK here takes a different value from the battle setting SelectState.
        /// </summary>
        WINNER_DECK,     // チャレンジャーデッキ・ホルダーデッキ分岐
    }
}
