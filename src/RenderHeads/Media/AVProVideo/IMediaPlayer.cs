namespace RenderHeads.Media.AVProVideo {

/// <summary>
/// 動画の更新処理を行うためのインターフェース。<br/>
/// <see cref="MediaPlayer"/>クラスと同じもの。<br/>
/// 動画を使用する場合、プロジェクト内の同じ場所で<br/>
/// <code>
/// player.Update();
/// player.Render();
/// </code>
/// しなくてはいけないが、<see cref="MediaPlayer"/>のUpdate<br/>
/// やRenderに割込み処理をした方が見通しが良くなると考えて準備した。<br/>
/// <see cref="MediaPlayer"/>を派生させるとコンポーネントを<br/>
/// 動的に追加できないので、インターフェースを用意してみた。
/// </summary>
public interface IMediaPlayer {

    /// <summary>
    /// 更新処理<br/>
    /// スケジューラはUPDATEなべし
    /// </summary>
    void Update();

    /// <summary>
    /// 描画処理<br/>
    /// スケジューラはENDOFFRAMEなべし
    /// </summary>
    void Render();
}

} // namespace RenderHeads.Media.AVProVideo
