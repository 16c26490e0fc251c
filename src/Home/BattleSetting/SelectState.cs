namespace Home.BattleSetting
{
    /// <summary>
    /// 現在の機能の状態
    /// </summary>
    public enum SelectState
    {
        /// <summary>
        /// AREA is pinned to zero; the rest follow in declaration order.
        /// </summary>
        AREA = 0,        // エリア
        STAGE,           // 場所
        DECK,            // デッキ
        SUPPORT,         // 助っ人
        CONFIRM,         // 決定
        RANKING,         // ランキング
        STAGE_INFO,      // フロア情報
        REWARD,          // 報酬
        WINNER_DECK,     // 順位デッキ
        /// <summary>
        /// EXPIRED is last, so new states added above it renumber it.
        /// </summary>
        EXPIRED,         // 期限切れ
    }
}
