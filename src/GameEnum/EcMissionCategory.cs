/*
 * Mission categories valued from zero in declared order, STAGE_CLEAR first and default.
 */
namespace GameEnum
{
    public enum EcMissionCategory
    {
        STAGE_CLEAR,
        AREA_CLEAR,
        STAGE_AREA,
        STORY,
        ARENA,
        INTIMACY,
        EVOLUTION,
        LIMITBREAK,
        MERGE,
        COLLECT_ITEM,
        STAMINA_SPEND,
    }
}
