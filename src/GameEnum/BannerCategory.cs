namespace GameEnum
{
    /// <summary>
    /// Where a banner leads; GachaBannerCategory is parsed from these names.
    /// </summary>
    public enum BannerCategory
    {
        NOTICE,
        EVENT,
        GACHA,
        INVITATION,
        TOWER,
        HELP,
        MISSION,
        EXCHANGE,
    }
}
