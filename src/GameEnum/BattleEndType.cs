/*
 * Battle outcomes: WIN is zero and the default, then LOSE, DRAW.
 */
namespace GameEnum
{
    public enum BattleEndType
    {
        WIN,
        LOSE,
        DRAW,
    }
}
