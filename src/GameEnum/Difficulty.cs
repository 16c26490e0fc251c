/*
 * Difficulty levels NORMAL, HARD and HELL, valued zero to two.
 */
namespace GameEnum
{
    public enum Difficulty
    {
        NORMAL,
        HARD,
        HELL,
    }
}
