namespace RenderHeads.Media.AVProVideo {

/// <summary>
/// アルファチャンネルの情報が分離された動画の映像の並び
/// </summary>
public enum AlphaPacking {
    /// <summary>
    /// 動画にアルファが無い、もしくは1枚の画像にまとまっている
    /// </summary>
    None = 0,

    /// <summary>
    /// 上に色、下にアルファ
    /// </summary>
    TopBottom = 1,

    /// <summary>
    /// 左に色、右にアルファ
    /// </summary>
    LeftRight = 2
}

} // namespace RenderHeads.Media.AVProVideo
