namespace Evvivia
{
    /// <summary>
    /// Adds the evvivia.load. group on top of the download and database codes.
    /// </summary>
    public class LoadErrorCode : DownloadErrorCode
    {
        public const string LoadUnknownReason = "evvivia.load.unknown_reason";
        public const string LoadCancel = "evvivia.load.cancel";

        protected LoadErrorCode()
        {}

        /// <summary>
        /// Returns true if the error code defines a load error.
        /// </summary>
        public static bool Defines(string code)
        {
            return code != null && code.StartsWith("evvivia.load.");
        }

        /// <summary>
        /// The new modifier hides the inherited Contains. Static calls bind to the class named, so
        /// LoadErrorCode.Contains accepts the database, network, io and load prefixes.
        /// </summary>
        internal static new bool Contains(string code)
        {
            return DownloadErrorCode.Contains(code) || Defines(code);
        }
    }

    /// <summary>
    /// Asset loader codes use their own evvivia.asset_loader. prefix, so LoadErrorCode.Defines does
    /// not match them.
    /// </summary>
    public sealed class AssetLoaderErrorCode : LoadErrorCode
    {
        public const string AssetLoaderTypeDiffered = "evvivia.asset_loader.type_differed";
        public const string AssetLoaderIncorrectName = "evvivia.asset_loader.incorrect_name";

        private AssetLoaderErrorCode()
        {}

        /// <summary>
        /// Returns true if the error code defines an AssetLoader specific LOAD error.
        /// </summary>
        public static bool Defines(string code)
        {
            return code != null && code.StartsWith("evvivia.asset_loader.");
        }

        internal static new bool Contains(string code)
        {
            return LoadErrorCode.Contains(code) || Defines(code);
        }
    }
}
