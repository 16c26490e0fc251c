namespace GameEnum
{
    /// <summary>
    /// A master value; no member is named by the code.
    /// </summary>
    public enum ConditionGachaDrawDistinctionType
    {
    }
}
