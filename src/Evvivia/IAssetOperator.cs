using UnityEngine;

namespace Evvivia {

/// <summary>
/// 1つのAssetBundleに対する操作を行う。
/// </summary>
public interface IAssetOperator {

    /// <summary>
    /// AssetBundleの名前
    /// </summary>
    string Name { get; }

    /// <summary>
    /// AssetBundleをロードしている回数
    /// </summary>
    int ReferenceCount { get; }

    /// <summary>
    /// AssetBundle全体から読み込む
    /// </summary>
    /// <typeparam name="T">Asset型</typeparam>
    T LoadAsset<T>() where T : Object;

    /// <summary>
    /// AssetBundle全体から、指定したAsset名のComponentを一つ取得
    /// </summary>
    /// <typeparam name="T">Asset型</typeparam>
    /// <param name="assetName">Asset名</param>
    T LoadAsset<T>(string assetName) where T : Object;

    /// <summary>
    /// AssetBundle全体から非同期で読み込む
    /// </summary>
    /// <typeparam name="T">Asset型</typeparam>
    LoadRequest<T> LoadAssetAsync<T>() where T : Object;

    /// <summary>
    /// AssetBundle全体から、指定したAsset名のComponentを一つ取得（非同期で読み込む）
    /// </summary>
    /// <typeparam name="T">Asset型</typeparam>
    /// <param name="assetName">Asset名</param>
    LoadRequest<T> LoadAssetAsync<T>(string assetName) where T : Object;

    /// <summary>
    /// AssetBundle全体から、指定した型の物を全て読み込む
    /// </summary>
    /// <typeparam name="T">Asset型</typeparam>
    T[] LoadAllAssets<T>() where T : Object;

    /// <summary>
    /// AssetBundle全体から非同期で、指定した型の物を全て読み込む
    /// </summary>
    /// <typeparam name="T">Asset型</typeparam>
    LoadRequest<T> LoadAllAssetsAsync<T>() where T : Object;

    /// <summary>
    /// AssetBundle全体から、指定したAsset名のComponentをSubAssetを含め全て読み込む
    /// </summary>
    /// <typeparam name="T">Asset型</typeparam>
    /// <param name="assetName">Asset名</param>
    T[] LoadAssetWithSubAssets<T>(string assetName) where T : Object;

    /// <summary>
    /// AssetBundle全体から非同期で、指定したAsset名のComponentをSubAssetを含め全て読み込む
    /// </summary>
    /// <typeparam name="T">Asset型</typeparam>
    /// <param name="assetName">Asset名</param>
    LoadRequest<T> LoadAssetWithSubAssetsAsync<T>(string assetName) where T : Object;

    /// <summary>
    /// AssetBundleを手動でアンロードする
    /// </summary>
    void Unload();

    /// <summary>
    /// AssetBundleに指定した名前のAssetが含まれているか
    /// </summary>
    /// <param name="assetName">判定するAsset名</param>
    bool Contains(string assetName);

    /// <summary>
    /// AssetBundleに含まれる全てのAssetの名前を取得する
    /// </summary>
    string[] GetAllAssetNames();

    /// <summary>
    /// AssetBundleの依存先を取得する
    /// </summary>
    string[] GetAllDependencies();
}

} // namespace Evvivia
