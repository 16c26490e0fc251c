/*
 * Gacha label colours; ORANGE is the only member, with value zero.
 */
namespace GameEnum
{
    public enum GachaLabelColor
    {
        ORANGE,
    }
}
