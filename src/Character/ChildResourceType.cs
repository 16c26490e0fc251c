namespace Character
{
    /// <summary>
    /// Which part of a character a child resource is, by its name (CharacterModelDefine.GetResourceType).
    /// NONE is a name that is no character part.
    /// </summary>
    public enum ChildResourceType
    {
        NONE,
        BODY,
        FACE,
        HAIR,
        WEAPON,
        ANIMAL,
        PROP,
        OPTION,
    }
}
