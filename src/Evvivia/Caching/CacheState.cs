namespace Evvivia.Caching {

/// <summary>
/// キャッシュの状態
/// </summary>
internal enum CacheState {

    /// <summary>
    /// キャッシュがない
    /// </summary>
    None,

    /// <summary>
    /// キャッシュは存在するが、バージョンが最新ではない
    /// </summary>
    Old,

    /// <summary>
    /// 最新のキャッシュが存在する
    /// </summary>
    Latest
}

} // namespace Evvivia.Caching
