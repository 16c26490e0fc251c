namespace Network
{
    /// <summary>
    /// ステージクリア報酬アイテム情報インターフェース
    /// </summary>
    public interface IStageClearRewardItemInfo
    {
        /// <summary>
        /// クリア報酬ID
        ///   ・ステージクリア報酬なしの場合="0"
        ///   ・共通クリア報酬の場合       ="1XXX"
        ///   ・ランダムクリア報酬の場合   ="2XXX"
        /// </summary>
        string id { get; }

        /// <summary>
        /// 報酬付与確率
        /// </summary>
        int ratio { get; }
    }
}
