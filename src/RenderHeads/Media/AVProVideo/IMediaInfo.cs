// Stands in for AVPro Video's IMediaInfo (the plug-in's file is not among the game's copies):
// what is known of an opened clip.
namespace RenderHeads.Media.AVProVideo {

/// <summary>
/// 動画情報のためのインターフェース
/// </summary>
public interface IMediaInfo {

    int GetVideoWidth();

    int GetVideoHeight();

    float GetDurationMs();
}

} // namespace RenderHeads.Media.AVProVideo
