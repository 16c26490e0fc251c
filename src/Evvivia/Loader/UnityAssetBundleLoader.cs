/*
 * Loads asset bundles through a single API call that both downloads and loads them, using the
 * bundle's object name and CRC. It manages no local storage of its own. Concurrent requests for
 * the same name share one call: while it runs, their callbacks are kept in _callbackPool, and all
 * of them receive the same bundle and error. PreDownload is built on this load; it unloads the
 * resulting bundle and passes on only errors with download error codes.
 */
using System;
using System.Collections.Generic;
using Data = Evvivia.Data;
using Manager = Evvivia.EvviviaManager;
using UnityEngine;

namespace Evvivia.Loader
{
    internal sealed class UnityAssetBundleLoader : ILoader<AssetBundle>, ILoader
    {
        private Dictionary<string, CallbackEvents> _callbackPool = new Dictionary<string, CallbackEvents>(100);

        public UnityAssetBundleLoader() { }

        class CallbackEvents
        {
            static Action<AssetBundle, LoadError> emptyOnComplete = delegate { };
            static OnDownloadProgress emptyOnProgress = delegate { };

            event Action<AssetBundle, LoadError> onComplete;
            event OnDownloadProgress onProgress;

            public CallbackEvents(Action<AssetBundle, LoadError> onComplete, OnDownloadProgress onProgress)
            {
                this.onComplete = onComplete ?? emptyOnComplete;
                this.onProgress = onProgress ?? emptyOnProgress;
            }

            public void Add(Action<AssetBundle, LoadError> onComplete, OnDownloadProgress onProgress)
            {
                if (onComplete != null) this.onComplete += onComplete;
                if (onProgress != null) this.onProgress += onProgress;
            }

            public void CallOnComplete(AssetBundle assetBundle, LoadError err)
            {
                onComplete(assetBundle, err);
            }

            public void CallOnProgress(string name, ulong receivedLength, ulong contentLength)
            {
                onProgress(name, receivedLength, contentLength);
            }
        }

        /// <summary>
        /// This is false because this loader can only download a bundle by loading it; PreDownload
        /// goes through a full load.
        /// </summary>
        public bool CanDownloadWithoutLoad => false;

        public void LoadFromCacheOrDownload(string assetBundleName, Action<AssetBundle, LoadError> onComplete,
            OnDownloadProgress onProgress = null)
        {
            CallbackEvents events = null;
            var safeOnComplete = onComplete.TrySafeWrap();
            // A load for this name is already running, so the new callbacks join it and no second
            // API call is made.
            if (_callbackPool.TryGetValue(assetBundleName, out events))
            {
                events.Add(safeOnComplete, onProgress);
                return;
            }

            var data = Manager.Internal._dataManager.GetAssetBundleItemByName(assetBundleName, false);
            // An unknown name fails at once and is never added to the pool.
            if (data == null)
            {
                safeOnComplete(null, Error.CreateDatabaseNotFoundError(assetBundleName));
                return;
            }

            events = new CallbackEvents(safeOnComplete, onProgress);
            _callbackPool.Add(assetBundleName, events);

            Manager.Internal._evviviaAPI.DownloadAndLoadAssetBundle(data.objectName, data.crc,
                (assetBundle, err) =>
                {
                    // The entry is removed before the callbacks run, so a callback can start a
                    // fresh load for the same name.
                    _callbackPool.Remove(assetBundleName);
                    events.CallOnComplete(assetBundle, err);
                },
                (receivedLength, contentLength) =>
                {
                    events.CallOnProgress(assetBundleName, receivedLength, contentLength);
                });
        }

        public void PreDownload(string name, Action<DownloadError> onComplete, OnDownloadProgress onProgress = null)
        {
            LoadFromCacheOrDownload(name, (ab, err) => {
                // A pre-download does not need the bundle, so it is unloaded with false, which
                // keeps any objects already loaded from it.
                if (ab != null) ab.Unload(false);
                // Only errors whose Code is listed in DownloadErrorCode are passed on. Any other
                // error becomes null, so the caller sees success.
                if (err != null && !DownloadErrorCode.Contains(err.Code)) err = null;

                onComplete.TrySafeInvoke((DownloadError)err);
            }, onProgress);
        }
    }
}
