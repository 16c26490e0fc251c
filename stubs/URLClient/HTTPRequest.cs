// Stands in for URLClient's HTTPRequest: URL, method, headers, basic-auth user and body of one HTTP request.
using System.Collections.Generic;

namespace URLClient
{
	public class HTTPRequest
	{
		public HTTPRequest(string url, Dictionary<string, string> headers)
		{
			Url = url;
			Method = "GET";
			Headers = new Dictionary<string, string>();
			if (headers != null)
			{
				foreach (var pair in headers)
				{
					Headers[pair.Key] = pair.Value;
				}
			}
		}

		public string Url { get; private set; }
		public string Method { get; private set; }
		public Dictionary<string, string> Headers { get; private set; }
		public byte[] Body { get; private set; }
		public string ContentType { get; private set; }

		public string authUser;
		public string authPassword;

		public void SetHeader(string key, string value)
		{
			Headers[key] = value;
		}

		public HTTPRequest Get()
		{
			Method = "GET";
			Body = null;
			ContentType = null;
			return this;
		}

		public HTTPRequest Post(byte[] body, string contentType)
		{
			Method = "POST";
			Body = body;
			ContentType = contentType;
			return this;
		}
	}
}
