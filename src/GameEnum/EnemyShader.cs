/*
 * Enemy shader kinds; NONE is zero, and each CYBER colour has a plain and a TYPE2 member.
 */
namespace GameEnum
{
    public enum EnemyShader
    {
        NONE,
        DARK,
        SHADY,
        ANCIENT,
        BERSERK,
        CYBER_RED,
        CYBER_BLUE,
        CYBER_GREEN,
        CYBER_WHITE,
        CYBER_BLACK,
        CYBER_RED_TYPE2,
        CYBER_BLUE_TYPE2,
        CYBER_GREEN_TYPE2,
        CYBER_WHITE_TYPE2,
        CYBER_BLACK_TYPE2,
    }
}
