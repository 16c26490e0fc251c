namespace GameEnum
{
    /// <summary>
    /// Lower case: parsed by name from the server's target_type.
    /// </summary>
    public enum CampaignRewardTargetType
    {
        all,
        ability,
        item,
    }
}
