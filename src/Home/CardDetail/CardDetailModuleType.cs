namespace Home.CardDetail
{
    /// <summary>
    /// カード詳細モジュールタイプ
    /// </summary>
    public enum CardDetailModuleType
    {
        /// <summary>
        /// Implicitly numbered from zero, so USER is the default value.
        /// </summary>
        USER,           // ユーザー所有
        ALBUM,          // アルバム
        FRIEND,         // フレンド所有
        SUPPORTER,      // 助っ人
        GACHA_RESULT,   // ガチャ結果画面
        CARD_INFO,      // カード図鑑
    }
}
