// Stands in for URLClient's HTTPClient: sends one HTTPRequest through System.Net.Http while a coroutine
// waits on WaitUntilDone; Response is null when no answer came (no connection, timeout).
using System;
using System.Collections;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace URLClient
{
	public class HTTPClient : IDisposable
	{
		static readonly HttpClient Http = new HttpClient(new HttpClientHandler { UseCookies = false }) { Timeout = Timeout.InfiniteTimeSpan };

		readonly HTTPRequest _request;
		readonly HTTPResponseMemoryStreamHandler _handler;
		readonly CancellationTokenSource _cancel = new CancellationTokenSource();
		TimeSpan _timeout = TimeSpan.FromSeconds(100);
		Task<IHTTPResponse> _task;

		public HTTPClient(HTTPRequest request, HTTPResponseMemoryStreamHandler handler)
		{
			_request = request;
			_handler = handler;
		}

		public IHTTPResponse Response { get; private set; }

		public void SetConnectionTimeout(float seconds)
		{
			_timeout = TimeSpan.FromSeconds(seconds);
		}

		public IEnumerator WaitUntilDone()
		{
			if (_task == null)
			{
				_task = SendAsync();
			}
			while (!_task.IsCompleted)
			{
				yield return null;
			}
			Response = _task.Status == TaskStatus.RanToCompletion ? _task.Result : null;
		}

		async Task<IHTTPResponse> SendAsync()
		{
			var message = new HttpRequestMessage(new HttpMethod(_request.Method), _request.Url);
			if (_request.Body != null)
			{
				message.Content = new ByteArrayContent(_request.Body);
				if (!string.IsNullOrEmpty(_request.ContentType))
				{
					message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(_request.ContentType);
				}
			}
			foreach (var pair in _request.Headers)
			{
				if (!message.Headers.TryAddWithoutValidation(pair.Key, pair.Value) && message.Content != null)
				{
					message.Content.Headers.Remove(pair.Key);
					message.Content.Headers.TryAddWithoutValidation(pair.Key, pair.Value);
				}
			}
			if (!string.IsNullOrEmpty(_request.authUser) && !string.IsNullOrEmpty(_request.authPassword))
			{
				var token = Convert.ToBase64String(Encoding.UTF8.GetBytes(_request.authUser + ":" + _request.authPassword));
				message.Headers.Authorization = new AuthenticationHeaderValue("Basic", token);
			}
			if (_handler.CachePolicy == CachePolicy.ReloadIgnoringLocalAndRemoteCacheData)
			{
				message.Headers.CacheControl = new CacheControlHeaderValue { NoCache = true };
				message.Headers.Pragma.ParseAdd("no-cache");
			}
			_cancel.CancelAfter(_timeout);
			using (var answer = await Http.SendAsync(message, HttpCompletionOption.ResponseContentRead, _cancel.Token).ConfigureAwait(false))
			{
				var headers = new HTTPHeaders();
				foreach (var header in answer.Headers)
				{
					headers.Add(header.Key, header.Value);
				}
				foreach (var header in answer.Content.Headers)
				{
					headers.Add(header.Key, header.Value);
				}
				var body = await answer.Content.ReadAsStreamAsync().ConfigureAwait(false);
				return _handler.Receive(answer.StatusCode, headers, body);
			}
		}

		public void Dispose()
		{
			_cancel.Dispose();
		}
	}
}
