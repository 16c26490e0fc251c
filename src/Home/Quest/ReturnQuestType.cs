namespace Home.Quest
{
    /// <summary>
    /// どこから戻って来たかを判別するタイプ
    /// </summary>
    public enum ReturnQuestType
    {
        /// <summary>
        /// NONE is zero and means no return route is set.
        /// </summary>
        NONE,                   // 未設定

        STAGE,                  // クエストトップのエリア情報から遷移
        STAGE_STORY,            // クエストトップのストーリー情報から遷移
        DECK,                   // クエストトップのデッキ情報から遷移
        SUPPORTER_CARD_DETAIL,  // 助っ人カード詳細から遷移
        CONFIRM,                // 確認画面から遷移
        BATTLE_END,             // バトル終了時

        /// <summary>
        /// Implicitly numbered, so reordering members changes stored values.
        /// </summary>
        EVENT_TOP,                 // イベントトップから遷移
    }
}
