/*
 * Queues web downloads through an executor base class, either keeping the response body in memory
 * or writing it to a file with an MD5 check. Each public Request or RequestAndSave overload builds
 * a request through Dispatcher, wraps the caller's callbacks, hands the request to the inherited
 * Request for queuing and returns it, with shorter overloads passing null for the header, body or
 * hash. Progress callbacks add per-request byte deltas to shared network statistics counters.
 * AbortAll and a storage-full write error both pass a single error to PandemicPanic.
 * RequestAfterCachingIsReady delays queuing in a coroutine until caching reports ready.
 */
using System;
using System.Collections;
using System.Net;

using Evvivia;
using Evvivia.Network;
using Evvivia.Util;
using Evvivia.Loader;

using UnityEngine.Experimental.Networking;

namespace Evvivia.Loader
{
    internal sealed class Downloader : BaseExecutor
    {
        static readonly string LocalTag = "Evvivia/Downloader";
        /// <summary>
        /// Used whenever MaxParallel is assigned zero or less.
        /// </summary>
        static readonly int LocalDefaultParallel = 2;
        /// <summary>
        /// These overrides give the base class this executor's tag and its fallback parallel count
        /// of 2.
        /// </summary>
        protected override string Tag { get { return LocalTag; } }
        protected override int DefaultParallel { get { return LocalDefaultParallel; } }

        /// <summary>
        /// Only the setter is overridden, so the base getter still applies.
        /// </summary>
        public override int MaxParallel
        {
            set
            {
                // The value is passed on unchanged, with no check made here.
                base.MaxParallel = value;
            }
        }

        public override void AbortAll()
        {
            // An inherited constant, so the code carries the evvivia.network.cancel value.
            var err = new Error(LoadErrorCode.NetworkCancel, "Download was cancelled with AbortAll");
            // PandemicPanic gets one shared cancel error, the same call RequestAndSave makes when
            // storage is full.
            PandemicPanic(err);
        }

        public void RequestAfterCachingIsReady<T>(string url, WebHeaderCollection header, Func<T> factory, Action<T, Error> onComplete, Action<ulong, ulong> onProgress)
            where T : DownloadHandler
        {
            // No request body is passed, and onComplete receives the handler built by factory,
            // typed as T, together with any error.
            var request = Dispatcher.CreateUnityRequest(url, header, factory, null, onComplete, onProgress);
            // The request is created at once but queued only later by the coroutine, and this
            // overload returns nothing, so the caller reaches it only through its callbacks.
            StartCoroutine(RequestAfterCachingIsReady(request));
        }

        /// <summary>
        /// Polls once per frame until caching reports ready, then queues the request normally.
        /// </summary>
        IEnumerator RequestAfterCachingIsReady(IRequest req)
        {
            // If caching never reports ready, the request is never queued and its callbacks never
            // run.
            while (!EvviviaManager.Caching.IsReady)
                yield return null;

            Request(req);
        }

        public IDownloadRequest Request(string url, WebHeaderCollection header, byte[] requestData, Action<byte[], Error> onComplete, Action<ulong, ulong> onProgress)
        {
            // A per-request progress mark, so statistics get only the bytes received since the
            // previous callback. For example, callbacks at 100 and then 300 add 100 and then 200.
            ulong lastProgress = 0;
            // The buffer handler keeps the whole body in memory and is read only once the request
            // finishes.
            var request =
                Dispatcher
                    .CreateRequest(url, header, Dispatcher.DownloadHanderBufferFactory(), requestData,
                                   (bufferHandler, err) =>
                                   {
                                       // On failure the buffer is not read and onComplete gets
                                       // null data with the error, so exactly one of the two
                                       // arguments is non-null.
                                       if (err != null)
                                           onComplete(null, err);
                                       else
                                           onComplete(bufferHandler.data, null);
                                   },
                                   (received, total) =>
                                   {
                                       Statistics.Network.Internal.downloadedBytes += (received - lastProgress);
                                       lastProgress = received;
                                       onProgress.Call(received, total);
                                   });
            // The request is queued before it is returned, so the caller gets one that has already
            // been handed to the queue.
            Request(request);
            return request;
        }

        public IDownloadRequest Request(string url, WebHeaderCollection header, Action<byte[], Error> onComplete, Action<ulong, ulong> onProgress)
        {
            // Passes null as requestData, so no body is supplied.
            return Request(url, header, null, onComplete, onProgress);
        }

        public IDownloadRequest Request(string url, Action<byte[], Error> onComplete, Action<ulong, ulong> onProgress)
        {
            // Passes a null header as well.
            return Request(url, null, onComplete, onProgress);
        }

        public IDownloadRequest RequestAndSave(string url, WebHeaderCollection header, string path, string md5, Action<Error> onComplete, Action<ulong, ulong> onProgress)
        {
            ulong lastProgress = 0;
            // The file handler factory captures path and md5, so every handler Dispatcher builds
            // from it writes to the same path and is checked against the same hash.
            var request =
                Dispatcher.CreateRequest(url, header, () => DownloadHandlerFile.Create(path, md5), null,
                                         (fileHandler, err) =>
                                         {
                                             // The checks run in a fixed order: transport error,
                                             // file write error, hash mismatch, then success. Only
                                             // the first that applies is reported, and onComplete
                                             // is called once.
                                             if (err != null)
                                             {
                                                 onComplete(err);
                                             }
                                             else if (fileHandler.IsError)
                                             {
                                                 // The partial file is removed so that a failed write
                                                 // leaves nothing at path.
                                                 FileUtil.FileDelete(path);

                                                 // The IO error message is mapped to a download error
                                                 // code, which is compared below with the
                                                 // storage-full code.
                                                 var code = DownloadErrorCode.FromIOExceptionMessage(fileHandler.ErrorMessage);
                                                 var error = new Error(code, "Failed to write file: path='{0}', message='{1}", path, fileHandler.ErrorMessage);
                                                 onComplete(error);
                                                 // A full disk affects every pending save, so after
                                                 // this error is reported the whole queue is aborted.
                                                 if (code == DownloadErrorCode.IOStorageFull)
                                                     PandemicPanic(error);
                                             }
                                             else if (fileHandler.IsHashDiffered)
                                             {
                                                 // Deleted so that a file with the wrong hash is
                                                 // never kept at path.
                                                 FileUtil.FileDelete(path);

                                                 // The error carries both the expected md5 and the
                                                 // handler's RealHash, so the mismatch can be seen
                                                 // from the message alone.
                                                 onComplete(new Error(DownloadErrorCode.NetworkMd5Checksum, "MD5 is differed: url='{0}' expected_MD5={1} real_md5={2}", url, md5, fileHandler.RealHash));
                                             }
                                             else
                                             {
                                                 // A null error signals success, and the written file
                                                 // stays at path.
                                                 onComplete(null);
                                             }
                                         },
                                         (received, total) =>
                                         {
                                             // Saved files also count toward
                                             // downloadedContentBytes, unlike buffer downloads.
                                             var diff = received - lastProgress;
                                             Statistics.Network.Internal.downloadedBytes += diff;
                                             Statistics.Network.Internal.downloadedContentBytes += diff;
                                             lastProgress = received;
                                             onProgress.Call(received, total);
                                         });

            Request(request);
            return request;
        }

        public IDownloadRequest RequestAndSave(string url, string path, string md5, Action<Error> onComplete, Action<ulong, ulong> onProgress)
        {
            // Passes a null header, keeping the given md5.
            return RequestAndSave(url, null, path, md5, onComplete, onProgress);
        }

        public IDownloadRequest RequestAndSave(string url, string path, Action<Error> onComplete, Action<ulong, ulong> onProgress)
        {
            // Passes a null md5 as well as a null header, so no expected hash is supplied to
            // DownloadHandlerFile.Create.
            return RequestAndSave(url, null, path, null, onComplete, onProgress);
        }
    }
}
