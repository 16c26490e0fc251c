/*
 * Runs a download through UnityWebRequest inside the Execute coroutine. It builds a fresh handler
 * and an optional upload handler, sets User-Agent and any extra headers, and then waits for isDone
 * while watching the abort flag. It stores either the handler with an error mapped from the
 * response code, or the handler alone once any file writer is finished. Progress for asset-bundle
 * handlers is estimated from downloadProgress and Content-Length, and for other handlers comes
 * from downloadedBytes.
 */
using Evvivia.Loader;
using System;
using System.Collections;
using System.Net;
using UnityEngine;
using UnityEngine.Experimental.Networking;

namespace Evvivia.Network
{
    sealed class UnityDownloadRequest<T> : BaseDownloadRequest<T> where T : DownloadHandler
    {
        UnityWebRequest _req;
        Func<T> _downloadHandlerFactory;
        Func<UploadHandler> _uploadHandlerFactory;
        Func<UnityWebRequest, ulong, ulong> _getDownloadedBytes;

        public UnityDownloadRequest(string url,
            						WebHeaderCollection header,
            						Func<T> downloadHandlerFactory,
            						Func<UploadHandler> uploadHandlerFactory,
            						Action<T, Error> onComplete,
            						Action<ulong, ulong> onProgress) : base(url, header, onComplete, onProgress)
        {
            _downloadHandlerFactory = downloadHandlerFactory;
            _uploadHandlerFactory = uploadHandlerFactory;
            // The byte-count strategy is fixed per instance by the handler type T.
            if (typeof(T) == typeof(DownloadHandlerAssetBundle))
            {
                _getDownloadedBytes = UnityWebRequestExtensions.GetDownloadedBytesFromAssetBundle;
            }
            else
            {
                _getDownloadedBytes = (req, contentLength) => req.downloadedBytes;
            }
        }
        static readonly string ContentLength = "Content-Length";

		public override IEnumerator Execute ()
		{
			Init ();
			var url = _url;
			// The using disposes the request when the coroutine ends or its iterator is disposed.
			using (_req = new UnityWebRequest (url, null, _downloadHandlerFactory (), _uploadHandlerFactory == null ? null : _uploadHandlerFactory ())) {
				try {
					_req.SetRequestHeader ("User-Agent", Const.UserAgent);
					if (_header != null) {
						var headerKeys = _header.AllKeys;
						for (int i = 0; i < headerKeys.Length; i++) {
							var k = headerKeys [i];
							var v = _header [k];
							_req.SetRequestHeader (k, v);
						}
					}
					yield return _req.Send ();
					while (!_req.isDone) {
						yield return null;

						// Checked after each frame, so an abort from TimeoutWatcher ends the
						// coroutine on the next step.
						if (_isAborted) {
							yield break;
						}
					}
					// isError is set for system errors only; an HTTP error status (e.g. 404) shows in
					// responseCode, and ConvertErrorCode below maps it.
					if (_req.isError || _req.responseCode >= 400) {
						if (!CanReach ()) {
							yield break;
						}
						string errCode;
						DownloadErrorCode.ConvertErrorCode ((int)_req.responseCode, out errCode);
						SetResult (_req.downloadHandler as T, new Error (errCode, 
							                                    "Download error: url='{0}', status={1}, description='{2}'", 
							                                    url, 
							                                    _req.responseCode.ToString (), 
							                                    _req.error));

					} else {
						// As in HttpDownloadRequest, a file handler's writer thread is waited for, so its
						// error and hash are final when the result is read.
						var fileHandler = _req.downloadHandler as DownloadHandlerFile;
						while (fileHandler != null && !fileHandler.IsDone) {
							yield return null;
						}
						SetResult (_req.downloadHandler as T, null);
					}
				} finally {
					// Cleared so a later Abort takes the branch for no live request.
					_req = null;
				}
			}
		}

		protected override void CalculateProgress ()
		{
			// Content-Length is parsed only while no bytes have been counted; a missing header
			// makes TryParse leave 0, while a header "2048" gives 2048.
			if (_receivedLength == 0) {
				ulong.TryParse (_req.GetResponseHeader (ContentLength), out _contentLength);
			}
			_receivedLength = _getDownloadedBytes (_req, _contentLength);
		}

		public override void Abort (Error err)
		{
			if (_req != null) {
				_req.Abort ();
				SetResult (_req.downloadHandler as T, err);
			} else {
				// With no live request there is no handler, so only the error is recorded.
				SetResult (null, err);
			}
		}
    }
}
