namespace Evvivia {

/// <summary>
/// ダウンロード中に発生したエラー（ネットワーク、ファイル書き込み、データベース）
/// </summary>
public interface DownloadError : DatabaseError {
}

} // namespace Evvivia
