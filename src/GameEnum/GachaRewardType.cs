/*
 * Gacha reward kinds RARE1 to RARE4, valued zero to three.
 */
namespace GameEnum
{
    public enum GachaRewardType
    {
        RARE1,
        RARE2,
        RARE3,
        RARE4,
    }
}
