namespace Evvivia.Loader {

/// <summary>
/// ロードの状態
/// </summary>
internal enum LoadStaus {

    /// <summary>
    /// まだ開始していない
    /// </summary>
    NotStart,

    /// <summary>
    /// ロード中
    /// </summary>
    Loading,

    /// <summary>
    /// ロード終了
    /// </summary>
    Complete,

    /// <summary>
    /// エラーが発生している
    /// </summary>
    Error,

    /// <summary>
    /// 中断された
    /// </summary>
    Cancel,
}

} // namespace Evvivia.Loader
