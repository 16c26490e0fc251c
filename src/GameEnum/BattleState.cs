/*
 * Battle phases START, MAIN and END, valued zero to two.
 */
namespace GameEnum
{
    public enum BattleState
    {
        START,
        MAIN,
        END,
    }
}
