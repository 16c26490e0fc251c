namespace Home.BattleSetting
{
    /// <summary>
    /// どこから戻って来たかを判別するタイプ
    /// </summary>
    public enum ReturnType
    {
        /// <summary>
        /// Values are ordered positionally with no explicit numbers, so inserting a member shifts
        /// every later value.
        /// </summary>
        NONE,                   // 未設定

        STAGE,                  // クエストトップのエリア情報から遷移
        STAGE_STORY,            // クエストトップのストーリー情報から遷移
        DECK,                   // クエストトップのデッキ情報から遷移
        SUPPORTER_CARD_DETAIL,  // 助っ人選択の詳細から遷移
        CONFIRM,                // 確認画面から遷移
        BATTLE_END,             // バトル終了時

        EVENT_TOP,                 // イベントトップから遷移
        /// <summary>
        /// Appended last so the existing members keep their values.
        /// </summary>
        WINNER_DECK,
    }
}
