namespace CAB.Bridge {
    /// <summary>
    /// Answer of the native side: the result text, or an error text (null when there is none).
    /// </summary>
    public delegate void BridgeCallback(string result, string error);
}
