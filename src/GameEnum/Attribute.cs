namespace GameEnum
{
    /// <summary>
    /// In the order of GameDefine.ALL_ATTRIBUTES.
    /// </summary>
    public enum Attribute
    {
        RED,
        BLUE,
        GREEN,
        WHITE,
        BLACK,
    }
}
