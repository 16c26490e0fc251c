/*
 * A component with no members of its own.
 */
using TalsaRa;

public class WindowBaseSprite : MonoBehaviourExtend
{
}
