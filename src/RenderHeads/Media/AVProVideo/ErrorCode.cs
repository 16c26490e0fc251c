namespace RenderHeads.Media.AVProVideo {

/// <summary>
/// エラーの種類
/// </summary>
public enum ErrorCode {
    /// <summary>
    /// None is zero, so a default value reads as no error.
    /// </summary>
    None = 0,

    /// <summary>
    /// 動画を読み込めなかった
    /// </summary>
    LoadFailed = 100
}

} // namespace RenderHeads.Media.AVProVideo
