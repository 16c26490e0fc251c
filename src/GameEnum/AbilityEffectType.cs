namespace GameEnum
{
    /// <summary>
    /// Named as GameEnum.Parameter's members: Convert maps one to the other by name.
    /// </summary>
    public enum AbilityEffectType
    {
        ATTACK,
        DEFENSE,
        HEALTH,
        SPEED,
        AGILITY,
        ACCURACY,
        CRITICAL_RATE,
    }
}
