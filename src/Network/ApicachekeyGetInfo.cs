/*
 * Wraps a cache-key API response and exposes its key, success flag and key type.
 */
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// APIキャッシュキーの情報
	/// </summary>
	public class ApicachekeyGetInfo
	{
		private ApicachekeyGetResponseDto _data;
		public ApicachekeyGetInfo(ApicachekeyGetResponseDto data)
		{
			_data = data;
			// A null response gives key type NONE, while the other properties read the stored
			// response directly.
			this.keyType = data == null ? GameEnum.ApiCacheKeyKeyType.NONE : data.key_type;
		}

		/// <summary>
		/// api_cache_key
		/// </summary>
		public GameEnum.ApiCacheKeyKeyType keyType { get; private set; }

		public string apicacheKey { get { return _data.api_cache_key; } }

		public bool success { get { return _data.success; } }

		/// <summary>
		/// apic_cache_key が空出なければ true
		/// </summary>
		public bool hasApicacheKey { get { return !string.IsNullOrEmpty(apicacheKey); } }
	}
}
