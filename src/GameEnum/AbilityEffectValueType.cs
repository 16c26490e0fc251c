/*
 * Ability effect value kinds: NONE at zero, then FIXED and RATE.
 */
namespace GameEnum
{
    public enum AbilityEffectValueType
    {
        NONE,
        FIXED,
        RATE,
    }
}
