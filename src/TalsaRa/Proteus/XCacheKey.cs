/*
 * Holds a cache key, by default Base64 of a SHA-256 hash over eight random characters plus local
 * Unix time; UpdateKey ignores null or empty keys.
 */
namespace TalsaRa.Proteus
{
	public class XCacheKey
	{
		public XCacheKey()
		{
			this.KeyString = this.CreateCacheKey();
		}

		public string KeyString{ get; private set; }

		public XCacheKey UpdateKey(string key)
		{
			if(!string.IsNullOrEmpty(key))
			{
				this.KeyString = key;
			}

			return this;
		}

		private string CreateCacheKey()
		{
			var value = NetworkUtility.GenerateRandomString( 8 ) + TimeUtility.GetLocalUnix();
			var bytes = NetworkUtility.GetHash( value , HashType.SHA256 );
			return NetworkUtility.EncodeBase64( bytes );
		}
	}
}
