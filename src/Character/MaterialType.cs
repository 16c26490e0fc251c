namespace Character
{
    /// <summary>
    /// The kind of a character material, by its shader's name (MaterialData).
    /// </summary>
    public enum MaterialType
    {
        OPAQUE,
        SKIN,
        CUTOUT,
        HAIR_FRONT,
        HAIR,
        EYE_BASE,
        EYE,
        TRANSPARENT,
    }
}
