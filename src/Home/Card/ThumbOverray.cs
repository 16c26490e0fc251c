namespace Home.Card
{
    /// <summary>
    /// THUMB画像にオーバーレイする画像の列挙
    /// </summary>
    public enum ThumbOverray
    {
        /// <summary>
        /// NONE is zero, so a default-initialised field shows no overlay.
        /// </summary>
        NONE = 0,
        SELECT,                 // 選択
        USING,                  // 使用中
        BASE,                   // ベース
        POPUP_MAIN,             // バトル導線MAIN
        POPUP_SUB,              // バトル導線SUB
        WEAPON_BONUS,           // 武器
        SKILL_BONUS,            // スキル
        SELECT_SKILL_BONUS,     // オート発動選択スキル
        LOCKED,                 // 錠前
        /// <summary>
        /// The _BASE variants are separate members from POPUP_MAIN and POPUP_SUB and take their own
        /// values.
        /// </summary>
        POPUP_MAIN_BASE,        // バトル導線MAIN
        POPUP_SUB_BASE,         // バトル導線SUB
        MAX_PHASE,              // フェイズ最大
        MAX_LEVEL,              // レベル最大
    }
}
