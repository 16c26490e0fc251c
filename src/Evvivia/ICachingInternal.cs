namespace Evvivia {

/// <summary>
/// 内部で使用するキャッシュの操作
/// </summary>
internal interface ICachingInternal : ICaching {

    /// <summary>
    /// 最新のAssetBundleがキャッシュされているか
    /// </summary>
    bool IsLatestAssetBundleCached(Evvivia.Data.Item data);

    /// <summary>
    /// 最新のリソースがキャッシュされているか
    /// </summary>
    bool IsLatestResourceCached(Evvivia.Data.Item data);

    /// <summary>
    /// キャッシュされたAssetBundleを削除する
    /// </summary>
    bool DeleteAssetBundleCached(string name);

    /// <summary>
    /// キャッシュされたリソースを削除する
    /// </summary>
    bool DeleteResourceCached(string name);

    /// <summary>
    /// AssetBundleのロックを解除する
    /// </summary>
    bool UnlockAssetBundle(Evvivia.Data.Item data);
}

} // namespace Evvivia
