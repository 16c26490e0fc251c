/*
 * Series appearance kinds: NORMAL is zero, MIDDLE is one.
 */
namespace GameEnum
{
    public enum GachaSeriesAppearanceType
    {
        NORMAL,
        MIDDLE,
    }
}
