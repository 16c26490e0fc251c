/*
 * Battle voice kinds; OTHER is zero and so the default.
 */
namespace GameEnum
{
    public enum BattleVoiceType
    {
        OTHER,
        CRITICAL,
        SPECIAL,
        INTIMACY,
    }
}
