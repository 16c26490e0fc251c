using UnityEngine;

namespace Evvivia {

/// <summary>
/// リソースをキャッシュより取得する、もしくはダウンロードするローダー。
/// バイト列、テキスト、テクスチャ、オーディオクリップとして取得できる。
/// </summary>
public interface IResourceLoader :
    ILoader<byte[]>,
    ILoader<string>,
    ILoader<Texture2D>,
    ILoader<AudioClip> {
}

} // namespace Evvivia
