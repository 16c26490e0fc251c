/*
 * Gift kinds: ALL at zero, then CARD, ABILITY, OTHER.
 */
namespace GameEnum
{
    public enum GiftType
    {
        ALL,
        CARD,
        ABILITY,
        OTHER,
    }
}
