/*
 * Campaign kinds, valued from zero in declared order; inserting a member renumbers later ones.
 */
namespace GameEnum
{
    public enum CampaignType
    {
        EXP,
        USER_EXP,
        CARD_EXP,
        LUNA,
        ITEM_DROP,
        STAMINA_HALF,
        ENHANCE,
        SUPPORT,
        TRAINING_INTIMACY,
        ARENA_MEDAL_DROP,
        ARENA_SUPPORT,
    }
}
