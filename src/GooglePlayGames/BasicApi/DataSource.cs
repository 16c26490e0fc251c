namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Enum to specify whether to return data from cache or from the network.
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// Read from cache, or cache and network.
        /// </summary>
        ReadCacheOrNetwork,

        /// <summary>
        /// Read from network only, no call to the Cache.
        /// </summary>
        ReadNetworkOnly,
    }
}
