// Stands in for URLClient's HTTPResponseMemoryStreamHandler: keeps the answer's body in memory and
// carries the cache policy of the request it handles.
using System.IO;
using System.Net;

namespace URLClient
{
	public class HTTPResponseMemoryStreamHandler
	{
		public HTTPResponseMemoryStreamHandler()
		{
			CachePolicy = CachePolicy.UseProtocolCachePolicy;
		}

		public CachePolicy CachePolicy { get; private set; }

		public void SetCachePolicy(CachePolicy policy)
		{
			CachePolicy = policy;
		}

		internal IHTTPResponse Receive(HttpStatusCode statusCode, HTTPHeaders headers, Stream body)
		{
			var memory = new MemoryStream();
			body.CopyTo(memory);
			return new HTTPResponse(statusCode, headers, memory.ToArray());
		}
	}
}
