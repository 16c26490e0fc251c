namespace GameEnum
{
    /// <summary>
    /// Named as the first six of GameEnum.Rarity, lowest first: Convert maps them by name.
    /// </summary>
    public enum AbilityRarity
    {
        N,
        HN,
        R,
        HR,
        SR,
        SSR,
    }
}
