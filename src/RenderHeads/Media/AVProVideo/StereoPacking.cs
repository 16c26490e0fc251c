namespace RenderHeads.Media.AVProVideo {

/// <summary>
/// 立体動画の視差情報が含まれる映像の並び
/// </summary>
public enum StereoPacking {
    /// <summary>
    /// 動画が2枚に別れていないか、立体動画ではない
    /// </summary>
    None = 0,

    /// <summary>
    /// 上が左目、下が右目
    /// </summary>
    TopBottom = 1,

    /// <summary>
    /// 左が左目、右が右目
    /// </summary>
    LeftRight = 2
}

} // namespace RenderHeads.Media.AVProVideo
