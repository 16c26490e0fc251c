namespace TalsaRa.Proteus
{
	/// <summary>
	/// Given the key made for a request (null when the request is not cached), returns the key
	/// to send, e.g. one kept from an earlier try so the server answers it from its cache.
	/// </summary>
	public delegate XCacheKey CreateCacheKeyHendler(XCacheKey key);
}
