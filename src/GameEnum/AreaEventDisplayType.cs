/*
 * Area display kinds, numbered from zero in declared order.
 */
namespace GameEnum
{
    public enum AreaEventDisplayType
    {
        NORMAL,
        EVENT,
        DAILY,
        KEY_DAILY,
    }
}
