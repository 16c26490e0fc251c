namespace Home.Card
{
    /// <summary>
    /// バリデーションエラータイプ
    /// </summary>
    public enum ValidationError
    {
        /// <summary>
        /// NONE is zero, so a default value reads as no validation error.
        /// </summary>
        NONE = 0,
        DECK_MAIN,          // メインカード未設定
        DECK_SUB,           // サブカード未設定
        SUB_CONDITION,      // サブカード条件設定
        /// <summary>
        /// Members are implicitly numbered in declaration order.
        /// </summary>
        MAIN_CHARACTER,     // メインキャラ未設定
    }
}
