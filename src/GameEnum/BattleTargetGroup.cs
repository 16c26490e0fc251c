namespace GameEnum
{
    /// <summary>
    /// NONE, then GameEnum.SkillBattleTarget's names: Convert maps them by name.
    /// </summary>
    public enum BattleTargetGroup
    {
        NONE,
        ENEMY,
        USER,
        ALL,
    }
}
