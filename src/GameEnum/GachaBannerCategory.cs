namespace GameEnum
{
    /// <summary>
    /// NONE, then GameEnum.BannerCategory's names: a banner's link category is parsed by name.
    /// </summary>
    public enum GachaBannerCategory
    {
        NONE,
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
