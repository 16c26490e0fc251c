namespace Evvivia
{
    /// <summary>
    /// キャッシュの方式
    /// </summary>
    public enum CachingType
    {
        /// <summary>
        /// Unity標準のキャッシングシステムを使用する
        /// </summary>
        UnityDefault,

        /// <summary>
        /// 使用された順に、ユーザが設定した容量分のデータを保持する
        /// デバイスの空き容量が足りない場合は設定以下になる場合もある
        /// expirationDelayの期限が切れたキャッシュは、次回起動時に削除される
        /// </summary>
        EvviviaAutoDelete,

        /// <summary>
        /// 使用した全てのデータを削除依頼するまで保持する（ダウンロード済みのデータのみ）
        /// キャッシュの配置先はUnity標準のキャッシュと異なる
        /// </summary>
        EvviviaFullCache,
    }
}
