namespace SG2 {

/// <summary>
/// チェックサム保護もしているオブジェクト
/// </summary>
public interface IChecksumable {

    /// <summary>
    /// 正常か判定
    /// </summary>
    /// <returns>
    /// エラーが起きていたらfalseを返す。
    /// </returns>
    bool CheckSum();

    /// <summary>
    /// Recomputes the checksum so CheckSum passes after a legitimate change.
    /// </summary>
    void UpdateCheckSum();
}

} // namespace SG2
