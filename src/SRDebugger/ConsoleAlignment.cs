namespace SRDebugger {
    /// <summary>
    /// Determines which edge of the screen for docked mode the panel should be displayed on.
    /// </summary>
    public enum ConsoleAlignment {
        /// <summary>
        /// Top is zero and so is the default alignment.
        /// </summary>
        Top,
        /// <summary>
        /// Bottom takes the value one.
        /// </summary>
        Bottom
    }
}
