namespace GameEnum
{
    /// <summary>
    /// Named as GameEnum.SkillType's members: Convert maps one to the other by name.
    /// </summary>
    public enum BattleSkillType
    {
        LEADER,
        ACTIVE,
    }
}
