namespace Evvivia {

/// <summary>
/// ロード中に発生したエラー（ダウンロードのエラーを含む）
/// </summary>
public interface LoadError : DownloadError {
}

} // namespace Evvivia
