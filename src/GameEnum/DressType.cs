namespace GameEnum
{
    /// <summary>
    /// NONE first; GameEnumExtend.DRESS_TYPES lists the slots in this order.
    /// </summary>
    public enum DressType
    {
        NONE,
        HAIR,
        FACE,
        BODY,
        ACCE_HEAD,
        ACCE_FACE,
        ACCE_HAND,
    }
}
