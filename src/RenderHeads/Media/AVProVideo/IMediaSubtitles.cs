namespace RenderHeads.Media.AVProVideo {

/// <summary>
/// 動画と一緒に表示する字幕テキストを使用するためのインターフェース
/// </summary>
public interface IMediaSubtitles {

    /// <summary>
    /// SRT形式の字幕テキストを読み込む
    /// </summary>
    /// <param name="data">字幕テキスト</param>
    bool LoadSubtitlesSRT(string data);

    /// <summary>
    /// 現在の字幕番号を返す
    /// </summary>
    int GetSubtitleIndex();

    /// <summary>
    /// 現在の字幕テキストを取得
    /// </summary>
    string GetSubtitleText();
}

} // namespace RenderHeads.Media.AVProVideo
