namespace SRDebugger {
    /// <summary>
    /// Delegate for OnPanelVisibilityChanged
    /// </summary>
    /// <param name="isVisible">Whether the panel is now visible or not visible</param>
    public delegate void VisibilityChangedDelegate(bool isVisible);
}
