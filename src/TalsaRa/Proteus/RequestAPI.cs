using System.Collections.Generic;

namespace TalsaRa.Proteus
{
	/// <summary>
	/// Sends several API calls in one request. The body lists each call's method, sequence and
	/// body; a cached request also sends its cache key so that a retry gets the same answer.
	/// </summary>
	public class RequestAPI<T> : RequestParameterBase<ResponseAPI<T>, T> where T : ResponseDtoBase
	{
		public const string CACHE_KEY_HEADER = "x-cache-key";

		private List<ApiMethod<T>> _apis;
		private XCacheKey _cacheKey;

		public RequestAPI(List<ApiMethod<T>> apis, bool enableCache, CreateCacheKeyHendler createCacheKey)
		{
			_apis = apis ?? new List<ApiMethod<T>>();

			var key = enableCache ? new XCacheKey() : null;
			if (createCacheKey != null)
			{
				key = createCacheKey(key);
			}
			_cacheKey = key;

			response = new ResponseAPI<T>(_apis);
		}

		public override string path
		{
			get { return "/api"; }
		}

		public override Dictionary<string, string> GenerateHeaderParameter()
		{
			var header = new Dictionary<string, string>();
			if (_cacheKey != null)
			{
				header.Add(CACHE_KEY_HEADER, _cacheKey.KeyString);
			}
			return header;
		}

		public override Dictionary<string, object> GenerateBodyParameter()
		{
			var list = new List<object>();
			foreach (var api in _apis)
			{
				list.Add(new Dictionary<string, object>
				{
					{ "method", api.request.method },
					{ "sequence", api.request.sequence },
					{ "body", api.request.body },
				});
			}
			return new Dictionary<string, object> { { "api", list } };
		}
	}
}
