/*
 * Dress reaction kinds, NORMAL at zero through SPECIAL at five.
 */
namespace GameEnum
{
    public enum DressReactionType
    {
        NORMAL,
        LOVE,
        LIKE,
        HATE,
        EMBARRASSED,
        SPECIAL,
    }
}
