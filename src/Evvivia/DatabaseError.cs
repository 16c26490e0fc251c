namespace Evvivia {

/// <summary>
/// データベースから発生したエラー
/// </summary>
public interface DatabaseError {

    /// <summary>
    /// HTTPステータスコード
    /// </summary>
    string Code { get; }

    /// <summary>
    /// データベースから取得したエラーメッセージ
    /// </summary>
    string Message { get; }
}

} // namespace Evvivia
