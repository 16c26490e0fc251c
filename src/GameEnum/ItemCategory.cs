/*
 * Item categories, HEAL_STAMINA at zero through STORY_KEY at nine, in declared order.
 */
namespace GameEnum
{
    public enum ItemCategory
    {
        HEAL_STAMINA,
        HEAL_BP,
        CARD_EXP,
        SKILL_LEVEL,
        LIMITBREAK_MATERIAL,
        ABILITY_RESET,
        GACHA_TICKET,
        EXCHANGE_TICKET,
        EC_MATERIAL,
        STORY_KEY,
    }
}
