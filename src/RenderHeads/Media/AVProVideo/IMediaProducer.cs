using UnityEngine;

namespace RenderHeads.Media.AVProVideo {

/// <summary>
/// 映像を作成するためのインターフェース
/// </summary>
public interface IMediaProducer {

    /// <summary>
    /// 映像テクスチャを取得。
    /// </summary>
    Texture GetTexture(int index = 0);

    /// <summary>
    /// 現在のフレーム番号を取得
    /// </summary>
    int GetTextureFrameCount();

    /// <summary>
    /// テクスチャのタイムスタンプ
    /// </summary>
    long GetTextureTimeStamp();

    /// <summary>
    /// OpenGLの場合はYを反転する必要がある
    /// </summary>
    bool RequiresVerticalFlip();
}

} // namespace RenderHeads.Media.AVProVideo
