/*
 * Story kinds: NONE at zero, then named occasions, with OTHER last at ten.
 */
namespace GameEnum
{
    public enum ForceStoryType
    {
        NONE,
        BIRTHDAY,
        NEWYEAR,
        VALENTINE,
        WHITEDAY,
        APRILFOOL,
        ANNIVERSARY,
        MOON,
        HALLOWEEN,
        CHRISTMAS,
        OTHER,
    }
}
