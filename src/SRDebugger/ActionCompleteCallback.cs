namespace SRDebugger {
    /// <summary>
    /// Callback is only provided inline in the editor.
    /// </summary>
    public delegate void ActionCompleteCallback(bool success);
}
