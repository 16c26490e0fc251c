/*
 * Tracks one asset bundle's loaded state and reference count, and drives its load as a two-step
 * request. AssetBundleLoadRequest.Prepare waits until the manager is ready. It then either finds
 * the latest bundle already cached or starts a pre-download whose callback marks the request
 * executable. Execute then loads from cache or download and stores the resulting AssetBundle on
 * the shared AssetBundleData. AssetBundleData holds the request in its request field, and
 * IsRequestCompleted reads that request's status.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Evvivia;
using Evvivia.Data;
using Evvivia.Loader;

namespace Evvivia.Asset
{
    internal sealed class AssetBundleData
    {
        /// <summary>
        /// The reference count starts at zero, so AddReference must be called before the request's
        /// Execute runs; otherwise the load ends as Cancel.
        /// </summary>
        public AssetBundleData(Evvivia.Data.Item item)
        {
            RawData = item;
            ReferenceCount = 0;
        }

        public string AssetBundleName
        {
            get
            {
                return RawData.name;
            }
        }

        public Evvivia.Data.Item RawData { get; private set; }

        /// <summary>
        /// Both Complete and Error count as finished, so a true result does not mean AssetBundle
        /// was set; NotStart, Loading and Cancel all give false.
        /// </summary>
        public bool IsRequestCompleted
        {
            get
            {
                if (request == null)
                {
                    // リクエスト前のDependを解決しようとした場合、必ずここに来る
                    return false;
                }

                return request.status == LoadStaus.Complete || request.status == LoadStaus.Error;
            }
        }

        public AssetBundle AssetBundle { get; set; }

        public AssetBundleLoadRequest request;

        /// <summary>
        /// Nothing bounds this below zero, and Execute treats any value of zero or less as
        /// cancelled.
        /// </summary>
        public int ReferenceCount { get; private set; }

        public bool IsUnloadRequested { get; set; }

        public void AddReference()
        {
            ++ReferenceCount;
        }

        /// <summary>
        /// Returns the count after decrementing, so going from 1 to 0 returns 0 and the caller can
        /// decide when to unload.
        /// </summary>
        public int RemoveReference()
        {
            return --ReferenceCount;
        }

        /// <summary>
        /// Does nothing if no bundle was loaded. Otherwise it unlocks the cached entry first and
        /// passes unloadAllLoadedObjects straight to AssetBundle.Unload.
        /// </summary>
        public void UnloadAssetBundle(bool unloadAllLoadedObjects)
        {
            if (AssetBundle == null)
            {
                return;
            }

            EvviviaManager.Internal._caching.UnlockAssetBundle(RawData);
            AssetBundle.Unload(unloadAllLoadedObjects);
        }
    }


    internal sealed class AssetBundleLoadRequest : BaseRequest
    {
        private static readonly string Tag = "Evvivia/Asset/LoadRequest";

        public LoadStaus status { get; set; }
        public LoadError errorInfo { get; set; }
        public override string Name
        {
            get
            {
                return assetbundledata.AssetBundleName;
            }
        }
        public override bool CanExecute
        {
            get
            {
                return _canExecute;
            }
        }

        /// <summary>
        /// Stays false only when the loader can download without loading; in every other case the
        /// constructor sets it true, so the request can execute without waiting for Prepare's
        /// download.
        /// </summary>
        bool _canExecute = false;
        public AssetBundleData assetbundledata;
        OnDownloadProgress _onProgress;

        public AssetBundleLoadRequest(AssetBundleData data, OnDownloadProgress onProgress)
        {
            this.assetbundledata = data;
            this.status = LoadStaus.NotStart;
            this._onProgress = onProgress;

            if (EvviviaManager.AssetBundleLoader.CanDownloadWithoutLoad == false)
            {
                this._canExecute = true;
            }
        }

        /// <summary>
        /// Polls once per frame until the manager is ready. If the latest bundle is cached,
        /// execution is allowed at once. Otherwise the pre-download starts and the method returns
        /// immediately; its callback later sets _canExecute and copies the download error, whether
        /// the download succeeded or failed.
        /// </summary>
        public override IEnumerator Prepare()
        {
            while (EvviviaManager.Internal.IsReady == false)
            {
                yield return null;
            }

            // 最新アセットバンドルのチェック
            if (EvviviaManager.Caching.IsLatestAssetBundleCached(assetbundledata.AssetBundleName) == true)
            {
                _canExecute = true;
                yield break;
            }

            ((ILoader)EvviviaManager.AssetBundleLoader).PreDownload(assetbundledata.AssetBundleName, (DownloadError downloadError) =>
            {
                _canExecute = true;
                errorInfo = (LoadError)downloadError;
            }, _onProgress);
        }

        /// <summary>
        /// Cancels without loading if no references remain. Otherwise the loader callback sets
        /// Complete and stores the bundle, or sets Error and stores the error.
        /// </summary>
        public override IEnumerator Execute()
        {
            if (assetbundledata.ReferenceCount <= 0)
            {
                status = LoadStaus.Cancel;
                yield break;
            }

            // Status is set to Loading before the load starts, so the WaitWhile below cannot end
            // early. If the callback runs synchronously, the wait ends at once.
            status = LoadStaus.Loading;
            EvviviaManager.AssetBundleLoader.LoadFromCacheOrDownload(assetbundledata.AssetBundleName, (AssetBundle ab, LoadError err) =>
            {
                if (err == null)
                {
                    status = LoadStaus.Complete;
                    assetbundledata.AssetBundle = ab;
                }
                else
                {
                    status = LoadStaus.Error;
                    errorInfo = err;
                }
            }, _onProgress);

            yield return new WaitWhile(() => { return status == LoadStaus.Loading; });
        }
    }
}
