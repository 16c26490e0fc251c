/*
 * Declares the GameEnum enumerations, which are plain value sets with no state or logic. Apart
 * from Parameter, members take implicit numbers counting from 0 in declaration order, so each
 * member's number depends on its position, and default(T) is the first member. Several types reuse
 * member names at different positions, so converting between them must go by name, not by number.
 */
using UnityEngine;

namespace GameEnum
{
    /// <summary>
    /// NONE is 0, so an unset field of this type reads as NONE; QUEST is 1 and ARENA is 2.
    /// </summary>
    public enum ApiCacheKeyKeyType
    {
        NONE,
        QUEST,
        ARENA,
    }

    public enum DressingType
    {
        NONE,
        DRESS,
        REMOVE,
    }

    /// <summary>
    /// COMMON takes 0, which pushes DOG, CAT and RABBIT to 1, 2 and 3, one above their numbers in
    /// Team. Casting Team.DOG (0) to this type gives COMMON, not DOG.
    /// </summary>
    public enum ItemTargetTeam
    {
        COMMON,
        DOG,
        CAT,
        RABBIT
    }

    public enum KeyItemEventType
    {
        EVENT,
        DAILY
    }

    /// <summary>
    /// ToString and Enum.Parse use the member names exactly as spelled here, lowercase with
    /// underscores. Renaming a member changes its text form, and none (0) is what an unset field
    /// holds.
    /// </summary>
    public enum MissionType
    {
        none                          ,
        ability_enhance               ,
        ability_sell                  ,
        ability_set                   ,
        arena_clear                   ,
        arena_win                     ,
        arena_winning_streak          ,
        album_correct                 ,
        card_enhance                  ,
        card_limitbreak               ,
        card_limitbreak_by_rarity     ,
        card_level                    ,
        card_level_by_rarity          ,
        character_correct             ,
        character_dress               ,
        intimacy_level                ,
        complete                      ,
        complete_daily_mission        ,
        deck_set                      ,
        deck_subcard                  ,
        deck_subcard_num              ,
        dress_correct                 ,
        friend_follow                 ,
        gacha_draw                    ,
        area_clear                    ,
        quest_clear                   ,
        locked_enemy_clear            ,
        locked_character_clear        ,
        locked_attribute_clear        ,
        enemy_kill                    ,
        ec_select_character           ,
        vtc_total_score               ,
        skill_level_up                ,
        skill_level_max               ,
        character_story               ,
        card_story                    ,
        character_story_step          ,
        story_clear                   ,
        training_end                  ,
        training_shortcut             ,
        user_login                    ,
        user_login_continuous         ,
        user_rankup                   ,
        follow_twitter                ,
        play_vr_lounge                ,
        favorite_set                  ,
        account_sync                  ,
        web_transition
    }

    public enum MypagePlaceType
    {
        CAMERA_FRONT,
        TV,
        KITCHEN,
        YOGA_MAT
    }

    public enum MypageReactionType
    {
        TOUCH,
        MANY_TOUCH,
        HEAD_TOUCH,
        HEAD_MANY_TOUCH,
        CHEST_TOUCH,
        CHEST_MANY_TOUCH
    }

    public enum MypageSituationType
    {
        LOGIN,
        TRANSITION,
        EVENT,
        COMEBACK,
        TRAINING
    }

    public enum NoticeLabel
    {
        NOTICE,
        CAMPAIGN,
        EVENT,
        GACHA,
        BUG,
        PR
    }

    public enum Order
    {
        ASC,
        DESC
    }

    /// <summary>
    /// Every member has an explicit value, so reordering these lines keeps each number. NONE = 0
    /// doubles as the default of an unset field.
    /// </summary>
    public enum Parameter
    {
        NONE = 0,
        ATTACK = 1,
        DEFENSE = 2,
        HEALTH = 3,
        SPEED = 4,
        AGILITY = 5,
        ACCURACY = 6,
        CRITICAL_RATE = 7
    }

    public enum PersonalityType
    {
        POP,
        SWEET,
        COOL
    }

    /// <summary>
    /// Names are lowercase, such as andapp_win, and their text form from ToString keeps that exact
    /// spelling.
    /// </summary>
    public enum Platform
    {
        ios,
        android,
        andapp_win,
        andapp_mac
    }

    /// <summary>
    /// Casing is mixed: login and login_continuous are lowercase while LOGIN_INTERVAL is uppercase.
    /// Enum.Parse is case-sensitive by default, so parsing "LOGIN" fails unless ignoreCase is
    /// passed.
    /// </summary>
    public enum PointType
    {
        STAMINA,        // スタミナ
        BP,             // BP
        EXP,            // EXP
        RANK,           // ランク
        LUNA,
        CARD_LIMIT,     // カード制限
        FOLLOW_LIMIT,   // フォロー制限
        TRAINING_LIMIT, // トレーニング制限
        SUPPORT,        // 応援
        LOGIN_INTERVAL, // ログイン間隔
        login,          // ログイン
        login_continuous, // 連続ログイン
        SELL_POINT      // 売却ポイント
    }

    /// <summary>
    /// Numbers rise as the grade drops: SSS is 0, S is 2 and A is 3, so S &lt; A compares as
    /// better-before-worse. An unset field holds 0, which is SSS rather than None (6).
    /// </summary>
    public enum QuestStageGrade
    {
        SSS,
        SS,
        S,
        A,
        B,
        C,
        // No grade yet; after C, so it ranks below every grade.
        None
    }

    /// <summary>
    /// Numbers follow declaration order from N = 0 to UR = 6, so an integer comparison such as SR
    /// (4) &gt; HR (3) follows this list.
    /// </summary>
    public enum Rarity
    {
        N,
        HN,
        R,
        HR,
        SR,
        SSR,
        UR
    }

    public enum RewardCategory
    {
        NORMAL,
        INTIMACY,
        TRAINING
    }

    /// <summary>
    /// NONE is 0 and UNKNOWN is 15. Inserting a member anywhere before UNKNOWN raises its number.
    /// </summary>
    public enum RewardType
    {
        NONE,
        SET,
        POINT,
        ABILITY,
        CARD,
        CHARACTER_STORY,
        DRESS,
        EXCHANGE_MATERIAL,
        HONOR,
        INTIMACY,
        ITEM,
        QUARTZ,
        SUBCARD,
        VOICE,
        KEYITEM,
        UNKNOWN,
    }

    public enum RoundingType
    {
        ROUND,
        FLOOR,
        CEIL,
    }

    public enum ShopType
    {
        NONE,
        RECOVER_STAMINA,
        RECOVER_ARENA,
        EXPAND_SLOT,
        REVIVE,
        OTHER,
    }

    /// <summary>
    /// ALL is 2 here but 1 in SkillEffectTarget, so a numeric cast between the two types changes
    /// which member is meant.
    /// </summary>
    public enum SkillBattleTarget
    {
        ENEMY,
        USER,
        ALL
    }

    public enum SkillEffectEffectType
    {
        ATK,
        AUTO_RECOVERY,
        POISON,
        HEAL,
        RESURRECTION,
        ANTI_DAMAGE,
        ANTI_WEAKENING,
        ATK_UP,
        BLUE_DEF_UP,
        CONFUSION,
        CONFUSION_DEF_UP,
        DARKNESS,
        DARKNESS_DEF_UP,
        DEF_UP,
        DEF_IGNORE,
        DEX_UP,
        EVA_UP,
        WHITE_DEF_UP,
        GREEN_DEF_UP,
        HP_UP,
        IMPREGNABLE,
        BLACK_DEF_UP,
        POISON_DEF_UP,
        RED_DEF_UP,
        SLEEP,
        SLEEP_DEF_UP,
        SPD_UP,
        PARALYS,
        PARALYS_DEF_UP,
        CONFUSION_RELEASE,
        DARKNESS_RELEASE,
        PARAMETER_UP_RELEASE,
        PARAMETER_UP_RELEASE_ALL,
        POISON_RELEASE,
        SLEEP_RELEASE,
        STATUS_AILMENT_RELEASE,
        STATUS_AILMENT_RELEASE_ALL,
        PARALYS_RELEASE,
        WEAKENING_RELEASE,
        WEAKENING_RELEASE_ALL,
        ALWAYS_HIT,
        BLUE_ATK_UP,
        WHITE_ATK_UP,
        GREEN_ATK_UP,
        BLACK_ATK_UP,
        RED_ATK_UP,
        CRITICAL_OR_MISS,
        RED_IMPREGNABLE,
        BLUE_IMPREGNABLE,
        GREEN_IMPREGNABLE,
        WHITE_IMPREGNABLE,
        BLACK_IMPREGNABLE,
        CRITICAL_UP,
        ANTI_WEAKENING_UP,
        ANTI_STRONG_UP,
        ANTI_STATE_ABNORMAL,
        PERFECT_IMPREGNABLE,
        PREEMPTIVE_ATTACK,
        ATK_UP_BY_STATE_ABNORMAL,
        ATK_UP_BY_SELF_ATTACK_MAX,
        ATK_UP_BY_SELF_ATTACK_CURRENT,
        ATK_UP_CURRENT_HP_HIGH,
        ATK_UP_CURRENT_HP_LOW,
        WEAKENING_RELEASE_TARGET,

    }

    public enum SkillEffectTarget
    {
        ONE,
        ALL,
        RED,
        BLUE,
        GREEN,
        WHITE,
        BLACK,
        HP_LESS,
    }

    /// <summary>
    /// Same members in the same order as SkillEffectValueType (FIXED_VALUE 0, RATED_VALUE 1), so a
    /// cast between the two keeps the name. That holds only while both lists stay in step.
    /// </summary>
    public enum SkillEffectValueCapType
    {
        FIXED_VALUE,
        RATED_VALUE
    }

    public enum SkillEffectValueType
    {
        FIXED_VALUE,
        RATED_VALUE
    }

    public enum SkillLevelUpDescription
    {
        DAMAGE_UP_S,
        DAMAGE_UP_M,
        DAMAGE_UP_L,
        PROBABILITY_UP_S,
        PROBABILITY_UP_M,
        PROBABILITY_UP_L,
        HEAL_UP_S,
        HEAL_UP_M,
        HEAL_UP_L,
        EFFECT_UP_S,
        EFFECT_UP_M,
        EFFECT_UP_L,
        COOL_DOWN,
    }

    /// <summary>
    /// Several names repeat from SkillEffectEffectType at other positions. POISON is 0 here but 2
    /// there, so mapping between the types must go by name.
    /// </summary>
    public enum SkillTargetSkillEffectType
    {
        POISON,
        PARALYS,
        SLEEP,
        CONFUSION,
        DARKNESS,
        STATE_ABNORMAL,
        BUFF,
        DEBUFF,
        ATK_UP,
        DEF_UP,
        DEX_UP,
        SPD_UP,
        EVA_UP,
    }

    public enum SkillType
    {
        LEADER,
        ACTIVE
    }

    /// <summary>
    /// Ordered NOTHING 0, CLOSE 1, OPEN 2, CLEAR 3, and an unset field reads as NOTHING.
    /// </summary>
    public enum StageDifficultyStatus
    {
        NOTHING,
        CLOSE,
        OPEN,
        CLEAR
    }

    public enum StageMode
    {
        QUEST,
        STORY
    }

    public enum StageQuestType
    {
        NORMAL,
        TOWER,
        EVENT,
        SCORE_EVENT,
        EC,
        BIG_BOSS,
        TOWER_BB
    }

    public enum StoryType
    {
        NONE,
        MAIN,
        CHARACTER,
        CARD,
        EVENT,
        OTHER,
        TOWER,
        END_CONTENT,
        VR_KARAOKE,
    }

    public enum SubConditionType
    {
        NONE,
        WINNING_STREAK,
        WIN_BY_CHARACTER,
        WIN_AGAINST_GRADE_USER
    }

    public enum SupporterStatus
    {
        FRIEND,
        FOLLOW,
        FOLLOWER,
        UNRELATED,
        BOT,
    }

    /// <summary>
    /// DOG, CAT and RABBIT are 0, 1 and 2, each one below the same name in ItemTargetTeam.
    /// </summary>
    public enum Team
    {
        DOG,
        CAT,
        RABBIT
    }

    public enum TickerType
    {
        TICKER,
        TIP,
        EVENT,
        GACHA
    }

    public enum TipType
    {
        HINT,
        MANGA,
        ILLUST
    }

    public enum TokenType
    {
        ARENA,
        QUEST
    }

    public enum TowerDisplayType
    {
        TOWER,
        BB_TOWER,
    }

    /// <summary>
    /// DISABLE is 0, so an unset field of this type reads as DISABLE.
    /// </summary>
    public enum TowerPeriodType
    {
        DISABLE,
        ENABLE,
        CHALLENGING,
        SHOW_RESULT,
    }

    public enum TowerThresholdType
    {
        PERCENT,
        NUM
    }

    public enum TreasureBoxType
    {
        BRONZE,
        SILVER,
        GOLD,
        RAINBOW
    }

    /// <summary>
    /// Each CHECK_POINT_n has the value n, for example CHECK_POINT_5 is 5, with NONE at 0 and
    /// FINISHED at 13. A test such as progress &gt;= CHECK_POINT_5 therefore means that checkpoint
    /// or any later one.
    /// </summary>
    public enum TutorialProgress
    {
        NONE,
        CHECK_POINT_1,
        CHECK_POINT_2,
        CHECK_POINT_3,
        CHECK_POINT_4,
        CHECK_POINT_5,
        CHECK_POINT_6,
        CHECK_POINT_7,
        CHECK_POINT_8,
        CHECK_POINT_9,
        CHECK_POINT_10,
        CHECK_POINT_11,
        CHECK_POINT_12,
        FINISHED
    }

    /// <summary>
    /// Numbered NONE 0 through STEP_HOME 9 in the listed order. An insertion shifts every later
    /// step.
    /// </summary>
    public enum TutorialStep
    {
        NONE,
        STEP_OP,
        STEP_FAVORITE,
        STEP_QUEST_CONFIRM,
        STEP_BATTLE,
        STEP_TRAINING,
        STEP_AFTER_TRAINING,
        STEP_SELF_INTRODUCTION,
        STEP_NAME,
        STEP_HOME,
    }

    /// <summary>
    /// The first member is 0 and the default of an unset field; CHALLENGING is 1 and CLEAR is 2.
    /// </summary>
    public enum UserStageStatusType
    {
        NOT_CALLENGE,
        CHALLENGING,
        CLEAR
    }

    public enum VoiceCategory
    {
        REACTION,
        BATTLE,
        GREETING,
        CHAT,
        TRANSITION
    }

    /// <summary>
    /// Names overlap VoiceSituationType but positions differ. TRAINING_WARMING is 0 here and 3
    /// there, TRAINING_CHEER and TRAINING_DONE swap order, and AREA_LIST is last here (13) but 11
    /// there. Conversions must go by name.
    /// </summary>
    public enum VoiceSituation
    {
        TRAINING_WARMING,
        TRAINING_NOW,
        TRAINING_CHEER,
        TRAINING_DONE,
        CHARACTER_TOP,
        QUEST_START,
        ARENA_START,
        ARENA_TOP,
        FRIEND,
        SHOP,
        ABILITY,
        CARD_TOP,
        CARD_LIST,
        AREA_LIST,
    }

    /// <summary>
    /// Numbered MYPAGE_LOGIN 0 through CARD_LIST 16, then CHARACTER_PAGE_TRANSIT 17 through
    /// AREANA_TRANSIT 26. ARENA_START (9) and ARENAN_START (19) are distinct members.
    /// </summary>
    public enum VoiceSituationType
    {
        MYPAGE_LOGIN,
        MYPAGE_COMEBACK,
        MYPAGE_TOUCH,
        TRAINING_WARMING,
        TRAINING_NOW,
        TRAINING_DONE,
        TRAINING_CHEER,
        CHARACTER_TOP,
        QUEST_START,
        ARENA_START,
        ARENA_TOP,
        AREA_LIST,
        FRIEND,
        SHOP,
        ABILITY,
        CARD_TOP,
        CARD_LIST,
        // Situations MasterInfo.GetVoiceId falls back to a common voice for when the master has
        // none; kept after the others so their numbers stay as they were.
        CHARACTER_PAGE_TRANSIT,
        BATTLE_START,
        ARENAN_START,
        MYPAGE_TRANSIT,
        AREA_SELECT,
        STATUS_TRANSIT,
        QUEST_TRANSIT,
        STORY_TRANSIT,
        GACHA_TRANSIT,
        AREANA_TRANSIT,
    }

    public enum WeaponType
    {
        SWORD,
        LANCE,
        HAMMER,
        SHOTEL,
        SATELLITE,
        GUN,
    }
}
