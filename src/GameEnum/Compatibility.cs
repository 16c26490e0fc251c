namespace GameEnum
{
    /// <summary>
    /// NONE for a pair outside the five attributes (GameDefine.GetCompatibility).
    /// </summary>
    public enum Compatibility
    {
        NONE,
        GOOD,
        NORMAL,
        BAD,
    }
}
