namespace Evvivia {
/// <summary>
/// リソースのロード状況を通知するデリゲート
/// </summary>
/// <param name="name">ロード中のリソース名</param>
/// <param name="receivedLength">受信ずみのデータ量</param>
/// <param name="contentLength">受信予定のデータ量</param>
public delegate void OnDownloadProgress(
    string name,
    ulong  receivedLength,
    ulong  contentLength
);

/// <summary>
/// エクゼキュータを使用してリソースをロードするためのインターフェース。
/// </summary>
public interface ILoader {
    /// <summary>
    /// ローダー作成時に、キャッシュからの取得とダウンロードが行われる場合にtrue。<br/>
    /// falseの場合、キャッシュに保存する前にAssetBundleを展開してしまう可能性があるため、
    /// プリロードのチェックなどを行い、ロード時は強制的にダウンロードするようにする。
    /// </summary>
    bool CanDownloadWithoutLoad { get; }

    /// <summary>
    /// リソースをキャッシュにプリダウンロードする。
    /// </summary>
    /// <param name="name">リソース名</param>
    /// <param name="onComplete">ダウンロード完了時に呼ばれるコールバック</param>
    /// <param name="onProgress">ダウンロードの進捗報告を受けるコールバック</param>
    void PreDownload(
        string                 name,
        System.Action<DownloadError> onComplete,
        OnDownloadProgress           onProgress = null
    );
}

/// <summary>
/// エクゼキュータを使用してリソースをロードするためのインターフェース。
/// </summary>
/// <typeparam name="T">リソースの種類</typeparam>
public interface ILoader<T> : ILoader {
    /// <summary>
    /// リソースをキャッシュより取得する。キャッシュにない場合はダウンロードを行う。
    /// </summary>
    /// <param name="name">リソース名</param>
    /// <param name="onComplete">ロード完了時に呼ばれるコールバック</param>
    /// <param name="onProgress">ダウンロードの進捗報告を受けるコールバック</param>
    void LoadFromCacheOrDownload(
        string                         name,
        System.Action<T, LoadError> onComplete,
        OnDownloadProgress                     onProgress = null
    );
}

} // namespace Evvivia
