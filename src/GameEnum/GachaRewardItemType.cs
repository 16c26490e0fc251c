namespace GameEnum
{
    /// <summary>
    /// Lower case: parsed by name from the server's reward_type.
    /// </summary>
    public enum GachaRewardItemType
    {
        point,
        item,
        ability,
    }
}
