/*
 * Gacha error codes; NONE is zero and so the default value.
 */
namespace GameEnum
{
    public enum GachaErrCode
    {
        NONE,
        ALREADY_DREW,
        QUARTZ_INSUFFICIENT,
        ITEM_INSUFFICIENT,
    }
}
