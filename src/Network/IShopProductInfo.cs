namespace Network
{
    /// <summary>
    /// ストアアイテムリストクラス
    /// </summary>
    public interface IShopProductInfo
    {
        /// <summary>
        /// 終了時刻
        /// </summary>
        string end_time { get; }

        /// <summary>
        /// 個数制限
        /// </summary>
        string buy_limit { get; }

        /// <summary>
        /// プロダクトID
        /// </summary>
        string productId { get; }

        /// <summary>
        /// プロダクトプライス情報
        /// </summary>
        int productPrice { get; }

        /// <summary>
        /// ホワイトルナ
        /// </summary>
        int paidAmount { get; }

        /// <summary>
        /// Read as a plain int, alongside paidAmount.
        /// </summary>
        int earnedAmount { get; }

        /// <summary>
        /// タイトル
        /// </summary>
        string title { get; }

        /// <summary>
        /// ディスクリプション
        /// </summary>
        string description { get; }
    }
}
