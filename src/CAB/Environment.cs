namespace CAB
{
    /// <summary>
    /// Server environment the SDK connects to.
    /// </summary>
    public enum Environment
    {
        Production,
        Staging,
    }
}
