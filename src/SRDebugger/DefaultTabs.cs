namespace SRDebugger {
    /// <summary>
    /// List of available default debug panel tabs.
    /// </summary>
    public enum DefaultTabs {
        /// <summary>
        /// Implicitly numbered from zero in declaration order.
        /// </summary>
        SystemInformation,
        Options,
        Console,
        Profiler,
        /// <summary>
        /// BugReporter is last, so reordering the tabs changes their values.
        /// </summary>
        BugReporter
    }
}
