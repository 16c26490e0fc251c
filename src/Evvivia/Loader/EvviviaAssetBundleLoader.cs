/*
 * Loads asset bundles by first making sure the bundle file is present and current in local
 * storage, then opening it from disk. The base class does the item lookup, cache check, space
 * booking and merging of concurrent downloads. This subclass supplies the item lookup, the
 * download call and the storage naming. Once PreDownload reports no error, a coroutine on the load
 * executor opens the file with AssetBundle.LoadFromFileAsync. On success it refreshes and locks
 * the bucket and names the bundle before handing it to the caller.
 */
using System;
using System.Collections;
using Evvivia.Caching;
using Evvivia.Data;
using UnityEngine;

namespace Evvivia.Loader
{
    internal sealed class EvviviaAssetBundleLoader : EvviviaBaseLoader,
        ILoader<AssetBundle>,
        ILoader
    {
        public EvviviaAssetBundleLoader(EvviviaCaching caching) : base(caching) { }

        protected override Item GetItemByName(string name)
        {
            return EvviviaManager.Internal._dataManager.GetAssetBundleItemByName(name, false);
        }

        protected override void Download(string name, string objectName, string path, string md5, Action<Error> onComplete, Action<ulong, ulong> onProgress)
        {
            EvviviaManager.Internal._evviviaAPI.DownloadAssetBundle(name, objectName, path, md5, onComplete, onProgress);
        }

        protected override string GetStorageBucket(Item data)
        {
            return _caching.GetAssetBundleBucket(data);
        }

        protected override string GetStorageFileName(Item data)
        {
            return _caching.GetAssetBundleFileName(data);
        }

        /// <summary>
        /// Completion is always asynchronous on success, because the file is opened in a coroutine.
        /// On failure, an error found during the pre-download check can be reported before this
        /// method returns.
        /// </summary>
        public void LoadFromCacheOrDownload(string assetBundleName, Action<AssetBundle, LoadError> onComplete,
            OnDownloadProgress onProgress = null)
        {
            var safeOnComplete = onComplete.TrySafeWrap();
            PreDownload(assetBundleName, err =>
            {
                if (err != null)
                {
                    // A download or cache error ends the load here, and no coroutine is started.
                    safeOnComplete(null, (LoadError)err);
                    return;
                }
                // The file is opened only after PreDownload reports no error, either because the
                // cached copy was already latest or because a fresh download finished.
                EvviviaManager.Internal._loadExecutor.StartCoroutine(LoadFromFileAsync(assetBundleName, safeOnComplete));
            }, onProgress);
        }

        private IEnumerator LoadFromFileAsync(string assetBundleName, Action<AssetBundle, LoadError> onComplete)
        {
            // The item, bucket and file name are resolved again here with the same methods
            // PreDownload used, so the path points at the file that was checked or downloaded.
            var data = GetItemByName(assetBundleName);
            var bucket = GetStorageBucket(data);
            var localPath = _caching.GetStorageFilePath(bucket, GetStorageFileName(data));
            var req = AssetBundle.LoadFromFileAsync(localPath);

            yield return req;

            var ab = req.assetBundle;

            // A null bundle means Unity could not open the file. The error message is formatted
            // with the bucket, not the bundle name.
            if (ab == null)
            {
                onComplete(null,
                    new Error("evvivia.load.unknown_reason", "Load failed! FileName='{0}'", bucket));
                yield break;
            }
            // The bucket's reference date is updated and its storage is locked only when the
            // bundle opened successfully.
            _caching.UpdateReferenceDate(bucket);
            _caching.LockStorage(bucket);
            ab.name = assetBundleName;
            onComplete(ab, null);
        }

        /// <summary>
        /// The explicit ILoader members just forward to the base class members of the same name.
        /// </summary>
        void ILoader.PreDownload(string name, Action<DownloadError> onComplete, OnDownloadProgress onProgress = null)
        {
            base.PreDownload(name, onComplete, onProgress);
        }

        bool ILoader.CanDownloadWithoutLoad => base.CanDownloadWithoutLoad;
    }
}
