using Evvivia.Loader;

namespace Evvivia.Network {

/// <summary>
/// Adds SetName to the request contract for naming the download.
/// </summary>
internal interface IDownloadRequest : IRequest {
    /// <summary>
    /// WWWで使用する名前を設定する
    /// </summary>
    /// <param name="name">ダウンロード時の名前</param>
    void SetName(string name);
}

} // namespace Evvivia.Network
