/*
 * Ban levels: NORMAL at zero, then WARN and BAN.
 */
namespace GameEnum
{
    public enum BanType
    {
        NORMAL,
        WARN,
        BAN,
    }
}
