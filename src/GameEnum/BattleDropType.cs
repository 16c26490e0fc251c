namespace GameEnum
{
    /// <summary>
    /// Lower case: parsed by name from the server's reward_type.
    /// </summary>
    public enum BattleDropType
    {
        ability,
        card,
        exchange_material,
        item,
        key_item,
    }
}
