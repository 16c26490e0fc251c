using System.Collections;

namespace Evvivia.Loader {

/// <summary>
/// 1件のローディングのリクエストを表す
/// </summary>
internal interface IRequest {

    /// <summary>
    /// ロード対象の名前
    /// </summary>
    string Name { get; }

    /// <summary>
    /// このリクエストが実行可能か
    /// </summary>
    bool CanExecute { get; }

    /// <summary>
    /// 再試行が必要か
    /// </summary>
    bool ShouldRetry { get; }

    /// <summary>
    /// 中断させるエラー
    /// </summary>
    Evvivia.Error PanicError { get; }

    /// <summary>
    /// ロードの準備
    /// </summary>
    IEnumerator Prepare();

    /// <summary>
    /// ロードの実行
    /// </summary>
    IEnumerator Execute();

    /// <summary>
    /// ロード完了時の処理
    /// </summary>
    IEnumerator Finish();

    /// <summary>
    /// タイムアウト監視
    /// </summary>
    IEnumerator TimeoutWatcher();

    /// <summary>
    /// 中断
    /// </summary>
    void Abort(Evvivia.Error err);

    /// <summary>
    /// エラーにより中断
    /// </summary>
    void Panic(Evvivia.Error err);
}

} // namespace Evvivia.Loader
