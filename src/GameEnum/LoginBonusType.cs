/*
 * Login bonus kinds NORMAL, BEGINNER and EVENT, valued zero to two.
 */
namespace GameEnum
{
    public enum LoginBonusType
    {
        NORMAL,
        BEGINNER,
        EVENT,
    }
}
