// Stands in for AVPro Video's IMediaControl (the plug-in's file is not among the game's copies):
// playback control of an opened clip.
namespace RenderHeads.Media.AVProVideo {

/// <summary>
/// 再生制御のためのインターフェース
/// </summary>
public interface IMediaControl {

    void SetLooping(bool looping);

    bool IsLooping();

    void SetVolume(float volume);

    float GetVolume();

    /// <summary>
    /// Moves the play position, in milliseconds.
    /// </summary>
    void Seek(float timeMs);

    float GetCurrentTimeMs();

    bool IsPlaying();

    bool IsFinished();
}

} // namespace RenderHeads.Media.AVProVideo
