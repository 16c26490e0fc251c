namespace GameEnum
{
    /// <summary>
    /// In the order of the day (GameDefine.GetDayTerm).
    /// </summary>
    public enum DayTerm
    {
        MIDNIGHT,
        MORNING,
        DAYTIME,
        EVENING,
        NIGHT,
    }
}
