/*
 * Gathers the answers to every API method and every master table into one object that MsgPack
 * serializes, with each member tagged by a fixed MessagePackMember id and typed to the answer of
 * one call. Request classes hand back ApiMethod<DalnomexResponseDto>, so the master response
 * handlers below receive this one type and each picks out its own member;
 * MasterMypageLoginMotionResponse.OnSuccess, for example, reads mypage_login_motion. A member that
 * answers a method call has a camelCase name equal to the method string, such as favoriteList for
 * FavoriteListRequest. A member that holds a master table has a snake_case name equal to the key
 * its MasterRequest returns.
 */
using MsgPack.Serialization;

namespace Dalnomex.Api
{
    /// <summary>
    /// The body of every API answer: one member for each API method, named as the method (a table
    /// of masterGet under its key), holding that method's answer; a method not called stays null.
    /// </summary>
    [System.Serializable]
    public class DalnomexResponseDto : TalsaRa.ResponseDtoBase
    {
        /// <summary>
        /// The ids run from 0 to 199 without gaps. Each id must stay unique within the class and
        /// must not change, because the serializer identifies the member by this id, not by where
        /// the field sits in the source.
        /// </summary>
        [MessagePackMember(0)]
        public AbilityEnhanceResponseDto abilityEnhance;
        [MessagePackMember(1)]
        public AbilityMultiSetResponseDto abilityMultiSet;
        [MessagePackMember(2)]
        public AbilityResetResponseDto abilityReset;
        [MessagePackMember(3)]
        public AbilitySellResponseDto abilitySell;
        [MessagePackMember(4)]
        public AbilitySetResponseDto abilitySet;
        [MessagePackMember(5)]
        public AbilityUnsetAllResponseDto abilityUnsetAll;
        /// <summary>
        /// ability_parameter and ability_setting are master tables, as their MasterResponseDto
        /// types show. Their names keep the underscore form of the key string that a MasterRequest
        /// subclass returns, as "mypage_login_motion" does further down.
        /// </summary>
        [MessagePackMember(6)]
        public AbilityParameterMasterResponseDto ability_parameter;
        [MessagePackMember(7)]
        public AbilitySettingMasterResponseDto ability_setting;
        /// <summary>
        /// apicachekeyGet and apicachekeyRemove follow the method pattern: the member name is
        /// exactly the method string its request sends, in the same way favoriteList matches
        /// FavoriteListRequest.method.
        /// </summary>
        [MessagePackMember(8)]
        public ApicachekeyGetResponseDto apicachekeyGet;
        [MessagePackMember(9)]
        public ApicachekeyRemoveResponseDto apicachekeyRemove;
        [MessagePackMember(10)]
        public AreaMasterResponseDto area;
        /// <summary>
        /// The four arena members, 11 to 14, are separate methods. A handler must read only the
        /// member for its own method, because reading a neighbour's member for a method that was
        /// not called gives null.
        /// </summary>
        [MessagePackMember(11)]
        public ArenaEndResponseDto arenaEnd;
        [MessagePackMember(12)]
        public ArenaGetInfoResponseDto arenaGetInfo;
        [MessagePackMember(13)]
        public ArenaGetRivalsResponseDto arenaGetRivals;
        [MessagePackMember(14)]
        public ArenaStartResponseDto arenaStart;
        [MessagePackMember(15)]
        public BannerGetResponseDto bannerGet;
        [MessagePackMember(16)]
        public BannerListResponseDto bannerList;
        /// <summary>
        /// The boxgacha members sit at 17 to 20. Inserting a new member into this run would mean
        /// renumbering every later id, which changes the meaning of all of them on the wire. For
        /// that reason a new member takes the next free id at the end instead.
        /// </summary>
        [MessagePackMember(17)]
        public BoxgachaDrawResponseDto boxgachaDraw;
        [MessagePackMember(18)]
        public BoxgachaGetResponseDto boxgachaGet;
        [MessagePackMember(19)]
        public BoxgachaGetAppearanceListResponseDto boxgachaGetAppearanceList;
        [MessagePackMember(20)]
        public BoxgachaProceedResponseDto boxgachaProceed;
        /// <summary>
        /// campaign and card are master tables although their names have no underscore. For a
        /// single word the master key and a plain name look alike, so only the MasterResponseDto
        /// suffix of the type marks them.
        /// </summary>
        [MessagePackMember(21)]
        public CampaignMasterResponseDto campaign;
        [MessagePackMember(22)]
        public CardMasterResponseDto card;
        [MessagePackMember(23)]
        public CardChangeStatusResponseDto cardChangeStatus;
        [MessagePackMember(24)]
        public CardEnhanceByCardResponseDto cardEnhanceByCard;
        [MessagePackMember(25)]
        public CardEnhanceByItemResponseDto cardEnhanceByItem;
        [MessagePackMember(26)]
        public CardGetResponseDto cardGet;
        [MessagePackMember(27)]
        public CardLimitbreakResponseDto cardLimitbreak;
        [MessagePackMember(28)]
        public CardSellResponseDto cardSell;
        /// <summary>
        /// card_evolution through card_story come after cardSell rather than next to card. Ids 0 to
        /// 186 follow ordinal name order, and in that order '_' sorts after the upper-case letters
        /// that begin the camelCase suffixes.
        /// </summary>
        [MessagePackMember(29)]
        public CardEvolutionMasterResponseDto card_evolution;
        [MessagePackMember(30)]
        public CardExpMasterResponseDto card_exp;
        [MessagePackMember(31)]
        public CardMaterialMasterResponseDto card_material;
        [MessagePackMember(32)]
        public CardParameterMasterResponseDto card_parameter;
        [MessagePackMember(33)]
        public CardStoryMasterResponseDto card_story;
        [MessagePackMember(34)]
        public CharacterMasterResponseDto character;
        [MessagePackMember(35)]
        public CharacterMarkResponseDto characterMark;
        [MessagePackMember(36)]
        public CharacterSetDressResponseDto characterSetDress;
        [MessagePackMember(37)]
        public CharacterStoryMasterResponseDto character_story;
        /// <summary>
        /// chargeAndappRegister (38) and chargeAndroidRegister (39) differ by only a few letters
        /// but are different methods. When wiring a handler, compare the member name with the
        /// request's method string.
        /// </summary>
        [MessagePackMember(38)]
        public ChargeAndappRegisterResponseDto chargeAndappRegister;
        [MessagePackMember(39)]
        public ChargeAndroidRegisterResponseDto chargeAndroidRegister;
        [MessagePackMember(40)]
        public ChargeCheckResponseDto chargeCheck;
        [MessagePackMember(41)]
        public ChargePurchaseResponseDto chargePurchase;
        [MessagePackMember(42)]
        public ChargeRegisterBonusResponseDto chargeRegisterBonus;
        [MessagePackMember(43)]
        public ChargeBonusMasterResponseDto charge_bonus;
        [MessagePackMember(44)]
        public DeckSelectResponseDto deckSelect;
        [MessagePackMember(45)]
        public DeckSetResponseDto deckSet;
        [MessagePackMember(46)]
        public DressMasterResponseDto dress;
        [MessagePackMember(47)]
        public DressMarkResponseDto dressMark;
        /// <summary>
        /// ec (48) is a master table, ecEvolution to ecUnlock (49 to 54) are method answers, and
        /// ec_mission, ec_stage and ec_story (55 to 57) are master tables again. Only the form of
        /// each name and its type tell which is which.
        /// </summary>
        [MessagePackMember(48)]
        public EcMasterResponseDto ec;
        [MessagePackMember(49)]
        public EcEvolutionResponseDto ecEvolution;
        [MessagePackMember(50)]
        public EcLimitbreakResponseDto ecLimitbreak;
        [MessagePackMember(51)]
        public EcMissionClearResponseDto ecMissionClear;
        [MessagePackMember(52)]
        public EcProgressResponseDto ecProgress;
        [MessagePackMember(53)]
        public EcTopResponseDto ecTop;
        [MessagePackMember(54)]
        public EcUnlockResponseDto ecUnlock;
        [MessagePackMember(55)]
        public EcMissionMasterResponseDto ec_mission;
        [MessagePackMember(56)]
        public EcStageMasterResponseDto ec_stage;
        [MessagePackMember(57)]
        public EcStoryMasterResponseDto ec_story;
        [MessagePackMember(58)]
        public EventCheckFirstAccessResponseDto eventCheckFirstAccess;
        [MessagePackMember(59)]
        public EventGetResponseDto eventGet;
        [MessagePackMember(60)]
        public EventGetStageScoreResponseDto eventGetStageScore;
        [MessagePackMember(61)]
        public EventListResponseDto eventList;
        [MessagePackMember(62)]
        public ExchangeMasterResponseDto exchange;
        [MessagePackMember(63)]
        public ExchangeExecuteResponseDto exchangeExecute;
        [MessagePackMember(64)]
        public ExchangeGetCurrentItemListResponseDto exchangeGetCurrentItemList;
        [MessagePackMember(65)]
        public ExchangeGetItemListResponseDto exchangeGetItemList;
        [MessagePackMember(66)]
        public ExchangeMaterialMasterResponseDto exchange_material;
        /// <summary>
        /// favoriteList holds the FavoriteListResponseDto that the onSuccess callback of
        /// FavoriteListRequest.CreateAPI is typed for.
        /// </summary>
        [MessagePackMember(67)]
        public FavoriteListResponseDto favoriteList;
        [MessagePackMember(68)]
        public FavoriteSetResponseDto favoriteSet;
        [MessagePackMember(69)]
        public FriendCountResponseDto friendCount;
        [MessagePackMember(70)]
        public FriendFavoriteResponseDto friendFavorite;
        [MessagePackMember(71)]
        public FriendFollowResponseDto friendFollow;
        [MessagePackMember(72)]
        public FriendListResponseDto friendList;
        [MessagePackMember(73)]
        public FriendRemoveResponseDto friendRemove;
        [MessagePackMember(74)]
        public FriendSearchResponseDto friendSearch;
        [MessagePackMember(75)]
        public FriendUnfavoriteResponseDto friendUnfavorite;
        [MessagePackMember(76)]
        public GachaMasterResponseDto gacha;
        [MessagePackMember(77)]
        public GachaAppearanceRateResponseDto gachaAppearanceRate;
        [MessagePackMember(78)]
        public GachaDrawResponseDto gachaDraw;
        [MessagePackMember(79)]
        public GachaGetResponseDto gachaGet;
        [MessagePackMember(80)]
        public GachaListResponseDto gachaList;
        [MessagePackMember(81)]
        public GachaSeriesMasterResponseDto gacha_series;
        /// <summary>
        /// giftCount, giftOpen and giftSortList (82, 85, 86) match the method strings of
        /// GiftCountRequest, GiftOpenRequest and GiftSortListRequest. giftHistory and giftList
        /// share the block as separate methods.
        /// </summary>
        [MessagePackMember(82)]
        public GiftCountResponseDto giftCount;
        [MessagePackMember(83)]
        public GiftHistoryResponseDto giftHistory;
        [MessagePackMember(84)]
        public GiftListResponseDto giftList;
        [MessagePackMember(85)]
        public GiftOpenResponseDto giftOpen;
        [MessagePackMember(86)]
        public GiftSortListResponseDto giftSortList;
        [MessagePackMember(87)]
        public GradeMasterResponseDto grade;
        [MessagePackMember(88)]
        public HonorMasterResponseDto honor;
        [MessagePackMember(89)]
        public HonorSelectResponseDto honorSelect;
        [MessagePackMember(90)]
        public InherenceMasterResponseDto inherence;
        [MessagePackMember(91)]
        public IntimacyExpMasterResponseDto intimacy_exp;
        [MessagePackMember(92)]
        public IntimacyRewardsMasterResponseDto intimacy_rewards;
        /// <summary>
        /// invitationGetRegistrationStatus (94) and invitationRegister (95) match the methods of
        /// the two invitation requests. invitationGet (93) is a different method with its own slot.
        /// </summary>
        [MessagePackMember(93)]
        public InvitationGetResponseDto invitationGet;
        [MessagePackMember(94)]
        public InvitationGetRegistrationStatusResponseDto invitationGetRegistrationStatus;
        [MessagePackMember(95)]
        public InvitationRegisterResponseDto invitationRegister;
        /// <summary>
        /// item (96) is a master table, while itemList and itemUse are method answers;
        /// ItemUseRequest's callback takes the type held in itemUse.
        /// </summary>
        [MessagePackMember(96)]
        public ItemMasterResponseDto item;
        [MessagePackMember(97)]
        public ItemListResponseDto itemList;
        [MessagePackMember(98)]
        public ItemUseResponseDto itemUse;
        [MessagePackMember(99)]
        public KeyItemMasterResponseDto key_item;
        [MessagePackMember(100)]
        public LocalizationMasterResponseDto localization;
        /// <summary>
        /// loginbonusCheck (101) is typed LoginbonusCheckResponseDto, the same type that the
        /// callback given to LoginbonusCheckRequest.CreateAPI accepts.
        /// </summary>
        [MessagePackMember(101)]
        public LoginbonusCheckResponseDto loginbonusCheck;
        [MessagePackMember(102)]
        public MissionMasterResponseDto mission;
        [MessagePackMember(103)]
        public MissionCheckResponseDto missionCheck;
        [MessagePackMember(104)]
        public MissionGetReceivableCountResponseDto missionGetReceivableCount;
        [MessagePackMember(105)]
        public MissionListResponseDto missionList;
        [MessagePackMember(106)]
        public MissionProceedResponseDto missionProceed;
        [MessagePackMember(107)]
        public MissionProvideResponseDto missionProvide;
        [MessagePackMember(108)]
        public MissionProvideAllResponseDto missionProvideAll;
        [MessagePackMember(109)]
        public MissionProvideRewardsResponseDto missionProvideRewards;
        [MessagePackMember(110)]
        public MissionEventMasterResponseDto mission_event;
        [MessagePackMember(111)]
        public MypageBannerListResponseDto mypageBannerList;
        [MessagePackMember(112)]
        public MypageStoryListResponseDto mypageStoryList;
        /// <summary>
        /// The six mypage master tables occupy 113 to 118. MasterMypageLoginMotionResponse and
        /// MasterMypageReactionMotionResponse read mypage_login_motion (116) and
        /// mypage_reaction_motion (117) by name, so renaming either member stops those classes from
        /// compiling.
        /// </summary>
        [MessagePackMember(113)]
        public MypageBackgroundMasterResponseDto mypage_background;
        [MessagePackMember(114)]
        public MypageIdleMotionMasterResponseDto mypage_idle_motion;
        [MessagePackMember(115)]
        public MypageIdleVoiceMasterResponseDto mypage_idle_voice;
        /// <summary>
        /// In a DalnomexResponseDto built with new, as DebugResponse does, this member is null, so
        /// OnSuccess then calls its callback with null.
        /// </summary>
        [MessagePackMember(116)]
        public MypageLoginMotionMasterResponseDto mypage_login_motion;
        [MessagePackMember(117)]
        public MypageReactionMotionMasterResponseDto mypage_reaction_motion;
        [MessagePackMember(118)]
        public MypageSubCharacterMotionMasterResponseDto mypage_sub_character_motion;
        [MessagePackMember(119)]
        public ProfileGetResponseDto profileGet;
        [MessagePackMember(120)]
        public QuestBannerListResponseDto questBannerList;
        [MessagePackMember(121)]
        public QuestEndResponseDto questEnd;
        [MessagePackMember(122)]
        public QuestGetDropRewardsListResponseDto questGetDropRewardsList;
        [MessagePackMember(123)]
        public QuestStartResponseDto questStart;
        [MessagePackMember(124)]
        public QuestStoryResponseDto questStory;
        [MessagePackMember(125)]
        public RankMasterResponseDto rank;
        [MessagePackMember(126)]
        public SerialListResponseDto serialList;
        [MessagePackMember(127)]
        public SerialRegisterResponseDto serialRegister;
        [MessagePackMember(128)]
        public SettingsMasterResponseDto settings;
        [MessagePackMember(129)]
        public ShopBpResponseDto shopBp;
        [MessagePackMember(130)]
        public ShopExpandCardResponseDto shopExpandCard;
        [MessagePackMember(131)]
        public ShopReviveResponseDto shopRevive;
        [MessagePackMember(132)]
        public ShopStaminaResponseDto shopStamina;
        [MessagePackMember(133)]
        public ShopItemMasterResponseDto shop_item;
        [MessagePackMember(134)]
        public SkillMasterResponseDto skill;
        [MessagePackMember(135)]
        public SkillEffectMasterResponseDto skill_effect;
        [MessagePackMember(136)]
        public StageMasterResponseDto stage;
        [MessagePackMember(137)]
        public StoryCharacterStoriesResponseDto storyCharacterStories;
        [MessagePackMember(138)]
        public StoryCheckBirthdayResponseDto storyCheckBirthday;
        [MessagePackMember(139)]
        public StoryCheckEcForceStoryResponseDto storyCheckEcForceStory;
        [MessagePackMember(140)]
        public StoryChoiceStoriesResponseDto storyChoiceStories;
        [MessagePackMember(141)]
        public StoryEcStoriesResponseDto storyEcStories;
        [MessagePackMember(142)]
        public StoryEventStoriesResponseDto storyEventStories;
        [MessagePackMember(143)]
        public StoryForceStoriesResponseDto storyForceStories;
        [MessagePackMember(144)]
        public StoryMainStoriesResponseDto storyMainStories;
        [MessagePackMember(145)]
        public StoryStartBirthdayResponseDto storyStartBirthday;
        [MessagePackMember(146)]
        public StoryStartCardResponseDto storyStartCard;
        [MessagePackMember(147)]
        public StoryStartCharacterResponseDto storyStartCharacter;
        [MessagePackMember(148)]
        public StoryStartChoiceResponseDto storyStartChoice;
        [MessagePackMember(149)]
        public StoryStartEcStoryResponseDto storyStartEcStory;
        [MessagePackMember(150)]
        public StoryStartEventResponseDto storyStartEvent;
        [MessagePackMember(151)]
        public StoryStartForceResponseDto storyStartForce;
        [MessagePackMember(152)]
        public StoryStartMainResponseDto storyStartMain;
        [MessagePackMember(153)]
        public StoryStartTowerResponseDto storyStartTower;
        [MessagePackMember(154)]
        public SupporterCheckResponseDto supporterCheck;
        [MessagePackMember(155)]
        public SupporterListResponseDto supporterList;
        [MessagePackMember(156)]
        public TickerMasterResponseDto ticker;
        [MessagePackMember(157)]
        public TipMasterResponseDto tip;
        [MessagePackMember(158)]
        public TowerMasterResponseDto tower;
        [MessagePackMember(159)]
        public TowerGetByTowerIdResponseDto towerGetByTowerId;
        [MessagePackMember(160)]
        public TowerGetRankingResponseDto towerGetRanking;
        [MessagePackMember(161)]
        public TowerGetStageScoreResponseDto towerGetStageScore;
        [MessagePackMember(162)]
        public TrainingCancelResponseDto trainingCancel;
        [MessagePackMember(163)]
        public TrainingEndResponseDto trainingEnd;
        [MessagePackMember(164)]
        public TrainingListResponseDto trainingList;
        [MessagePackMember(165)]
        public TrainingMultiEndResponseDto trainingMultiEnd;
        [MessagePackMember(166)]
        public TrainingMotionMasterResponseDto training_motion;
        [MessagePackMember(167)]
        public UserAbilityResponseDto userAbility;
        [MessagePackMember(168)]
        public UserAccessResponseDto userAccess;
        [MessagePackMember(169)]
        public UserAlbumResponseDto userAlbum;
        [MessagePackMember(170)]
        public UserBaseResponseDto userBase;
        [MessagePackMember(171)]
        public UserCardResponseDto userCard;
        [MessagePackMember(172)]
        public UserCharacterResponseDto userCharacter;
        [MessagePackMember(173)]
        public UserChargeBonusResponseDto userChargeBonus;
        [MessagePackMember(174)]
        public UserDeckResponseDto userDeck;
        [MessagePackMember(175)]
        public UserDressResponseDto userDress;
        [MessagePackMember(176)]
        public UserKeyItemResponseDto userKeyItem;
        /// <summary>
        /// Here and at 178 and 180 the member name does not follow the type name. userPackageInfo
        /// holds IAPInfoDataResponseDto, userPurchaseList holds BillingListResponseDto, and
        /// userRedeemCode holds SerialNumberResponseDto, so search by member name, not by type, to
        /// find the code that reads them.
        /// </summary>
        [MessagePackMember(177)]
        public IAPInfoDataResponseDto userPackageInfo;
        [MessagePackMember(178)]
        public BillingListResponseDto userPurchaseList;
        [MessagePackMember(179)]
        public UserQuartzResponseDto userQuartz;
        [MessagePackMember(180)]
        public SerialNumberResponseDto userRedeemCode;
        [MessagePackMember(181)]
        public UserStageResponseDto userStage;
        [MessagePackMember(182)]
        public UserVoiceResponseDto userVoice;
        [MessagePackMember(183)]
        public VoiceMasterResponseDto voice;
        [MessagePackMember(184)]
        public VrKaraokeMasterResponseDto vr_karaoke;
        [MessagePackMember(185)]
        public VrkaraokeGetResponseDto vrkaraokeGet;
        [MessagePackMember(186)]
        public VrkaraokeStartResponseDto vrkaraokeStart;
        /// <summary>
        /// From here to 199 the ordinal name order breaks. trainingMultiStart, trainingShortcut and
        /// trainingStart come after vrkaraokeStart instead of sitting with the other training
        /// members at 162 to 166, and the tutorial and user members follow them. Their ids must
        /// stay as they are, because sorting these members into place would shift ids that both
        /// ends of the exchange must agree on.
        /// </summary>
        [MessagePackMember(187)]
        public TrainingMultiStartResponseDto trainingMultiStart;
        [MessagePackMember(188)]
        public TrainingShortcutResponseDto trainingShortcut;
        [MessagePackMember(189)]
        public TrainingStartResponseDto trainingStart;
        [MessagePackMember(190)]
        public TutorialAssetListResponseDto tutorialAssetList;
        [MessagePackMember(191)]
        public TutorialProceedResponseDto tutorialProceed;
        [MessagePackMember(192)]
        public TutorialStoryStartResponseDto tutorialStoryStart;
        /// <summary>
        /// userBan through userMarkStoreReview (193 to 198) are method answers even though other
        /// user members at 167 to 182 also exist. Each one still keeps the id it has here.
        /// </summary>
        [MessagePackMember(193)]
        public UserBanResponseDto userBan;
        [MessagePackMember(194)]
        public UserChangeBirthdayResponseDto userChangeBirthday;
        [MessagePackMember(195)]
        public UserChangeMessageResponseDto userChangeMessage;
        [MessagePackMember(196)]
        public UserChangeNameResponseDto userChangeName;
        [MessagePackMember(197)]
        public UserCheckInterruptedDataResponseDto userCheckInterruptedData;
        [MessagePackMember(198)]
        public UserMarkStoreReviewResponseDto userMarkStoreReview;
        /// <summary>
        /// userTraining has the highest id, 199, so the next member added to the class takes 200.
        /// </summary>
        [MessagePackMember(199)]
        public UserTrainingResponseDto userTraining;
    }
}
