namespace GameEnum
{
    /// <summary>
    /// A server value; no member is named by the code.
    /// </summary>
    public enum CharacterFeeling
    {
    }
}
