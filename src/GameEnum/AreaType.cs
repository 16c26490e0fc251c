/*
 * Area kinds from NORMAL at zero; UNKNOWN is last, at five.
 */
namespace GameEnum
{
    public enum AreaType
    {
        NORMAL,
        EVENT,
        TOWER,
        EC,
        TUTORIAL,
        UNKNOWN,
    }
}
