namespace Evvivia
{
    /// <summary>
    /// Settings handed to EvviviaManager.Setup: which catalogue to follow (server, appId,
    /// version), how to cache, and how many downloads and loads run at once (0 = default).
    /// </summary>
    [System.Serializable]
    public class EvviviaSettings
    {
        /// <summary>
        /// Base URL of the asset server, ending with '/'.
        /// </summary>
        public string serverUrl;

        /// <summary>
        /// The asset set on the server (one per platform); the cache is kept per appId.
        /// </summary>
        public string appId;

        /// <summary>
        /// Asset version of the build; the local database is kept per version.
        /// </summary>
        public int version;

        /// <summary>
        /// Key of the local database file; null or empty keeps it unencrypted.
        /// </summary>
        public string aesKey;

        public CachingType cachingType = CachingType.EvviviaAutoDelete;

        public int maxParallelDownload;

        public int maxParallelLoad;

        /// <summary>
        /// Whether unloading a bundle also destroys the objects loaded from it.
        /// </summary>
        public bool unloadAll;
    }
}
