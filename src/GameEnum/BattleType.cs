/*
 * Battle kinds, STORY at zero, through TUTORIAL at four.
 */
namespace GameEnum
{
    public enum BattleType
    {
        STORY,
        EVENT,
        TOWER,
        ARENA,
        TUTORIAL,
    }
}
