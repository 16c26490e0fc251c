namespace Evvivia {

/// <summary>
/// ロード処理を実行するエクゼキュータ
/// </summary>
public interface IExecutor {

    /// <summary>
    /// 同時に実行できる最大数
    /// </summary>
    int MaxParallel { get; set; }

    /// <summary>
    /// 実行中の数
    /// </summary>
    int ExecutingCount { get; }

    /// <summary>
    /// 待機中の数
    /// </summary>
    int QueuedCount { get; }

    /// <summary>
    /// 指定した名前のリクエストを最優先にする
    /// </summary>
    /// <param name="name">リソース名</param>
    bool SetTopPriority(string name);

    /// <summary>
    /// 全てのリクエストを中断する
    /// </summary>
    void AbortAll();
}

} // namespace Evvivia
