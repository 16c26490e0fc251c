/*
 * Ability value kinds; FIXED is zero and so the default, RATE one.
 */
namespace GameEnum
{
    public enum AbilityValueType
    {
        FIXED,
        RATE,
    }
}
