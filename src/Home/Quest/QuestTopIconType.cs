/*
 * Icon kinds on the quest top, numbered 0 through 4 in order.
 */
namespace Home.Quest
{
    public enum QuestTopIconType
    {
        MAIN = 0,
        DAILY,
        EVENT,
        ENDCONTENT,
        TOWER
    }
}
