/*
 * Mission categories, DAILY at zero through OTHER at twelve; values follow declared order.
 */
namespace GameEnum
{
    public enum MissionCategory
    {
        DAILY,
        BATTLE,
        STAGE_CLEAR,
        AREA_CLEAR,
        STORY,
        ARENA,
        INTIMACY,
        EVOLUTION,
        LIMITBREAK,
        COLLECT_ITEM,
        STAMINA_SPEND,
        EVENT,
        OTHER,
    }
}
