/*
 * Card kinds ATTACK, DEFENSE, HEALTH and SUPPORT, valued zero to three.
 */
namespace GameEnum
{
    public enum CardType
    {
        ATTACK,
        DEFENSE,
        HEALTH,
        SUPPORT,
    }
}
