/*
 * Runs a download with HttpWebRequest, whose async callbacks work off the main thread while the
 * Execute coroutine polls each frame. RequestStatus holds the state the callbacks write and the
 * coroutine reads, with its cross-thread fields marked volatile. The chain is: optionally write
 * the POST body, then BeginGetResponse; ResponseCallback creates the handler; ReadCallBack feeds
 * 64 KiB reads into the handler until the stream ends; Finish sets _finished. Execute then waits
 * for the handler when the status is 200 and stores it, or maps the status to an error.
 */
using Evvivia.Util;
using System;
using System.Collections;
using System.IO;
using System.Net;

namespace Evvivia.Network
{
	sealed class HttpDownloadRequest<T> : BaseDownloadRequest<T>

		where T : IDownloadHandler
	{
		Func<T> _factory;
		IUploadHandler _uploadHandler;
		RequestStatus _status;

		public HttpDownloadRequest (string url, 
			                        WebHeaderCollection header, 
			                        Func<T> downloadHandlerFactory, 
			                        IUploadHandler uploadHandler, 
			                        Action<T, Error> onComplete, 
			                        Action<ulong, ulong> onProgress)
			: base (url, header, onComplete, onProgress)
		{
			_factory = downloadHandlerFactory;
			_uploadHandler = uploadHandler;
		}

		public override IEnumerator Execute ()
		{
			Init ();
			// A new RequestStatus per Execute gives each retry a fresh request, read buffer and
			// handler.
			_status = new RequestStatus (_url, _header, _factory);
			if (_uploadHandler != null) {
				_status.SetRequestData (_uploadHandler);
				_status._request.BeginGetRequestStream (RequestStatus.GetRequestStreamCallback, _status);
			} else {
				_status._request.BeginGetResponse (RequestStatus.ResponseCallback, _status);
			}
			while (!_status._finished) {

				yield return null;
				// TimeoutWatcher has already recorded the timeout through Abort, so the coroutine
				// just stops.
				if (_isAborted) {
					yield break;
				}
			}
			// Final progress report, since TimeoutWatcher may not have polled after the last read.
			_onProgress.Call ((ulong)_status._readSize, (ulong)_status._contentLength);
			// Only exactly 200 counts as success; the code stays 0 when the request failed without
			// any HTTP response.
			if (_status._responseCode == 200) {
				// Waits for the handler's own completion, such as a file handler's writer thread.
				while (!_status._downloadHandler.IsDone) {
					yield return null;
				}
				SetResult (_status._downloadHandler, null);
			} else {
				// A lost connection takes precedence over the status-code mapping.
				if (!CanReach ()) {
					yield break;
				}
				string errCode;
				DownloadErrorCode.ConvertErrorCode (_status._responseCode, out errCode);
				SetResult (default(T), new Error (errCode, 
					                     "Download error: url='{0}' status={1}, description='{2}', exception='{3}'", 
					                     _url, 
					                     _status._responseCode.ToString (), 
					                     _status._responseDescription, 
					                     _status._exceptionMessage));
			}
		}

		protected override void CalculateProgress ()
		{
			_contentLength = _status._contentLength;
			_receivedLength = _status._readSize;
		}

		public override void Abort (Error err)
		{
			// _status exists only once Execute has started; the handler is stored as-is, default
			// if no response arrived yet.
			_status._request.Abort ();
			SetResult (_status._downloadHandler, err);
		}

		class RequestStatus
		{
			static readonly BufferPool BufferPool = new BufferPool (BufferSize, 1);
			const int BufferSize = 64 * 1024;

			Func<T> _factory;
			byte[] _readBuffer;
			Stream _resStream;

			public HttpWebRequest _request;
			public T _downloadHandler;
			public byte[] _requestData;
			public volatile int _responseCode;
			public volatile string _responseDescription;
			public volatile uint _contentLength;
			public volatile uint _readSize;
			public volatile bool _finished;
			public volatile string _exceptionMessage;

			public RequestStatus (string url, WebHeaderCollection header, Func<T> downloadHandlerFactory)
			{
                _readBuffer = BufferPool.GetBuffer();
				_factory = downloadHandlerFactory;
				_request = (HttpWebRequest)WebRequest.Create (url);
				_request.AllowAutoRedirect = true;
				if (header != null) {
					_request.Headers.Add (header);
				}
			}

			public void SetRequestData (IUploadHandler uploadHandler)
			{
				_request.Method = "POST";
				// Sends the body without first waiting for a 100-Continue reply.
				_request.ServicePoint.Expect100Continue = false;
				_request.ContentType = uploadHandler.contentType;
				_requestData = uploadHandler.data;
			}

			/// <summary>
			/// Ends one attempt: it captures status and description from a WebException's response,
			/// closes streams and returns the read buffer; _finished is written last so Execute
			/// reads the other fields only after they are set.
			/// </summary>
			public void Finish (WebException e = null)
			{
				if (e != null) {
					_exceptionMessage = e.Message;
					var resp = e.Response as HttpWebResponse;
					if (resp != null) {
						_responseCode = (int)resp.StatusCode;
						_responseDescription = resp.StatusDescription;
						resp.Close ();
					}
				}

				if(_resStream != null) {
					_resStream.Dispose ();
				}
				BufferPool.ReturnBuffer (_readBuffer);
				_finished = true;
			}

			public static void GetRequestStreamCallback (IAsyncResult result)
			{
				var status = (RequestStatus)result.AsyncState;

				try {
					var req = status._request;
					using (var stream = req.EndGetRequestStream (result)) {
						stream.Write (status._requestData, 0, status._requestData.Length);
					}
					req.BeginGetResponse (ResponseCallback, status);
				} catch(WebException e) {
                    status.Finish(e);
				}
			}

			public static void ResponseCallback (IAsyncResult result)
			{
				var status = (RequestStatus)result.AsyncState;

				try {
					var request = status._request;
					var response = (HttpWebResponse)request.EndGetResponse (result);


					status._responseCode = (int)response.StatusCode;
					status._resStream = response.GetResponseStream ();
					// The handler is created only once a response exists, so a failure before this
					// point leaves it at its default.
					status._downloadHandler = status._factory ();

					if (status._downloadHandler.IsError) {
						status.Finish ();
						return;
					}

					var contentLen = response.ContentLength;
					// A negative ContentLength (unknown length, e.g. -1) becomes 0, and progress
					// totals then report 0.
					status._contentLength = contentLen >= 0 ? (uint)contentLen : 0;
					status._downloadHandler.ReceiveContentLength ((int)status._contentLength);
					status._resStream.BeginRead (status._readBuffer, 0, BufferSize, ReadCallBack, status);
				} catch(WebException e) {
                    status.Finish(e);
                }

			}

			static void ReadCallBack (IAsyncResult result)
			{
				var status = (RequestStatus)result.AsyncState;

				try {
					var read = status._resStream.EndRead (result);
					if (read > 0) {
						status._readSize += (uint)read;
						
						var receivedData = status._downloadHandler.ReceiveData (status._readBuffer, read);
						// A handler that refuses data stops the transfer: the request is aborted
						// and CompleteContent is not called.
						if (!receivedData) {
							// 传输中止
							status._request.Abort ();
							status.Finish ();
							return;
						}
						// Each read is started from the previous callback, so only one read at a
						// time uses _readBuffer.
						status._resStream.BeginRead (status._readBuffer, 0, BufferSize, ReadCallBack, status);
					} else {
						// A zero-byte read marks the end of the stream.
						status._downloadHandler.CompleteContent ();
						status.Finish ();
					}
				} catch (WebException e) {
					status.Finish (e);
				}
			}
		}
	}
}
