namespace GameEnum
{
    /// <summary>
    /// NONE, then GameEnum.SkillEffectTarget's names: Convert maps them by name.
    /// </summary>
    public enum BattleTargetType
    {
        NONE,
        ONE,
        ALL,
        RED,
        BLUE,
        GREEN,
        WHITE,
        BLACK,
        HP_LESS,
    }
}
