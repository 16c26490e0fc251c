/*
 * Event kinds NORMAL, DAILY and BIG_BOSS, valued zero to two.
 */
namespace GameEnum
{
    public enum EventType
    {
        NORMAL,
        DAILY,
        BIG_BOSS,
    }
}
