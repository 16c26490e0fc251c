/*
 * Disposable upload payload that pairs a content type with raw bytes.
 */
namespace Evvivia.Network {

internal interface IUploadHandler : System.IDisposable {
    string   contentType { get; }
    byte[] data { get; }
}

} // namespace Evvivia.Network
