namespace Evvivia {

/// <summary>
/// AssetLoaderがアセット取得時に返すエラー（ロードのエラーを含む）
/// </summary>
public interface AssetLoaderError : LoadError {
}

} // namespace Evvivia
