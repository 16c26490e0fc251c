/*
 * Holds game-wide constants, master-data file names, colors and URLs, and derives further values
 * from a settings object that SetSettingsMaster stores in a static field. Most settings-backed
 * properties read that field through SettingsMasterInfoExtend on every access, so they follow
 * whatever object was passed in last. The three recommendation coefficients and the account sync
 * name instead cache their first result in static fields for the rest of the run. Attribute
 * compatibility is decided by the two-argument GetCompatibility, which both the battle-aware
 * overload and GetAttributeByCompatibility build on. Day terms come from the hour of the game
 * clock after conversion to JST, split at the TERM_*_START_HOUR thresholds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Network;
using TalsaRa;

/// <summary>
/// Every member is static or const, so callers use the class name and never need an instance; all
/// shared state lives in the static fields settingsMaster, _accountSyncName and the three
/// recommendation caches.
/// </summary>
public class GameDefine {
    /// <summary>
    /// Cache for GetAccountSyncName; null means the localized text has not been fetched yet, or the
    /// last fetch gave null.
    /// </summary>
    static string _accountSyncName = null;
    
    //** 自分のチーム編成からレコメンドへの影響度：体力 */
    private static float recommendEffectHpConficient = -1f;
    //** 自分のチーム編成からレコメンドへの影響度：攻撃ダメージ */
    private static float recommendEffectAttackConficient = -1f;
    //** 自分のチーム編成からレコメンドへの影響度：防御 */
    private static float recommendEffectDeffenceConficient = -1f;

    //** 回復するコマンド名 */
    public static readonly string BATTLE_RECOVERY_COMMAND = "recovery";

    //** 時間帯 : 深夜 開始時間 */
    public const int TERM_MIDNIGHT_START_HOUR = 0;
    //** 時間帯 : 早朝 開始時間 */
    public const int TERM_MORNING_START_HOUR = 6;
    //** 時間帯 : 昼間 開始時間 */
    public const int TERM_DAYTIME_START_HOUR = 12;
    //** 時間帯 : 夕方 開始時間 */
    public const int TERM_EVENING_START_HOUR = 16;
    //** 時間帯 : 夜   開始時間 */
    public const int TERM_NIGHT_START_HOUR = 18;

    //** 体力 自動回復時間 (msec) */
    public const ulong LIFE_RECOVER_TIME = 300000;

    //** 移籍シリアルの文字数 */
    public const int MIGRATION_LENGTH = 12;

    //** 隊長スキル発動ゲージ 回復時間 (msec) */
    public const ulong BP_RECOVER_TIME = 3600000;


    #region スライドに使用する時間 単位:放物線距離 */
    public const float SLIDE_DURATION = 0.56f;
    //** パーツ毎スライドに使用する時間 単位:放物線距離 */
    public const float PARTS_SLIDE_DURATION = 0.3f;
    //** パーツ毎スライド非表示に使用する時間 単位:放物線距離 */
    public const float PARTS_SLIDE_HIDE_DURATION = 0.3f;
    #endregion

    //** シーン遷移時に入るフェードの時間*/
    public const float SCENE_CHANGE_FADE_DURATION = 0.5f;


    public static int GAIN_UP_LEVEL_MARGIN = 7;

    /*ショップ */
    public const string SHOPCODE_REVIVE = "revive";
    public const string SHOPCODE_RECOVER_ENERGY = "recover_energy";
    public const string SHOPCODE_RECOVER_ARENA = "recover_arena";
    public const string SHOPCODE_EXPAND_SLOT = "expand_card_limit";

    /// <summary>
    /// Order matters: GetAttributeByCompatibility scans this list from index 0 and returns the
    /// first hit, so reordering it changes which attribute comes back when several qualify, for
    /// example with NORMAL.
    /// </summary>
    public static readonly List<GameEnum.Attribute> ALL_ATTRIBUTES = new List<GameEnum.Attribute>(){ GameEnum.Attribute.RED, GameEnum.Attribute.BLUE, GameEnum.Attribute.GREEN, GameEnum.Attribute.WHITE, GameEnum.Attribute.BLACK, };
    //** 天才指数上限を超える強化値 */
    public const int MAX_CARD_PHASE = 2;
    //** デッキ編成の「サブカード」を含めた数 */
    public const int DECK_MEMBER_MAX_NUM = 4;

    public static int DAILY_CHECK_HOUR = 4;

    #region マスターデータのパス
    public static readonly string MASTER_AREA_PATH = "master.area.dat";
    public static readonly string MASTER_STAGE_PATH = "master.stage.dat";
	public static readonly string MASTER_CARD_PATH = "master.card.dat";
	public static readonly string MASTER_CARDEXP_PATH = "master.cardexp.dat";
	public static readonly string MASTER_CARDPARAMETER_PATH = "master.cardparameter.dat";
	public static readonly string MASTER_CARDMATERIAL_PATH = "master.cardmaterial.dat";
	public static readonly string MASTER_CARDEVOLUTION_PATH = "master.cardevolution.dat";
    public static readonly string MASTER_CHARACTER_PATH = "master.character.dat";
    public static readonly string MASTER_CAMPAIGN_PATH = "master.campaign.dat";
    public static readonly string MASTER_DRESS_PATH = "master.dress.dat";
	public static readonly string MASTER_ENEMY_PATH = "master.enemy.dat";
    public static readonly string MASTER_ENEMYGROUP_PATH = "master.enemygroup.dat";
    public static readonly string MASTER_ITEM_PATH = "master.item.dat";
    public static readonly string MASTER_TROPHY_PATH = "master.trophy.dat";
    public static readonly string MASTER_GRADE_PATH = "master.grade.dat";
    public static readonly string MASTER_SHOPITEM_PATH = "master.shopitem.dat";
    public static readonly string MASTER_SKILL_PATH = "master.skill.dat";
    public static readonly string MASTER_SKILL_EFFECT_PATH = "master.skilleffect.dat";
    public static readonly string MASTER_CHARASTORY_PATH = "master.charastory.dat";
    public static readonly string MASTER_INTIMACYEXP_PATH = "master.intimacyexp.dat";
    public static readonly string MASTER_CARDSTORY_PATH = "master.cardstory.dat";
    public static readonly string MASTER_VOICE_PATH = "master.voice.dat";
    public static readonly string MASTER_TICKER_PATH = "master.ticker.dat";
    public static readonly string MASTER_MISSION_PATH = "master.mission.dat";
    public static readonly string MASTER_MISSIONEVENT_PATH = "master.missionevent.dat";
    public static readonly string MASTER_TIP_PATH = "master.tip.dat";
    public static readonly string MASTER_EXCHANGE_PATH = "master.exchange.dat";
    public static readonly string MASTER_EXCHANGE_MATERIAL_PATH = "master.exchange.material.dat";
    public static readonly string MASTER_GACHASERIES_PATH = "master.gachaseries.dat";
    public static readonly string MASTER_GACHA_PATH = "master.gacha.dat";
    public static readonly string MASTER_ABILITY_PARAMETER_PATH = "master.ability.parameter.dat";
    public static readonly string MASTER_ABILITY_ENHANCE_PATH = "master.ability.enhance.dat";
    public static readonly string MASTER_INTIMACY_REWARD_PATH = "master.intimacyreward.dat";
    public static readonly string MASTER_INHERENCE_REWARD_PATH = "master.inherence.dat";
    public static readonly string MASTER_MYPAGE_IDLEMOTION_PATH = "master.mypage.idlemotion.dat";
    public static readonly string MASTER_MYPAGE_REACTIONMOTION_PATH = "master.mypage.reactionmotion.dat";
    public static readonly string MASTER_MYPAGE_IDLEVOICE_PATH = "master.mypage.idlevoice.dat";
    public static readonly string MASTER_MYPAGE_LOGINMOTION_PATH = "master.mypage.loginmotion.dat";
    public static readonly string MASTER_MYPAGE_BACKGROUND_PATH = "master.mypage.background.dat";
    public static readonly string MASTER_MYPAGE_SUB_CHARACTER_MOTION_PATH = "master.mypage.subcharactermotion.dat";
    public static readonly string MASTER_CHARGE_BONUS_PATH = "master.chargebonus.dat";
    public static readonly string MASTER_RANK_PATH = "master.rank.dat";
    public static readonly string MASTER_TOWER_PATH = "master.tower.dat";
    public static readonly string MASTER_EC_PATH = "master.ec.dat";
    public static readonly string MASTER_EC_MISSION_PATH = "master.ecmission.dat";
    public static readonly string MASTER_EC_STAGE_PATH = "master.ecstage.dat";
    public static readonly string MASTER_EC_STORY_PATH = "master.ecstory.dat";
    public static readonly string MASTER_TRAINING_MOTION_PATH = "master.trainingmotion.dat";
    public static readonly string MASTER_KEYITEM_PATH = "master.keyitem.dat";
    public static readonly string MASTER_VRKARAOKE_PATH = "master.vrkaraoke.dat";
    public static readonly string MASTER_LOCALIZATION_PATH = "master.localization.dat";
    #endregion

    #region そのほかパス
    public static readonly string USER_DATA_PATH = "user.dat";
    public static readonly string RECORD_TMP_PATH = "record.dat";
    public static readonly string LOCAL_SETTINGS_PATH = "local.dat";
    public static readonly string BATTLE_EXECUTE_PATH = "battle.execute.dat";
    public static readonly string BATTLE_FIXED_PATH = "battle.fixed.dat";
    #endregion

    //** ロード後に画面描画を開始してからフェードインが終了するまでの時間 */ 
    public static float DisplayFadeTime = 0.5f;
    /// <summary>音声のレイヤー</summary>
    public static class SoundLayer {

        public const int BUTTON_RELEASE = 9;
        public const int SYSTEM_SOUND = 10;

    }

    #region 各種URL
    public static readonly Color32 INTIMACY_COLOR = new Color32(252, 22, 92, 255);
    public static readonly Color32 RATEUP_COLOR = new Color32(247, 154, 54, 255);

	/// <summary>
	/// Has a key for each of the five attributes in ALL_ATTRIBUTES, so indexing with any of them
	/// finds a color.
	/// </summary>
	public static readonly Dictionary<GameEnum.Attribute, Color32> ATTRIBUTE_COLOR = new Dictionary<GameEnum.Attribute, Color32>() {
		{GameEnum.Attribute.BLUE,  new Color32( 57, 179, 216, 255)},
		{GameEnum.Attribute.RED,   new Color32(235,  86, 107, 255)},
		{GameEnum.Attribute.GREEN, new Color32(147, 188,  22, 255)},
		{GameEnum.Attribute.BLACK, new Color32(116,  87, 144, 255)},
		{GameEnum.Attribute.WHITE, new Color32(229, 159,  25, 255)},
	};
	/// <summary>
	/// Lists seven parameters only; indexing with a GameEnum.Parameter not listed here throws
	/// KeyNotFoundException, so such lookups need TryGetValue or ContainsKey.
	/// </summary>
	public static readonly Dictionary<GameEnum.Parameter, Color32> PARAMETER_COLOR = new Dictionary<GameEnum.Parameter, Color32>() {
		{GameEnum.Parameter.ATTACK,         new Color32( 57, 179, 216, 255)},
		{GameEnum.Parameter.HEALTH,         new Color32( 57, 179, 216, 255)},
		{GameEnum.Parameter.DEFENSE,        new Color32( 57, 179, 216, 255)},
		{GameEnum.Parameter.SPEED,          new Color32( 99, 181, 172, 255)},
		{GameEnum.Parameter.ACCURACY,       new Color32(191, 158,  58, 255)},
		{GameEnum.Parameter.AGILITY,        new Color32(193, 152, 200, 255)},
		{GameEnum.Parameter.CRITICAL_RATE,  new Color32(146, 170, 206, 255)},
    };

	public static string STORE_REVIEW_TUTORIAL_ID {
		get {
			return "store_review";
		}
	}
	#endregion

	//** サブキャラのID */
	public static string SUB_CHARACTER_ID_DALNOMEX {
		get {
			return "mel";
		}
	}

	public static float ENHANCE_CARD_PRICE_BASE_COEFFICIENT = 100f;
	/// <summary>
	/// The first key runs 1-4 and the second key runs 0 to MAX_CARD_PHASE. Each step adds 10, so
	/// (1,0) is 20 and (4,2) is 70. The dictionary is public and mutable, so any caller can change
	/// the caps.
	/// </summary>
	//** カードの進化段階(MAX_CARD_LEVELの2つ目のキー) */
	public enum CardPhase {
		/// <summary>
		/// The values 0 to 2 match the inner keys of MAX_CARD_LEVEL, and PHASE_3 equals
		/// MAX_CARD_PHASE, so casting a phase to int gives a valid inner key.
		/// </summary>
		PHASE_1 = 0,
		PHASE_2 = 1,
		PHASE_3 = 2,
	}

	//** 効果ランク(アイコンの大きさ: 小・中・大) */
	public enum RankLevel {
		DOWN = 1,
		EQUAL = 2,
		UP = 3,
	}

	/// <summary>
	/// Indexing with an outer key outside 1-4 or an inner key outside 0-2 throws
	/// KeyNotFoundException rather than returning a default.
	/// </summary>
	public static Dictionary<int, Dictionary<int, int>> MAX_CARD_LEVEL = new Dictionary<int, Dictionary<int, int>>() {
		{ 1, new Dictionary<int, int>() { { 0, 20 }, { 1, 30 }, { 2, 40 }, } },
		{ 2, new Dictionary<int, int>() { { 0, 30 }, { 1, 40 }, { 2, 50 }, } },
		{ 3, new Dictionary<int, int>() { { 0, 40 }, { 1, 50 }, { 2, 60 }, } },
		{ 4, new Dictionary<int, int>() { { 0, 50 }, { 1, 60 }, { 2, 70 }, } },
	};

    //** プッシュ通知のアイコンのファイル名 */
    public static readonly string LOCAL_PUSH_ICON = "ic_stat_notify_template";

    //** SettingsMasterInfo */
    static SettingsMasterInfo settingsMaster = null;

    /// <summary>
    /// Fixed to "ja" whatever the device locale is.
    /// </summary>
    public static string GetLanguage() {
        return "ja";
    }

    /// <summary>
    /// Fixed to "android" on every platform this builds for.
    /// </summary>
    public static string GetDevice() {
        return "android";
    }

    /// <summary>
    /// Looks the text up once and reuses it, so Localize must be ready before the first call, and a
    /// later language switch does not refresh the cached string.
    /// </summary>
    public static string GetAccountSyncName() {
        // A null result from Localize.Get is not kept as a value, so the lookup runs again on the
        // next call until it returns something.
        if( _accountSyncName == null ) {
            _accountSyncName = Localize.Get( "migration.account_sync.android" );
        }
        return _accountSyncName;
    }

    public static string GetNetworkAuthUser() {
        return string.Empty;
    }

    public static string GetNetworkAuthPassword() {
        return string.Empty;
    }

    /// <summary>
    /// Passes through ProjectDefine.BUNDLE_VERSION unchanged.
    /// </summary>
    public static string GetVersion() {
        return ProjectDefine.BUNDLE_VERSION;
    }

    //** 課金禁止フラグ */
    public static bool isChargeDisabled {
        // Reads settingsMaster on every access with false as the fallback argument, so the flag
        // follows the latest SetSettingsMaster call.
        get {
            return SettingsMasterInfoExtend.GetBool(settingsMaster, "charge.disabled", false);
        }
    }
    //** CBTフラグ */
    public static bool isCBT {
        get {
            return SettingsMasterInfoExtend.GetBool(settingsMaster, "system.is_cbt", false);
        }
    }

    //** 無料報酬としてのクオーツ付与数( チュートリアル開始時 ) */
    public static int TUTORIAL_REWARD_QUARTZ {
        // Reads settingsMaster on each access with 0 passed as the fallback argument.
        get {
            return SettingsMasterInfoExtend.GetInt(settingsMaster, "tutorial.reward_quartz", 0);
        }
    }

    //** App Review用フラグ */
    //** アプリレビュー中は購入済み判定扱い, 獲得済み扱いにして課金導線を無効にする */
    public static bool isAppReview {
        // Hard-wired to false, so every branch on this flag takes the normal purchase path.
        get {
            return false;
        }
    }

    /// <summary>
    /// RED, BLUE and GREEN form a cycle: RED beats GREEN, GREEN beats BLUE, BLUE beats RED, and the
    /// reverse direction is BAD. WHITE and BLACK are each GOOD against the other and never BAD.
    /// Every other pairing of the five is NORMAL, including an attribute against itself.
    /// </summary>
    public static GameEnum.Compatibility GetCompatibility(GameEnum.Attribute fromAttr, GameEnum.Attribute toAttr) {
        switch (fromAttr) {
            case GameEnum.Attribute.RED:
                if (toAttr == GameEnum.Attribute.BLUE) {
                    return GameEnum.Compatibility.BAD;
                } else if (toAttr == GameEnum.Attribute.GREEN) {
                    return GameEnum.Compatibility.GOOD;
                }
                return GameEnum.Compatibility.NORMAL;
            case GameEnum.Attribute.BLUE:
                if (toAttr == GameEnum.Attribute.GREEN) {
                    return GameEnum.Compatibility.BAD;
                } else if (toAttr == GameEnum.Attribute.RED) {
                    return GameEnum.Compatibility.GOOD;
                }
                return GameEnum.Compatibility.NORMAL;
            case GameEnum.Attribute.GREEN:
                if (toAttr == GameEnum.Attribute.RED) {
                    return GameEnum.Compatibility.BAD;
                } else if (toAttr == GameEnum.Attribute.BLUE) {
                    return GameEnum.Compatibility.GOOD;
                }
                return GameEnum.Compatibility.NORMAL;
            case GameEnum.Attribute.WHITE:
                if (toAttr == GameEnum.Attribute.BLACK) {
                    return GameEnum.Compatibility.GOOD;
                }
                return GameEnum.Compatibility.NORMAL;
            case GameEnum.Attribute.BLACK:
                if (toAttr == GameEnum.Attribute.WHITE) {
                    return GameEnum.Compatibility.GOOD;
                }
                return GameEnum.Compatibility.NORMAL;
        }

        // Reached only when fromAttr is none of the five handled attributes; toAttr is never
        // checked for that.
        return GameEnum.Compatibility.NONE;
    }

    //** 自分の属性から特定の相性関係になる属性を取ってくる。ターゲットの場合は targetにして、fromAttr属性に対して相性有利になる"相手"を指定属性から取ってくる */
    public static GameEnum.Attribute? GetAttributeByCompatibility(GameEnum.Attribute attr, GameEnum.Compatibility compatibility, bool target = false) {
        // Returns the first attribute in ALL_ATTRIBUTES order that matches. Example: attr RED,
        // GOOD, target false tests (RED,RED) NORMAL, (RED,BLUE) BAD, (RED,GREEN) GOOD and returns
        // GREEN.
        for (int i = 0; i < ALL_ATTRIBUTES.Count; ++i) {
            // With target set the pair is reversed, so the loop looks for an attacker X where X
            // against attr has the wanted result. Example: attr RED, GOOD gives RED→RED NORMAL,
            // then BLUE→RED GOOD, so BLUE is returned.
            if (target) {
                if (GetCompatibility(ALL_ATTRIBUTES[i], attr) == compatibility) {
                    return ALL_ATTRIBUTES[i];
                }
            } else {
                if (GetCompatibility(attr, ALL_ATTRIBUTES[i]) == compatibility) {
                    return ALL_ATTRIBUTES[i];
                }
            }
        }
        // Reached when nothing matches, for example WHITE with BAD, since no attribute is BAD
        // against WHITE or from WHITE.
        return null;
    }

    /// <summary>
    /// When an enemy attacks outside the arena, a WHITE or BLACK attacker is always NORMAL, so
    /// BLACK attacking WHITE drops from GOOD to NORMAL. Arena battles and attacks by the player use
    /// the plain two-argument rules.
    /// </summary>
    public static GameEnum.Compatibility GetCompatibility(GameEnum.Attribute fromAttr, GameEnum.Attribute toAttr, GameEnum.BattleType battleType, bool isEnemyAttacking) {
        if (isEnemyAttacking && battleType != GameEnum.BattleType.ARENA) {
            //白か黒で攻められた際は相性が常に等倍となる
            if (fromAttr == GameEnum.Attribute.WHITE || fromAttr == GameEnum.Attribute.BLACK) {
                return GameEnum.Compatibility.NORMAL;
            }
        }
        //上記以外場合は通常の処理
        return GetCompatibility(fromAttr, toAttr);
    }

    //** ゲーム内時間取得, (時間帯, 夜昼など) 区分け取得 */
    public static GameEnum.DayTerm GetDayTerm() {

        // ゲーム内時間の年月日は取らず時間情報のみ取得する
        return GameDefine.GetDayTerm( TimeUtility.ConvertUnixToJST( DalnomexDataManager.GetTimeInfo().Now ).Hour );
    }

    /// <summary>
    /// Only the upper bounds are compared, so TERM_MIDNIGHT_START_HOUR is never read. Example: hour
    /// 17 is not below 6, 12 or 16 but is below 18, so it gives EVENING.
    /// </summary>
    public static GameEnum.DayTerm GetDayTerm(int hour) {

        // Any hour below 6, negative values included, counts as MIDNIGHT.
        if (hour < TERM_MORNING_START_HOUR) {
            return GameEnum.DayTerm.MIDNIGHT;
        } else if (hour < TERM_DAYTIME_START_HOUR) {
            return GameEnum.DayTerm.MORNING;
        } else if (hour < TERM_EVENING_START_HOUR) {
            return GameEnum.DayTerm.DAYTIME;
        } else if (hour < TERM_NIGHT_START_HOUR) {
            return GameEnum.DayTerm.EVENING;
        } else {
            // Hours 18 and up fall here, and so does any value above 23, since no upper check
            // exists.
            return GameEnum.DayTerm.NIGHT;
        }
    }

    #region ホストURL

    /// <summary>
    /// Evaluated on each access, so every URL built by MakeHtmlUrl picks up the GAME_HTML_HOST
    /// environment variable as it is at that moment. The built-in host ends with a slash, which is
    /// why page names are passed without one.
    /// </summary>
    public static string HTML_HOST { get { return HostSetting("GAME_HTML_HOST", "http://game-server.example/page/"); } }
    /// <summary>
    /// Same override rule as HTML_HOST, through GAME_API_HOST.
    /// </summary>
    public static string API_HOST { get { return HostSetting("GAME_API_HOST", "http://game-server.example"); } }

    /// <summary>
    /// A host set in the environment variable of that name (a local server for runs and tests)
    /// takes the place of the built-in one.
    /// </summary>
    public static string HostSetting(string name, string defaultHost) {
        string host = Environment.GetEnvironmentVariable(name);
        // An empty variable is treated like a missing one and falls back to defaultHost.
        return string.IsNullOrEmpty(host) ? defaultHost : host;
    }
    public static string OfficialSiteURL { get { return "http://webevent.example/GameVoteEvent/AGSEvent?PVAD=pvsite"; } }
    public static string TweetAPIUrl { get { return "http://twitter.com/intent/tweet?text="; } }
    //** App StoreのURL */
    public static string APP_STORE_HTTP_URL { get { return "https://itunes.apple.com/tw/app/idYOUR_APP_STORE_ID"; } }
    public static string APP_STORE_URL { get { return "itms-apps://itunes.apple.com/tw/app/idYOUR_APP_STORE_ID?mt=8"; } }
    public static string APP_STORE_REVIEW_URL { get { return APP_STORE_HTTP_URL; } }
    public static string GOOGLE_PLAY_URL { get { return "https://play.google.com/store/apps/details?id=com.example.game.android"; } }
    public static string CONTACT_MAIL_ADDRESS { get { return "support@mail.example"; } }

    #region こっからは個別のURLを組み立てます
    /// <summary>
    /// Plain concatenation with no separator added, so an override host for HTML_HOST must end with
    /// a slash. Example: "notice" becomes the host followed directly by notice.
    /// </summary>
    public static string MakeHtmlUrl(string path) {
        return HTML_HOST + path;
    }

    //** ゲームを起動した際に最初に開くWebViewのURL */
    public static string INFO_TOP_URL { get { return MakeHtmlUrl("notice"); } }
    //** ゲーム内からのお知らせの詳細URL */
    public static string INFO_DETAIL_URL { get { return MakeHtmlUrl("notice_detail"); } }
    //** ゲーム内からの不具合情報の詳細URL */
    public static string INFO_BUG_URL { get { return MakeHtmlUrl("notice_bug"); } }
    //** ゲーム内からの運営告知の詳細URL */
    public static string INFO_PR_URL { get { return MakeHtmlUrl("notice_pr"); } }
    //** ゲーム内からのヘルプのトップURL */
    public static string HELP_TOP_URL { get { return MakeHtmlUrl("help"); } }
    //** ゲーム内からのヘルプの一覧URL */
    public static string HELP_LIST_URL { get { return MakeHtmlUrl("help_list"); } }
    //** ゲーム内からのヘルプ内容URL */
    public static string HELP_DETAIL_URL { get { return MakeHtmlUrl("help_detail"); } }
    //** ゲーム内からのお問い合わせURL */
    public static string CONTRACT_URL { get { return MakeHtmlUrl("inquiry"); } }
    //** ゲーム内からの招待URL */
    public static string INVITATION_URL { get { return MakeHtmlUrl("help"); } }
    //** ゲーム内からの特定商取引法に基づき表示URL */
    public static string PAYMENT_SETTLEMENT_URL { get { return MakeHtmlUrl("settlement"); } }
    //** ゲーム内からの特定商取引法に基づき表示URL */
    public static string PAYMENT_SPECIFIED_URL { get { return MakeHtmlUrl("specific_trade"); } }
    //** ゲーム内からの資金決済法に基づく表示URL */
    public static string PAYMENT_PURCHASE_URL { get { return MakeHtmlUrl("in_app_purchase"); } }
    //** ゲーム内からの利用規約URL */
    public static string USER_POLICY_URL { get { return MakeHtmlUrl("rule"); } }
    //** ゲーム内からのβテスト用利用規約URL */
    public static string BETA_TEST_POLICY_URL { get { return MakeHtmlUrl("rule_beta"); } }

    #endregion

    #endregion

    /// <summary>
    /// Read on each access with 0 as the fallback argument.
    /// </summary>
    public static int SHOP_EXPANDSLOT_LIMIT {
        get {
            return SettingsMasterInfoExtend.GetInt(settingsMaster, "card.box_limit", 0);
        }
    }

    /// <summary>
    /// Returns the raw setting string; splitting it into product IDs is left to the caller.
    /// </summary>
    public static string SHOP_BONUS_PRODUCT_ID_LIST {
        get {
            return SettingsMasterInfoExtend.GetString(settingsMaster, "charge.bonus.product_id_list", string.Empty);
        }
    }

    //** カード売却価格算出の補完コエフ */
    public static int CARD_PRICE_COEFFICIENT_1_INITIAL {
        get {
            return SettingsMasterInfoExtend.GetInt(settingsMaster, "card.price_coefficient.1.initial_price", 500);
        }
    }
    public static int CARD_PRICE_COEFFICIENT_2_INITIAL {
        get {
            return SettingsMasterInfoExtend.GetInt(settingsMaster, "card.price_coefficient.2.initial_price", 1000);
        }
    }
    public static int CARD_PRICE_COEFFICIENT_3_INITIAL {
        get {
            return SettingsMasterInfoExtend.GetInt(settingsMaster, "card.price_coefficient.3.initial_price", 10000);
        }
    }
    public static int CARD_PRICE_COEFFICIENT_4_INITIAL {
        get {
            return SettingsMasterInfoExtend.GetInt(settingsMaster, "card.price_coefficient.4.initial_price", 50000);
        }
    }
    public static int CARD_PRICE_COEFFICIENT_1_RATE {
        get {
            return SettingsMasterInfoExtend.GetInt(settingsMaster, "card.price_coefficient.1.increase_rate", 7);
        }
    }
    public static int CARD_PRICE_COEFFICIENT_2_RATE {
        get {
            return SettingsMasterInfoExtend.GetInt(settingsMaster, "card.price_coefficient.2.increase_rate", 11);
        }
    }
    public static int CARD_PRICE_COEFFICIENT_3_RATE {
        get {
            return SettingsMasterInfoExtend.GetInt(settingsMaster, "card.price_coefficient.3.increase_rate", 45);
        }
    }
    public static int CARD_PRICE_COEFFICIENT_4_RATE {
        get {
            return SettingsMasterInfoExtend.GetInt(settingsMaster, "card.price_coefficient.4.increase_rate", 80);
        }
    }

    //** カード強化画面の経験値算出の補完コエフ */
    public static int ENHANCE_CARD_COEFFICIENT_1_INITIAL_EXP {
        // Tier 1-4 initial experience values, with fallbacks 100, 300, 1500 and 1800.
        get {
            return SettingsMasterInfoExtend.GetInt(settingsMaster, "card.enhance_exp_coefficient.1.initial_exp", 100);
        }
    }
    public static float ENHANCE_CARD_COEFFICIENT_1_MATERIAL_COEFFICIENT {
        get {
            // The setting is stored as an integer in ten-thousandths; dividing by 10000f keeps the
            // fraction, so the fallback 500 becomes 0.05. Tier 4's 1344 likewise becomes 0.1344.
            return SettingsMasterInfoExtend.GetInt(settingsMaster, "card.enhance_exp_coefficient.1.material_coefficient", 500) / 10000f;
        }
    }
    public static int ENHANCE_CARD_COEFFICIENT_2_INITIAL_EXP {
        get {
            return SettingsMasterInfoExtend.GetInt(settingsMaster, "card.enhance_exp_coefficient.2.initial_exp", 300);
        }
    }
    public static float ENHANCE_CARD_COEFFICIENT_2_MATERIAL_COEFFICIENT {
        get {
            return SettingsMasterInfoExtend.GetInt(settingsMaster, "card.enhance_exp_coefficient.2.material_coefficient", 600) / 10000f;
        }
    }
    public static int ENHANCE_CARD_COEFFICIENT_3_INITIAL_EXP {
        get {
            return SettingsMasterInfoExtend.GetInt(settingsMaster, "card.enhance_exp_coefficient.3.initial_exp", 1500);
        }
    }
    public static float ENHANCE_CARD_COEFFICIENT_3_MATERIAL_COEFFICIENT {
        get {
            return SettingsMasterInfoExtend.GetInt(settingsMaster, "card.enhance_exp_coefficient.3.material_coefficient", 840) / 10000f;
        }
    }
    public static int ENHANCE_CARD_COEFFICIENT_4_INITIAL_EXP {
        get {
            return SettingsMasterInfoExtend.GetInt(settingsMaster, "card.enhance_exp_coefficient.4.initial_exp", 1800);
        }
    }
    public static float ENHANCE_CARD_COEFFICIENT_4_MATERIAL_COEFFICIENT {
        get {
            return SettingsMasterInfoExtend.GetInt(settingsMaster, "card.enhance_exp_coefficient.4.material_coefficient", 1344) / 10000f;
        }
    }
    
    /// <summary>
    /// Returns null for any attribute outside the five cases, so callers that load an icon by this
    /// name must check for null.
    /// </summary>
    public static string ConvertAttributeToAttributeIconName(GameEnum.Attribute attr) {
        switch (attr) {
            case GameEnum.Attribute.BLACK: return "type_black";
            case GameEnum.Attribute.BLUE: return "type_blue";
            case GameEnum.Attribute.GREEN: return "type_green";
            case GameEnum.Attribute.RED: return "type_red";
            case GameEnum.Attribute.WHITE: return "type_white";
        }
        return null;
    }

    /// <summary>
    /// Fixed at 6, separate from the 4-card limits DECK_MEMBER_MAX_NUM and
    /// QUEST_DECK_CARD_MAX_COUNT.
    /// </summary>
    public static int TEAM_MEMBER_NUM {
        get {
            return 6;
        }
    }

    /// <summary>能力レベルの上限</summary>
    public static int ABILITY_LV_MAX {
        get {
            return 10;
        }
    }

    /// <summary>能力セット可能数の上限</summary>
    public static int ABILITY_SET_MAX {
        get {
            return 6;
        }
    }

    /// <summary>帯域能力セット可能数の上限</summary>
    public static int SUB_ABILITY_SET_MAX {
        get {
            return 3;
        }
    }

    //** 所持可能能力プリセット数 */
    public static int ABILITY_STOCK_MAX {
        get {
            // Read on each access with 0 as the fallback argument.
            return SettingsMasterInfoExtend.GetInt(settingsMaster, "ability.limit", 0);
        }
    }

    //** 能力習得リセットに必要なアイテムのID */
    public static string ABILITY_RESET_ITEM_ID {
        get {
            // Falls back to an empty string, so callers should check for empty before using it as
            // an ID.
            return SettingsMasterInfoExtend.GetString(settingsMaster, "ability.reset_item_id", string.Empty);
        }
    }

    /// <summary>
    /// クエストデッキの人数
    /// </summary>
    public static int QUEST_DECK_CARD_MAX_COUNT {
        get {
            return 4;
        }
    }

    //** ダッシュの相性計算に使う変数 */
    public static int DEFAULT_AGILITY {
        get {
            return 5;
        }
    }
    //** ダッシュの相性計算に使う変数 */
    public static int DEFAULT_ACCURACY {
        get {
            return 100;
        }
    }

    /// <summary>
    /// 武器変身でサブカードを使用している場合、同じ武器タイプを持つサブカード1枚につき
    /// サブカードの効果にボーナスが乗る。その際のボーナス係数
    /// </summary>
    public static float DECK_SUB_WEAPON_BONUS {
        get {
            // Settings hold a percentage. The float cast keeps the fraction: the fallback 20
            // becomes 0.2, where integer division would give 0.
            int num = SettingsMasterInfoExtend.GetInt(settingsMaster, "battle.parameter.sub_card.same_weapon_effect_rate", 20);
            return ((float)num / 100);
        }
    }

    /// <summary>
    /// 武器変身でサブカードを使用している場合、サブカードの効果にかかる基礎パラメータ効果
    /// </summary>
    public static float DECK_SUB_BASE {
        get {
            // Same percentage rule: the fallback 3 becomes 0.03, and without the float cast it
            // would be 0.
            int num = SettingsMasterInfoExtend.GetInt(settingsMaster, "battle.parameter.sub_card.effect_rate", 3);
            return ((float)num / 100);
        }
    }

    //** 自分のチーム編成からレコメンドへの影響度：体力 */
	public static float RECOMMEND_EFFECT_HP_COEFFICIENT {
		get {
			// -1 marks the cache as empty. The first read computes and keeps the value, so
			// whatever GetInt returns then, say 40 giving 0.4, stays for the whole run even if
			// SetSettingsMaster later supplies another object.
			if (recommendEffectHpConficient == -1f) {
				int num = SettingsMasterInfoExtend.GetInt(settingsMaster, "card.deck_recommend_bias.hp", 40);
				recommendEffectHpConficient = ((float)num / 100);
			}
			return recommendEffectHpConficient;
		}
    }
    
    //** 自分のチーム編成からレコメンドへの影響度：攻撃ダメージ */
    public static float RECOMMEND_EFFECT_ATK_COEFFICIENT {
        get {
            // Same one-time cache as the HP coefficient; the fallback argument 100 gives 1.0.
            if (recommendEffectAttackConficient == -1f) {
                int num = SettingsMasterInfoExtend.GetInt(settingsMaster, "card.deck_recommend_bias.atk", 100);
                recommendEffectAttackConficient = ((float)num / 100);
            }
            return recommendEffectAttackConficient;
        }
    }

    //** 自分のチーム編成からレコメンドへの影響度：防御 */
    public static float RECOMMEND_EFFECT_DEF_COEFFICIENT {
        get {
            // Same one-time cache; the fallback argument 100 gives 1.0.
            if (recommendEffectDeffenceConficient == -1f) {
                int num = SettingsMasterInfoExtend.GetInt(settingsMaster, "card.deck_recommend_bias.def", 100);
                recommendEffectDeffenceConficient = ((float)num / 100);
            }
            return recommendEffectDeffenceConficient;
        }
    }

    /// <summary>
    /// 直接編成時に付与されるサポートポイント
    /// </summary>
    public static int REWARD_SUPPORTPT_FRIEND {
        get {
            // Support-point settings are read on each access; the fallbacks are 10 for FRIEND, 3
            // for FOLLOW and 2 each for FOLLOWER, UNRELATED and BOT.
            return SettingsMasterInfoExtend.GetInt(settingsMaster, "supporter.reward_support_point.FRIEND", 10);
        }
    }

    /// <summary>
    /// 相互フォロー時に付与されるサポートポイント
    /// </summary>
    public static int REWARD_SUPPORTPT_FOLLOW {
        get {
            return SettingsMasterInfoExtend.GetInt(settingsMaster, "supporter.reward_support_point.FOLLOW", 3);
        }
    }

    /// <summary>
    /// フォロワー借用時に付与されるサポートポイント
    /// </summary>
    public static int REWARD_SUPPORTPT_FOLLOWER {
        get {
            return SettingsMasterInfoExtend.GetInt(settingsMaster, "supporter.reward_support_point.FOLLOWER", 2);
        }
    }

    /// <summary>
    /// フォローのみ時に付与されるサポートポイント
    /// </summary>
    public static int REWARD_SUPPORTPT_UNRELATED {
        get {
            return SettingsMasterInfoExtend.GetInt(settingsMaster, "supporter.reward_support_point.UNRELATED", 2);
        }
    }

    /// <summary>
    /// 無関係ユーザー借用時に付与されるサポートポイント
    /// </summary>
    public static int REWARD_SUPPORTPT_BOT {
        get {
            return SettingsMasterInfoExtend.GetInt(settingsMaster, "supporter.reward_support_point.BOT", 2);
        }
    }

    /// <summary>
    /// アリーナ対戦相手の人数
    /// </summary>
	public static int ARENA_RIVAL_COUNT {
		get {
			return 10;
		}
	}

    /// <summary>アリーナの強制引き分けを行うターン数</summary>
    public static int ARENA_TURN_LIMIT {
        get {
            // Read on each access with 140 turns as the fallback argument.
            return SettingsMasterInfoExtend.GetInt(settingsMaster, "arena.turn_limit", 140);
        }
    }

    //** チームのお気に入り設定数 */
    public static int FAVORITE_MENBER_MAX {
        get {
            return 4;
        }
    }

    //** 交換所素材画面に表示する素材の数 */
    public static int EXCHANGE_MATERIAL_DISPLAY_LIMIT {
        get {
            // Read on each access with 0 as the fallback argument.
            return SettingsMasterInfoExtend.GetInt(settingsMaster, "display_limit.exchange_material", 0);
        }
    }

    //** チュートリアルトップの動画URL */
    public static string OP_MOVIE_URL {
        get {
            // An empty or null base is returned as is, so callers get no URL instead of a path
            // with no host.
            string url = SettingsMasterInfoExtend.GetString(settingsMaster, "stat.url", string.Empty);
            if (string.IsNullOrEmpty(url)) {
                return url;
            }
            // The base URL must not end with a slash, because the suffix starts with one.
            return url + "/movie/tutorial_top.mp4?t=1";
        }
    }

    //** チュートリアルトップの動画の音量 */
    public static float OP_MOVIE_VOLUME {
        get {
            return 0.3f;
        }
    }

    //** 初心者ボーナスポップアップ画像 */
    public static string LOGINBONUS_BANNER_URL {
        get {
            // Both the base URL and the image path must be non-empty; if either is missing, that
            // empty value is returned.
            string url = SettingsMasterInfoExtend.GetString(settingsMaster, "stat.url", string.Empty);
            if (string.IsNullOrEmpty(url)) {
                return url;
            }
            string bannerPath = SettingsMasterInfoExtend.GetString(settingsMaster, "loginbonus.beginner_popup_image_path", string.Empty);
            if (string.IsNullOrEmpty(bannerPath)) {
                return bannerPath;
            }
            // Joins the two with a single slash, so neither setting should add its own at the
            // join.
            return url + "/" + bannerPath;
        }
    }
    //** 課金商品バナーのURL */
    public static string IAP_URL {
        get {
            // Same empty-base rule as OP_MOVIE_URL; otherwise a fixed folder suffix is appended.
            string url = SettingsMasterInfoExtend.GetString(settingsMaster, "stat.url", string.Empty);
            if (string.IsNullOrEmpty(url)) {
                return url;
            }
            return url + "/IAP_Info/0000/";
        }
    }
    //** 課金商品アイコンのURL */
    public static string IAPICON_URL {
        get {
            // Same empty-base rule; only the appended folder differs from IAP_URL.
            string url = SettingsMasterInfoExtend.GetString(settingsMaster, "stat.url", string.Empty);
            if (string.IsNullOrEmpty(url)) {
                return url;
            }
            return url + "/IAP_Icon/0000/";
        }
    }
    //** シリアルコード入力URL */
    public static string SerialNumber_URL {
        get {
            // Same empty-base rule; the suffix names one fixed image.
            string url = SettingsMasterInfoExtend.GetString(settingsMaster, "stat.url", string.Empty);
            if (string.IsNullOrEmpty(url)) {
                return url;
            }
            return url + "/SerialNumber/0000/img_serial_00.png?t=1";
        }
    }

    //** ソートなどの取得件数制限値 999999 */
    public static int DISPLAY_LIMIT_ITEM {
        get {
            // Read on each access with 999999 as the fallback argument.
            return SettingsMasterInfoExtend.GetInt(settingsMaster, "display_limit.item", 999999);
        }
    }

    /// <summary>
    /// Returns the raw base, with no suffix and no empty check.
    /// </summary>
    public static string GetStatURL () {
        return SettingsMasterInfoExtend.GetString(settingsMaster, "stat.url", string.Empty);
    }

    /// <summary>
    /// Unlike the URL properties, this neither checks for an empty base nor adds a separator, so
    /// filePath must start with its own slash, and an empty base yields filePath alone.
    /// </summary>
    public static string GetStatPath (string filePath) {
        return SettingsMasterInfoExtend.GetString(settingsMaster, "stat.url", string.Empty) + filePath;
    }

    //** SettingsMaster情報セット */
    public static void SetSettingsMaster(SettingsMasterInfo info) {
        settingsMaster = info;
    }

    //** マイページでのその他キャラのモーション遷移時間 */
    public static float MYPAGE_REACTION_OTHER_MOTION_TRANSITION_TIME {
        get {
            return 0.35f;
        }
    }

    //** マイページでのvr_back時のモーション遷移時間 */
    public static float MYPAGE_REACTION_VR_BACK_MOTION_TRANSITION_TIME {
        get {
            return 0.4f;
        }
    }

    //** マイページでの終了モーション遷移時間 */
    public static float MYPAGE_REACTION_MOTION_END_TRANSITION_TIME {
        get {
            return 0.1f;
        }
    }

    //** マイページでのモーション再生時間が0の場合の待機時間 */
    public static float MYPAGE_REACTION_VOICE_WAIT_TIME {
        // Used as a fixed wait in seconds when a motion's play time is 0.
        get {
            return 1.0f;
        }
    }

    //** マイページでのお触り拒否が発生する回数 */
    public static int MYPAGE_REACTION_HATE_TOUCH_COUNT {
        // Fixed count of 5 touches.
        get {
            return 5;
        }
    }

    //** マイページでのキャラクターの無言テキスト */
    public static string MYPAGE_REACTION_SILENT_TEXT {
        get {
            return "…………";
        }
    }

    /// <summary>スキルアイコン長押しの長押し判定時間</summary>
    public static float SKILL_ICON_LONG_PRESS_TIME {
        // Shorter than INHERENCE_LONG_PRESS_TIME (0.3) and the 0.5 used for popups and card lists,
        // so a skill icon counts as long-pressed sooner than those.
        get {
            return 0.1f;
        }
    }

    /// <summary>固有の長押し判定時間</summary>
    public static float INHERENCE_LONG_PRESS_TIME {
        get {
            return 0.3f;
        }
    }

    /// <summary>共通ポップアップの長押し判定時間</summary>
    public static float POPUP_LONG_PRESS_TIME {
        get {
            return 0.5f;
        }
    }

    /// <summary>カードリストの長押し判定時間</summary>
    public static float CARD_LONG_PRESS_TIME {
        get {
            return 0.5f;
        }
    }
}
