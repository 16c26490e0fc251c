/*
 * Wraps one loaded AssetBundleData and forwards every load to its Unity AssetBundle, turning the
 * async loads into LoadRequest objects. Naming and unloading go back to the AssetBundleManager
 * that created the operator. ReferenceCount and the dependency list come from the data rather than
 * from the bundle. The operator keeps no state besides its manager and its data.
 */
using System.IO;
using UnityEngine;

namespace Evvivia.Asset
{
    /// <summary>
    /// What one load of an asset bundle hands to its caller. The main asset is the one named
    /// after the bundle's file name. Unload gives back this load's hold on the bundle.
    /// </summary>
    internal sealed class AssetOperator : IAssetOperator
    {
        readonly AssetBundleManager _manager;
        readonly AssetBundleData _data;

        public AssetOperator(AssetBundleManager manager, AssetBundleData data)
        {
            _manager = manager;
            _data = data;
        }

        public string Name { get { return _data.AssetBundleName; } }

        public int ReferenceCount { get { return _data.ReferenceCount; } }

        /// <summary>
        /// Path.GetFileName keeps the part after the last separator: a bundle named "chara/c001"
        /// has "c001" as its main asset.
        /// </summary>
        string MainAssetName { get { return Path.GetFileName(Name); } }

        public T LoadAsset<T>() where T : Object
        {
            return LoadAsset<T>(MainAssetName);
        }

        public T LoadAsset<T>(string assetName) where T : Object
        {
            return _data.AssetBundle.LoadAsset<T>(assetName);
        }

        public LoadRequest<T> LoadAssetAsync<T>() where T : Object
        {
            return LoadAssetAsync<T>(MainAssetName);
        }

        public LoadRequest<T> LoadAssetAsync<T>(string assetName) where T : Object
        {
            return new LoadRequest<T>(_data.AssetBundle.LoadAssetAsync<T>(assetName));
        }

        public T[] LoadAllAssets<T>() where T : Object
        {
            return _data.AssetBundle.LoadAllAssets<T>();
        }

        public LoadRequest<T> LoadAllAssetsAsync<T>() where T : Object
        {
            return new LoadRequest<T>(_data.AssetBundle.LoadAllAssetsAsync<T>());
        }

        public T[] LoadAssetWithSubAssets<T>(string assetName) where T : Object
        {
            return _data.AssetBundle.LoadAssetWithSubAssets<T>(assetName);
        }

        public LoadRequest<T> LoadAssetWithSubAssetsAsync<T>(string assetName) where T : Object
        {
            return new LoadRequest<T>(_data.AssetBundle.LoadAssetWithSubAssetsAsync<T>(assetName));
        }

        public void Unload()
        {
            // Unloads by name through the manager, never by calling Unload on _data.AssetBundle
            // directly.
            _manager.UnloadAssetBundle(Name);
        }

        public bool Contains(string assetName)
        {
            return _data.AssetBundle.Contains(assetName);
        }

        public string[] GetAllAssetNames()
        {
            return _data.AssetBundle.GetAllAssetNames();
        }

        public string[] GetAllDependencies()
        {
            // Read from the record in RawData rather than asked of the loaded AssetBundle.
            return _data.RawData.AllDependentNames;
        }
    }
}
