/*
 * Loads one resource as a queued work item, in two phases driven by the load executor. Prepare
 * waits until the manager is ready. It then marks the request executable at once if the latest
 * copy is cached; otherwise it starts PreDownload and marks it executable from the download
 * callback, storing any error. Execute then either reports that error or runs the loader's
 * LoadLocalResource coroutine and passes the loaded object to the callback.
 */
using System.Collections;
using UnityEngine;
using System;
using Loader = Evvivia.Loader;
using Data = Evvivia.Data;

namespace Evvivia.Loader
{
    internal sealed class ResourceLoadRequest<T> : BaseRequest
    {
        private static readonly string TAG = "Evvivia/Asset/ResourceLoadRequest";

        private EvviviaResourceLoader _loader;
        private Action<T, LoadError> _callback;
        private OnDownloadProgress _onProgress;
        private Data.Item _item;
        private DownloadError _err;
        /// <summary>
        /// This flag stays false while a download is running; the executor reads it through
        /// CanExecute.
        /// </summary>
        private bool _canExecute;


        public ResourceLoadRequest(EvviviaResourceLoader loader, Data.Item item,
            Action<T, LoadError> onComplete, OnDownloadProgress onProgress)
        {
            _loader = loader;
            _callback = onComplete;
            _onProgress = onProgress;
            _item = item;
        }
        public override string Name
        {
            get
            {
                return _item.name;
            }
        }

        public override bool CanExecute
        {
            get
            {
                return _canExecute;
            }
        }

        public override IEnumerator Prepare()
        {
            while (!EvviviaManager.Internal.IsReady)
            {
                yield return null;
            }

            // When the latest copy is cached, PreDownload is skipped entirely, so no progress
            // callbacks fire.
            if (EvviviaManager.Caching.IsLatestResourceCached(_item.name))
            {
                _canExecute = true;
            }
            else
            {
                _loader.PreDownload(_item.name, downloadError =>
                {
                    // Both fields are set in the same callback, so by the time CanExecute is true,
                    // _err already holds the download result.
                    _canExecute = true;
                    _err = downloadError;
                }, _onProgress);
            }
        }

        public override IEnumerator Execute()
        {
            // A download error is reported as a LoadError with default(T), and the file is never
            // read.
            if (_err != null)
            {
                _callback(default(T), (LoadError)_err);
                yield break;
            }
            yield return _loader.LoadLocalResource<T>(_item, obj =>
            {
                _callback(obj, null);
            });
        }

        
    }
}
