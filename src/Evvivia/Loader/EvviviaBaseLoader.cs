/*
 * Provides the shared download path for loaders that keep files in local cache storage.
 * PreDownload resolves an item through the subclass and asks the cache whether the stored copy is
 * latest or old. It deletes an old copy, books space for the item's size and then starts the
 * subclass's Download. While a download for a name is running, its callbacks are kept in
 * _callbackPool, so later requests for that name join it instead of starting another. When the
 * download ends, the booked space is settled or freed, the pool entry is removed and every joined
 * callback is invoked.
 */
using System;
using System.Collections.Generic;
using Evvivia.Caching;
using Evvivia.Data;
using UnityEngine;

namespace Evvivia.Loader
{
    internal abstract class EvviviaBaseLoader
    {
        protected EvviviaCaching _caching;

        /// <summary>
        /// Maps an item name to the callbacks waiting on its running download. An entry exists only
        /// from the start of a download until its completion.
        /// </summary>
        private Dictionary<string, CallbackEvents> _callbackPool = new Dictionary<string, CallbackEvents>(100);

        /// <summary>
        /// Holds multicast completion and progress events for one download. A null initial handler
        /// is replaced by an empty delegate, and Add skips nulls, so the Call methods never invoke
        /// a null event.
        /// </summary>
        class CallbackEvents
        {
            static Action<DownloadError> emptyOnComplete = delegate { };
            static OnDownloadProgress emptyOnProgress = delegate { };

            event Action<DownloadError> onComplete;
            event OnDownloadProgress onProgress;

            public CallbackEvents(Action<DownloadError> onComplete, OnDownloadProgress onProgress)
            {
                this.onComplete = onComplete ?? emptyOnComplete;
                this.onProgress = onProgress ?? emptyOnProgress;
            }

            public void Add(Action<DownloadError> onComplete, OnDownloadProgress onProgress)
            {
                if (onComplete != null) this.onComplete += onComplete;
                if (onProgress != null) this.onProgress += onProgress;
            }

            public void CallOnComplete(DownloadError err)
            {
                onComplete(err);
            }

            public void CallOnProgress(string name, ulong receivedLength, ulong contentLength)
            {
                onProgress(name, receivedLength, contentLength);
            }
        }

        public EvviviaBaseLoader(EvviviaCaching caching)
        {
            this._caching = caching;
        }

        protected abstract Item GetItemByName(string name);

        protected abstract void Download(string name, string objectName, string path, string md5, Action<Error> onComplete, Action<ulong, ulong> onProgress);

        protected abstract string GetStorageBucket(Item data);

        protected abstract string GetStorageFileName(Item data);

        public bool CanDownloadWithoutLoad => true;

        public void PreDownload(string name, Action<DownloadError> onComplete, OnDownloadProgress onProgress = null)
        {
            CallbackEvents events = null;
            var safeOnComplete = onComplete.TrySafeWrap();
            // A download for this name is already running, so the caller's callbacks are added to
            // it and no second download starts.
            if (_callbackPool.TryGetValue(name, out events))
            {
                events.Add(onComplete, onProgress);
                return;
            }
            var data = GetItemByName(name);
            if (data == null)
            {
                safeOnComplete(Error.CreateDatabaseNotFoundError(name));
                return;
            }
            var bucket = GetStorageBucket(data);
            var fileName = GetStorageFileName(data);
            // IsCached is given the bucket, the file name and the item's size. Only Latest and Old
            // are handled in the switch; any other state goes straight on to a fresh download.
            var cacheState = _caching.IsCached(bucket, fileName, data.size);

            switch (cacheState)
            {
                case CacheState.Latest:
                    // A latest copy completes at once with no error and no progress reports.
                    safeOnComplete(null);
                    return;
                case CacheState.Old:
                    // An old copy must be deleted before downloading again. If deletion fails, the
                    // request ends with an error before any space is booked.
                    if (!_caching.DeleteCache(bucket))
                    {
                        safeOnComplete(new Error("evvivia.load.unknown_reason", "Old file couldn't delete! FileName='{0}'", bucket));
                        return;
                    }
                    break;
            }

            // Space for data.size is booked before downloading. On success DefiniteOccupied
            // settles the booking for this bucket and file, and its result becomes the reported
            // error. On failure FreeOccupied releases the same size.
            if (!_caching.BookOccupied(data.size))
            {
                safeOnComplete(new Error("evvivia.io.storage_full", "No space to downlaod file: name='{0}'", data.name));
                return;
            }

            // The pool entry is added only after all early exits, so a failed lookup, delete or
            // booking never leaves the name registered.
            events = new CallbackEvents(safeOnComplete, onProgress);
            _callbackPool.Add(name, events);
            var path = _caching.GetDownloadDestination(bucket);
            Download(name, data.objectName, path, data.md5, err =>
            {
                if (err == null)
                {
                    err = _caching.DefiniteOccupied(bucket, fileName, data.size);
                }
                else
                {
                    _caching.FreeOccupied(data.size);
                }
                // The entry is removed before the callbacks run, so a callback that calls
                // PreDownload again for the same name starts a new check instead of joining a
                // finished download.
                _callbackPool.Remove(name);
                events.CallOnComplete(err);
            }, (receivedLength, contentLength) => {
                events.CallOnProgress(name, receivedLength, contentLength);
            });
        }
    }
}
