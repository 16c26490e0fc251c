/*
 * Card result kinds: SUCCESS is zero, GREAT is one.
 */
namespace GameEnum
{
    public enum CardSuccessType
    {
        SUCCESS,
        GREAT,
    }
}
