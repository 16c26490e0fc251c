/*
 * Three placement positions, left to right, numbered from zero upward.
 */
namespace Home.Training
{
    // 配置する場所
    public enum Slot
    {
        LEFT = 0,
        CENTER,
        RIGHT,
    }
}
