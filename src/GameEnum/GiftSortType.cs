/*
 * Gift sort orders: NEW is zero, EXPIRATION is one.
 */
namespace GameEnum
{
    public enum GiftSortType
    {
        NEW,
        EXPIRATION,
    }
}
