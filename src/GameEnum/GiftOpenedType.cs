/*
 * Opened gift kinds, CARD at zero, through OTHER at ten.
 */
namespace GameEnum
{
    public enum GiftOpenedType
    {
        CARD,
        ABILITY,
        DRESS,
        ITEM,
        KEY_ITEM,
        EXCHANGE_MATERIAL,
        GACHA_TICKET,
        LUNA,
        QUARTZ,
        SUPPORT,
        OTHER,
    }
}
