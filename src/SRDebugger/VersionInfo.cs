namespace SRDebugger {
    /// <summary>
    /// Provides version information about SRDebugger in string form
    /// </summary>
    public static class VersionInfo {
        /// <summary>
        /// A const string, so it is copied into assemblies that reference it at compile time.
        /// </summary>
        public const string Version = "1.4.7";
    }
}
