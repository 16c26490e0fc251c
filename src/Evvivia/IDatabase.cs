using System.Collections.Generic;

namespace Evvivia {

/// <summary>
/// リソース情報のデータベース
/// </summary>
public interface IDatabase {

    /// <summary>
    /// 全てのAssetBundle名を取得
    /// </summary>
    string[] GetAllAssetBundleNames();

    /// <summary>
    /// 全てのリソース名を取得
    /// </summary>
    string[] GetAllResourceNames();

    /// <summary>
    /// 指定したAssetBundleの合計サイズを取得
    /// </summary>
    /// <param name="names">AssetBundle名</param>
    long GetTotalAssetBundlesSize(params string[] names);

    /// <summary>
    /// 指定したAssetBundleの合計サイズを取得
    /// </summary>
    /// <param name="names">AssetBundle名</param>
    long GetTotalAssetBundlesSize(IList<string> names);

    /// <summary>
    /// 指定したリソースの合計サイズを取得
    /// </summary>
    /// <param name="names">リソース名</param>
    long GetTotalResourcesSize(params string[] names);

    /// <summary>
    /// 指定したリソースの合計サイズを取得
    /// </summary>
    /// <param name="names">リソース名</param>
    long GetTotalResourcesSize(IList<string> names);
}

} // namespace Evvivia
