namespace Evvivia {

/// <summary>
/// キャッシュの操作を行う。
/// </summary>
public interface ICaching {

    /// <summary>
    /// キャッシュが使用可能か
    /// </summary>
    bool IsReady { get; }

    /// <summary>
    /// キャッシュの有効期限
    /// </summary>
    int ExpirationDelay { get; set; }

    /// <summary>
    /// キャッシュに使用できる最大容量
    /// </summary>
    long MaximumAvailableDiskSpace { get; set; }

    /// <summary>
    /// キャッシュの空き容量
    /// </summary>
    long SpaceFree { get; }

    /// <summary>
    /// キャッシュの使用容量
    /// </summary>
    long SpaceOccupied { get; }

    /// <summary>
    /// 最新のAssetBundleがキャッシュされているか
    /// </summary>
    /// <param name="name">AssetBundle名</param>
    bool IsLatestAssetBundleCached(string name);

    /// <summary>
    /// 最新のリソースがキャッシュされているか
    /// </summary>
    /// <param name="name">リソース名</param>
    bool IsLatestResourceCached(string name);

    /// <summary>
    /// AssetBundleを使用済みとしてマークする
    /// </summary>
    /// <param name="name">AssetBundle名</param>
    bool MarkAssetBundleAsUsed(string name);

    /// <summary>
    /// リソースを使用済みとしてマークする
    /// </summary>
    /// <param name="name">リソース名</param>
    bool MarkResourceAsUsed(string name);

    /// <summary>
    /// キャッシュを削除する
    /// </summary>
    bool CleanCache();

    /// <summary>
    /// リソースの保存先パスを取得する
    /// </summary>
    /// <param name="name">リソース名</param>
    string GetResourceStoragePath(string name);
}

} // namespace Evvivia
