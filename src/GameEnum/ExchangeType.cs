/*
 * Exchange kinds, ITEM at zero, through EC at five.
 */
namespace GameEnum
{
    public enum ExchangeType
    {
        ITEM,
        LUNA,
        SELL_POINT,
        POINT,
        EVENT,
        EC,
    }
}
