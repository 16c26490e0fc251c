/*
 * Holds the shared lifecycle of one download attempt for the concrete request classes. Their
 * Execute calls Init, runs the transfer and stores one outcome through SetResult, where the first
 * stored handler or error wins. In parallel, TimeoutWatcher polls CalculateProgress every frame,
 * reports progress when the byte count moves, and aborts after a stall. Finish then lets a global
 * error interceptor ask for a retry. Without a retry it hands the stored handler and error to the
 * completion callback, and in either case it disposes the handler.
 */
using Evvivia.Loader;
using System;
using System.Collections;
using System.Net;
using UnityEngine;
using UnityEngine.Experimental.Networking;

namespace Evvivia.Network
{
    abstract class BaseDownloadRequest<T> : BaseRequest, IDownloadRequest
        where T : IDisposable
    {
        /// <summary>
        /// Seconds of real time that _receivedLength may stay unchanged before TimeoutWatcher
        /// aborts the request.
        /// </summary>
        private static readonly float StallTimeout = 10f;

        protected string _url;
        protected WebHeaderCollection _header;
        protected Action<T, Error> _onComplete;
        protected Action<ulong, ulong> _onProgress;
        protected ulong _receivedLength;
        protected ulong _contentLength;
        protected bool _isAborted;
        private string _name;
        protected Error _panicError;
        protected bool _shouldRetry;

        private T _downloadHandler;
        private Error _error;

        protected abstract void CalculateProgress();

        public BaseDownloadRequest(string url, WebHeaderCollection header, Action<T, Error> onComplete, Action<ulong, ulong> onProgress)
        {
            _url = url;
            _header = header;
            _onComplete = onComplete;
            _onProgress = onProgress;
        }

        public override string Name { get { return _name; } }

        public override Error PanicError { get { return _panicError; } }

        public override bool ShouldRetry { get { return _shouldRetry; } }

        /// <summary>
        /// Resets every per-attempt field so the same object can run Execute again after a retry;
        /// without it the first-result guard in SetResult would reject the new outcome.
        /// </summary>
        protected void Init()
        {
            _receivedLength = 0;
            _contentLength = 0;
            _isAborted = false;
            _panicError = null;
            _downloadHandler = default(T);
            _error = null;
            _shouldRetry = false;
        }

        public void SetName(string name)
        {
            _name = name;
        }

        /// <summary>
        /// The first call that stores a handler or an error wins, so a later Abort after
        /// completion, or a completion after Abort, is ignored; a call with a default handler and a
        /// null error stores nothing and leaves the slot open.
        /// </summary>
        protected void SetResult(T downloadHandler, Error err)
        {
            if (_downloadHandler != null || _error != null)
                return;
            _downloadHandler = downloadHandler;
            _error = err;
            // A file handler is disposed at once so its writer is told to finish and its pooled
            // buffer is returned; Dispose ignores a second call, so the later disposal in Finish
            // does nothing more.
            if (downloadHandler is DownloadHandlerFile)
            {
                ((DownloadHandlerFile)(object)downloadHandler).Dispose();
            }
        }

        /// <summary>
        /// When the device reports no connection, an unreachable error is recorded as both the
        /// panic error and the result, and false tells Execute to stop.
        /// </summary>
        protected bool CanReach()
        {
            var canReach = Application.internetReachability != NetworkReachability.NotReachable;
            if (!canReach)
            {
                _panicError = new Error("evvivia.network.unreachable", "Network is not reachable!");
                SetResult(default(T), _panicError);
            }
            return canReach;
        }

        /// <summary>
        /// Example: bytes stop at 5000 at t=3s; later polls see no change, and once a poll passes
        /// t=13s the request is aborted; any byte change restarts the stall clock.
        /// </summary>
        public override IEnumerator TimeoutWatcher()
        {
            var stallStartTime = Time.realtimeSinceStartup;
            while (true)
            {
                var duration = Time.realtimeSinceStartup - stallStartTime;
                var dlBytes = _receivedLength;
                CalculateProgress();
                if (dlBytes == _receivedLength)
                {
                    if (duration > StallTimeout)
                    {
                        Abort(new Error("evvivia.network.timeout",
                                        "Download timeouted: url='{0}', duration={1}",
                                        			_url,
                                        			duration.ToString ()));
                        // Set after Abort so the Execute loops, which check this flag every frame,
                        // stop on their next step.
                        _isAborted = true;
                        yield break;
                    }
                }
                else
                {
                    stallStartTime = Time.realtimeSinceStartup;
                    _onProgress.Call(_receivedLength, _contentLength);
                }
                yield return null;
            }
        }

        public override IEnumerator Finish()
        {
            // Errors whose code ends in ".cancel" skip the interceptor; the interceptor gets a
            // callback that sets _shouldRetry, and a retry suppresses onComplete while the handler
            // is still disposed.
            if (_error != null && !_error.Code.EndsWith(".cancel"))
            {
                var errorHandler = EvviviaManager.DownloadErrorInteceptor;
                if (errorHandler != null)
                {
                    yield return errorHandler(_error, () => _shouldRetry = true);
                }
            }
            if (!_shouldRetry)
            {
                _onComplete(_downloadHandler, _error);
            }
            if (_downloadHandler != null)
            {
                _downloadHandler.Dispose();
            }
        }

        public override void Panic(Error err)
        {
            // Reports the given error directly with no handler and ignores any stored result.
            _onComplete(default(T), err);
        }
    }
}
