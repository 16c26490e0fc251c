/*
 * Gacha kinds, NONE at zero, through LIMITED_COUNT at five.
 */
namespace GameEnum
{
    public enum GachaType
    {
        NONE,
        TICKET,
        ARENA,
        COMBINE,
        COMPLEX_LIMITED,
        LIMITED_COUNT,
    }
}
