namespace Evvivia
{
    /// <summary>
    /// Fixed values of the framework's requests.
    /// </summary>
    internal static class Const
    {
        /// <summary>
        /// Sent with every download, so the server can tell the framework and its version.
        /// </summary>
        public static readonly string UserAgent = "Evvivia/" + EvviviaManager.Version;
    }
}
