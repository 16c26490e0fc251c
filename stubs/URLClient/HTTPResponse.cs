// Stands in for URLClient's IHTTPResponse and its header set: status, headers (names without case) and body of one answer.
using System.Collections;
using System.Collections.Generic;
using System.Net;

namespace URLClient
{
	public interface IHTTPResponse
	{
		HttpStatusCode StatusCode { get; }
		HTTPHeaders Headers { get; }
		byte[] ContentToBytes();
	}

	public class HTTPHeaders : IEnumerable<KeyValuePair<string, string>>
	{
		readonly Dictionary<string, string> _values = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);

		internal void Add(string key, IEnumerable<string> values)
		{
			string joined = string.Join(", ", values);
			string current;
			_values[key] = _values.TryGetValue(key, out current) ? current + ", " + joined : joined;
		}

		public bool Contains(string key)
		{
			return key != null && _values.ContainsKey(key);
		}

		public string this[string key]
		{
			get
			{
				string value;
				return _values.TryGetValue(key, out value) ? value : null;
			}
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
		{
			return _values.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	internal class HTTPResponse : IHTTPResponse
	{
		readonly byte[] _content;

		public HTTPResponse(HttpStatusCode statusCode, HTTPHeaders headers, byte[] content)
		{
			StatusCode = statusCode;
			Headers = headers;
			_content = content;
		}

		public HttpStatusCode StatusCode { get; private set; }
		public HTTPHeaders Headers { get; private set; }

		public byte[] ContentToBytes()
		{
			return _content;
		}
	}
}
