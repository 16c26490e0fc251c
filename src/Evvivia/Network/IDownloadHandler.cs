using System;

namespace Evvivia.Network {

/// <summary>
/// Disposable, so the owner must dispose it after the download.
/// </summary>
internal interface IDownloadHandler: IDisposable {

    /// <summary>
    /// ダウンロードしたデータ
    /// </summary>
    byte[] data { get; }

    /// <summary>
    /// データの受信が行われたか
    /// </summary>
    bool IsDone { get; }

    /// <summary>
    /// データ破損などのエラーが発生しているか。
    /// </summary>
    bool IsError { get; }

    /// <summary>
    /// 送信される全データのサイズを取得
    /// </summary>
    /// <param name="contentLength">データサイズ</param>
    void ReceiveContentLength(int contentLength);

    /// <summary>
    /// 受信データを処理する
    /// </summary>
    /// <param name="data">データ</param>
    /// <param name="dataLength">データ長</param>
    /// <returns>処理が行われた場合はtrue</returns>
    bool ReceiveData(byte[] data, int dataLength);

    /// <summary>
    /// 受信完了処理
    /// </summary>
    void CompleteContent();
}

} // namespace Evvivia.Network
