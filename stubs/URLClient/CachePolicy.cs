// Stands in for URLClient's CachePolicy: whether a response may come from a cache.
namespace URLClient
{
	public enum CachePolicy
	{
		UseProtocolCachePolicy,
		ReloadIgnoringLocalAndRemoteCacheData,
	}
}
