/*
 * Keeps one scene-surviving loader per key. EternalLoad adds an AssetLoader component the first
 * time a key is seen, then reuses that component for every later load under the same key.
 */
using UnityEngine;

using CAB;

using TalsaRa;


using System.Collections.Generic;



public class DalnomexResourceManager : MonoBehaviourExtendSingleton<DalnomexResourceManager>
{
    Dictionary<string, AssetLoader> loaders = new Dictionary<string, AssetLoader>();

    protected override void OnAwake()
    {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Each distinct key gets its own AssetLoader component on this object. Repeated calls with one
    /// key go through the same loader.
    /// </summary>
    public void EternalLoad<T>(string key, string assetName, AssetLoader.LoadCallback<T> callback) where T : Object
    {
        AssetLoader loader;
        if (!loaders.TryGetValue(key, out loader))
        {
            loader = this.AddComponent<AssetLoader>();
            loaders.Add(key, loader);
        }

        loader.LoadMainAsset(assetName, callback);
    }
}
