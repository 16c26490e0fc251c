/*
 * Refreshes the client's master data and part of the user data on the title screen in one queued
 * connection. The constructor loads each master table from the local cache. It then queues one
 * request per table, giving that cached copy and a callback that swaps the field for the server
 * response when the response carries data. A settings request, a cache key request and a set of
 * user data refreshes are queued as well. Nothing runs until Execute starts the inherited
 * connection. When Connection ends in State.NONE it writes the master fields back through
 * UpdateMaster, then applies login time, the cache key and settings, so these fields are the state
 * shared between the callbacks and the final save.
 */
using System.Collections;
using Game;
using Dalnomex.Api;
using UnityEngine;

namespace Network
{
/// <summary>
/// Title screen load: checks every cached master table against the server, refreshes the listed
/// user data, then saves the masters and applies settings and login time.
/// </summary>
public class TitleConnection : AbstractDalnomexApiConnection
{
    // マスターデータ(APIのレスポンス受け取り先)
    private SettingsMasterResponseDto settingsDto = new SettingsMasterResponseDto();


    /// <summary>
    /// Each master field starts as the locally cached copy and is replaced only when the server
    /// returns new data.
    /// </summary>
    private AreaMasterResponseDto areaDto;

    /// <summary>
    /// Same pattern as areaDto: set from the cache in the constructor, possibly replaced by its
    /// request callback, then read once in Connection when the save runs.
    /// </summary>
    private StageMasterResponseDto stageDto;
    private CharacterMasterResponseDto charaDto;
    private CardMasterResponseDto cardDto;
    private CardExpMasterResponseDto cardExpDto;
    private CardParameterMasterResponseDto cardParamDto;
    private CardMaterialMasterResponseDto cardMaterialDto;
    private CardEvolutionMasterResponseDto cardEvolutionDto;
    private CampaignMasterResponseDto campaignDto;
    private ShopItemMasterResponseDto shopItemDto;
    private SkillMasterResponseDto skillDto;
    private SkillEffectMasterResponseDto skillEffectDto;
    private CharacterStoryMasterResponseDto charaStoryDto;
    private CardStoryMasterResponseDto cardStoryDto;
    private DressMasterResponseDto dressDto;
    private TickerMasterResponseDto tickerDto;
    /// <summary>
    /// The mission and mission event tables have separate fields and separate requests, so a
    /// response for one never changes the other.
    /// </summary>
    private MissionMasterResponseDto missionDto;
    private MissionEventMasterResponseDto missionEventDto;
    private TipMasterResponseDto tipDto;
    private ExchangeMasterResponseDto exchangeDto;
    private ExchangeMaterialMasterResponseDto exchangeMaterialDto;
    private GradeMasterResponseDto gradeDto;
    private ItemMasterResponseDto itemDto;
    private GachaSeriesMasterResponseDto gachaSeriesDto;
    private GachaMasterResponseDto gachaDto;
    private AbilityParameterMasterResponseDto abilityParameterDto;
    /// <summary>
    /// Holds the ability setting master under this field name; it is passed to
    /// MasterAbilitySettingRequest and to UpdateMaster under the same name.
    /// </summary>
    private AbilitySettingMasterResponseDto abilityEnhanceDto;
    private MypageIdleMotionMasterResponseDto mypageIdleMotionDto;
    private MypageReactionMotionMasterResponseDto mypageReactionMotionDto;
    private MypageIdleVoiceMasterResponseDto mypageIdleVoiceDto;
    private MypageBackgroundMasterResponseDto mypageBackgroundDto;
    private MypageSubCharacterMotionMasterResponseDto mypageSubcharacterMotionDto;
    private ChargeBonusMasterResponseDto chargeBonusDto;
    private VoiceMasterResponseDto voiceDto;
    private IntimacyRewardsMasterResponseDto intimacyRewardsDto;
    private InherenceMasterResponseDto inherenceDto;
    private IntimacyExpMasterResponseDto intimacyExpDto;
    private RankMasterResponseDto rankDto;
    private TowerMasterResponseDto towerDto;
    private EcMasterResponseDto ecDto;
    private EcMissionMasterResponseDto ecMissionDto;
    private EcStageMasterResponseDto ecStageDto;
    private EcStoryMasterResponseDto ecStoryDto;
    private MypageLoginMotionMasterResponseDto mypageLoginMotionDto;
    private TrainingMotionMasterResponseDto trainingMotionDto;
    private KeyItemMasterResponseDto keyItemDto;
    private VrKaraokeMasterResponseDto vrKaraokeDto;
    private LocalizationMasterResponseDto localizationDto;
    /// <summary>
    /// Has no initializer and is not loaded from the cache, so it stays null unless the cache key
    /// callback receives a non-null response; Connection passes it to UpdateApicachekeyInfo either
    /// way.
    /// </summary>
    private ApicachekeyGetResponseDto apicacheKeyDto;

    /// <summary>
    /// The constructor only queues requests; nothing is sent until Execute is called.
    /// </summary>
    public TitleConnection()
    {
        
        // マスターデータロード
        areaDto = DalnomexDataManager.LoadMasterData<AreaMasterResponseDto>();
        // Every table used in a request below must be loaded here first, because its cached copy
        // is passed in for the revision check.
        stageDto = DalnomexDataManager.LoadMasterData<StageMasterResponseDto>();
        // Load order here does not have to match the request order or the save order. Each field
        // only has to be assigned before the request line that passes it as the argument.
        charaDto = DalnomexDataManager.LoadMasterData<CharacterMasterResponseDto>();
        cardDto = DalnomexDataManager.LoadMasterData<CardMasterResponseDto>();
        cardExpDto = DalnomexDataManager.LoadMasterData<CardExpMasterResponseDto>();
        cardParamDto = DalnomexDataManager.LoadMasterData<CardParameterMasterResponseDto>();
        cardMaterialDto = DalnomexDataManager.LoadMasterData<CardMaterialMasterResponseDto>();
        cardEvolutionDto = DalnomexDataManager.LoadMasterData<CardEvolutionMasterResponseDto>();
        campaignDto = DalnomexDataManager.LoadMasterData<CampaignMasterResponseDto>();
        shopItemDto = DalnomexDataManager.LoadMasterData<ShopItemMasterResponseDto>();
        skillDto = DalnomexDataManager.LoadMasterData<SkillMasterResponseDto>();
        skillEffectDto = DalnomexDataManager.LoadMasterData<SkillEffectMasterResponseDto>();
        charaStoryDto = DalnomexDataManager.LoadMasterData<CharacterStoryMasterResponseDto>();
        cardStoryDto = DalnomexDataManager.LoadMasterData<CardStoryMasterResponseDto>();
        dressDto = DalnomexDataManager.LoadMasterData<DressMasterResponseDto>();
        tickerDto = DalnomexDataManager.LoadMasterData<TickerMasterResponseDto>();
        missionDto = DalnomexDataManager.LoadMasterData<MissionMasterResponseDto>();
        missionEventDto = DalnomexDataManager.LoadMasterData<MissionEventMasterResponseDto>();
        tipDto = DalnomexDataManager.LoadMasterData<TipMasterResponseDto>();
        exchangeDto = DalnomexDataManager.LoadMasterData<ExchangeMasterResponseDto>();
        exchangeMaterialDto = DalnomexDataManager.LoadMasterData<ExchangeMaterialMasterResponseDto>();
        gradeDto = DalnomexDataManager.LoadMasterData<GradeMasterResponseDto>();
        itemDto = DalnomexDataManager.LoadMasterData<ItemMasterResponseDto>();
        gachaSeriesDto = DalnomexDataManager.LoadMasterData<GachaSeriesMasterResponseDto>();
        gachaDto = DalnomexDataManager.LoadMasterData<GachaMasterResponseDto>();
        abilityParameterDto = DalnomexDataManager.LoadMasterData<AbilityParameterMasterResponseDto>();
        abilityEnhanceDto = DalnomexDataManager.LoadMasterData<AbilitySettingMasterResponseDto>();
        mypageIdleMotionDto = DalnomexDataManager.LoadMasterData<MypageIdleMotionMasterResponseDto>();
        mypageReactionMotionDto = DalnomexDataManager.LoadMasterData<MypageReactionMotionMasterResponseDto>();
        mypageIdleVoiceDto = DalnomexDataManager.LoadMasterData<MypageIdleVoiceMasterResponseDto>();
        mypageBackgroundDto = DalnomexDataManager.LoadMasterData<MypageBackgroundMasterResponseDto>();
        mypageSubcharacterMotionDto = DalnomexDataManager.LoadMasterData<MypageSubCharacterMotionMasterResponseDto>();
        chargeBonusDto = DalnomexDataManager.LoadMasterData<ChargeBonusMasterResponseDto>();
        voiceDto = DalnomexDataManager.LoadMasterData<VoiceMasterResponseDto>();
        intimacyRewardsDto = DalnomexDataManager.LoadMasterData<IntimacyRewardsMasterResponseDto>();
        inherenceDto = DalnomexDataManager.LoadMasterData<InherenceMasterResponseDto>();
        intimacyExpDto = DalnomexDataManager.LoadMasterData<IntimacyExpMasterResponseDto>();
        rankDto = DalnomexDataManager.LoadMasterData<RankMasterResponseDto>();
        towerDto = DalnomexDataManager.LoadMasterData<TowerMasterResponseDto>();

        // The Ec tables and the ones after them follow the same rule. Each value is read when its
        // CreateAPI call further down runs, and an unassigned field is null, so moving a load
        // below its request would pass null instead of the cache.
        ecDto = DalnomexDataManager.LoadMasterData<EcMasterResponseDto>();
        ecMissionDto = DalnomexDataManager.LoadMasterData<EcMissionMasterResponseDto>();
        ecStageDto = DalnomexDataManager.LoadMasterData<EcStageMasterResponseDto>();
        ecStoryDto = DalnomexDataManager.LoadMasterData<EcStoryMasterResponseDto>();
        mypageLoginMotionDto = DalnomexDataManager.LoadMasterData<MypageLoginMotionMasterResponseDto>();
        trainingMotionDto = DalnomexDataManager.LoadMasterData<TrainingMotionMasterResponseDto>();
        // The key item and VR karaoke masters are refreshed here, while the UserKeyItem and
        // VRKaraoke flags given to SetUpdateableApi queue their own separate refreshes.
        keyItemDto = DalnomexDataManager.LoadMasterData<KeyItemMasterResponseDto>();
        vrKaraokeDto = DalnomexDataManager.LoadMasterData<VrKaraokeMasterResponseDto>();
        localizationDto = DalnomexDataManager.LoadMasterData<LocalizationMasterResponseDto>();

        // マスターデータAPIリクエスト(現在持っているマスターデータ内のlastRevisionでマスター更新チェック)
        AddApiMethod(MasterAreaRequest.CreateAPI(areaDto, dto =>
        {
            // A response counts only if both it and its data are non-null. For example, a response
            // object whose data is null leaves areaDto as the cached table, so the save in
            // Connection writes back the same object it loaded.
            if (dto != null && dto.data != null)
            {
                // The whole response object replaces the field, not just its data, so what
                // UpdateMaster later receives is exactly what the server returned.
                areaDto = dto;
            }
        }));

        // Each request below repeats the area pattern with its own field. The lambda assigns the
        // class field, not a local, which is why Connection sees the new value after the inherited
        // connection finishes.
        AddApiMethod(MasterStageRequest.CreateAPI(stageDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                stageDto = dto;
            }
        }));

        // If one of these assignments is left out, the fetched table is dropped and only the old
        // cache is saved.
        AddApiMethod(MasterCardRequest.CreateAPI(cardDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                cardDto = dto;
            }
        }));

        AddApiMethod(MasterCardExpRequest.CreateAPI(cardExpDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                cardExpDto = dto;
            }
        }));

        AddApiMethod(MasterCardParameterRequest.CreateAPI(cardParamDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                cardParamDto = dto;
            }
        }));

        AddApiMethod(MasterCardMaterialRequest.CreateAPI(cardMaterialDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                cardMaterialDto = dto;
            }
        }));
        // Requests are queued in a different order from the loads above and from the UpdateMaster
        // arguments. They are paired only by field name, so each callback must assign the same
        // field that was passed in as its argument.
        AddApiMethod(MasterCardStoryRequest.CreateAPI(cardStoryDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                cardStoryDto = dto;
            }
        }));

        AddApiMethod(MasterCharacterRequest.CreateAPI(charaDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                charaDto = dto;
            }
        }));

        // Queue position carries no data between callbacks, because each callback reads only its
        // response and writes only its own field.
        AddApiMethod(MasterCardEvolutionRequest.CreateAPI(cardEvolutionDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                cardEvolutionDto = dto;
            }
        }));

        AddApiMethod(MasterCharacterStoryRequest.CreateAPI(charaStoryDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                charaStoryDto = dto;
            }
        }));

        AddApiMethod(MasterCampaignRequest.CreateAPI(campaignDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                campaignDto = dto;
            }
        }));

        AddApiMethod(MasterDressRequest.CreateAPI(dressDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                dressDto = dto;
            }
        }));

        AddApiMethod(MasterSkillRequest.CreateAPI(skillDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                skillDto = dto;
            }
        }));

        AddApiMethod(MasterSkillEffectRequest.CreateAPI(skillEffectDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                skillEffectDto = dto;
            }
        }));

        AddApiMethod(MasterShopItemRequest.CreateAPI(shopItemDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                shopItemDto = dto;
            }
        }));

        AddApiMethod(MasterTickerRequest.CreateAPI(tickerDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                tickerDto = dto;
            }
        }));

        AddApiMethod(MasterMissionRequest.CreateAPI(missionDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                missionDto = dto;
            }
        }));

        AddApiMethod(MasterMissionEventRequest.CreateAPI(missionEventDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                missionEventDto = dto;
            }
        }));

        AddApiMethod(MasterTipRequest.CreateAPI(tipDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                tipDto = dto;
            }
        }));

        AddApiMethod(MasterExchangeRequest.CreateAPI(exchangeDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                exchangeDto = dto;
            }
        }));

        AddApiMethod(MasterExchangeMaterialRequest.CreateAPI(exchangeMaterialDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                exchangeMaterialDto = dto;
            }
        }));

        // The grade, item and gacha requests follow the same replace-if-data rule, so a missing
        // response for any of them saves the cached table unchanged.
        AddApiMethod(MasterGradeRequest.CreateAPI(gradeDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                gradeDto = dto;
            }
        }));

        AddApiMethod(MasterItemRequest.CreateAPI(itemDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                itemDto = dto;
            }
        }));

        AddApiMethod(MasterGachaSeriesRequest.CreateAPI(gachaSeriesDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                gachaSeriesDto = dto;
            }
        }));

        AddApiMethod(MasterGachaRequest.CreateAPI(gachaDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                gachaDto = dto;
            }
        }));

        AddApiMethod(MasterAbilityParameterRequest.CreateAPI(abilityParameterDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                abilityParameterDto = dto;
            }
        }));

        // abilityEnhanceDto is the field for the ability setting master, matching the request type
        // used here.
        AddApiMethod(MasterAbilitySettingRequest.CreateAPI(abilityEnhanceDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                abilityEnhanceDto = dto;
            }
        }));

        AddApiMethod(MasterInherenceRequest.CreateAPI(inherenceDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                inherenceDto = dto;
            }
        }));

        AddApiMethod(MasterIntimacyExpRequest.CreateAPI(intimacyExpDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                intimacyExpDto = dto;
            }
        }));

        AddApiMethod(MasterIntimacyRewardsRequest.CreateAPI(intimacyRewardsDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                intimacyRewardsDto = dto;
            }
        }));

        AddApiMethod(MasterMypageIdleMotionRequest.CreateAPI(mypageIdleMotionDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                mypageIdleMotionDto = dto;
            }
        }));

        AddApiMethod(MasterMypageReactionMotionRequest.CreateAPI(mypageReactionMotionDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                mypageReactionMotionDto = dto;
            }
        }));

        AddApiMethod(MasterMypageIdleVoiceRequest.CreateAPI(mypageIdleVoiceDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                mypageIdleVoiceDto = dto;
            }
        }));

        AddApiMethod(MasterMypageBackgroundRequest.CreateAPI(mypageBackgroundDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                mypageBackgroundDto = dto;
            }
        }));

        AddApiMethod(MasterMypageSubCharacterMotionRequest.CreateAPI(mypageSubcharacterMotionDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                mypageSubcharacterMotionDto = dto;
            }
        }));

        AddApiMethod(MasterChargeBonusRequest.CreateAPI(chargeBonusDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                chargeBonusDto = dto;
            }
        }));

        AddApiMethod(MasterVoiceRequest.CreateAPI(voiceDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                voiceDto = dto;
            }
        }));

        AddApiMethod(MasterRankRequest.CreateAPI(rankDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                rankDto = dto;
            }
        }));

        // Tower is the last cached table before the settings request, which works on a field that
        // is not loaded from the cache.
        AddApiMethod(MasterTowerRequest.CreateAPI(towerDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                towerDto = dto;
            }
        }));

        // Settings is not loaded from the cache. It starts as an empty object, so without a server
        // response the settings applied later come from that empty object.
        AddApiMethod(MasterSettingsRequest.CreateAPI(settingsDto, dto =>
        {
            // This uses the same non-null test as the master callbacks. settingsDto is not among
            // the UpdateMaster arguments, so it only reaches GameDefine and BattleDefine in
            // Connection.
            if (dto != null && dto.data != null)
            {
                settingsDto = dto;
            }
        }));

        // The Ec requests come after settings in the queue but use the same replace-if-data
        // callback as the earlier tables.
        AddApiMethod(MasterEcRequest.CreateAPI(ecDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                ecDto = dto;
            }
        }));

        AddApiMethod(MasterEcMissionRequest.CreateAPI(ecMissionDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                ecMissionDto = dto;
            }
        }));

        AddApiMethod(MasterEcStageRequest.CreateAPI(ecStageDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                ecStageDto = dto;
            }
        }));

        AddApiMethod(MasterEcStoryRequest.CreateAPI(ecStoryDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                ecStoryDto = dto;
            }
        }));

        AddApiMethod(MasterMypageLoginMotionRequest.CreateAPI(mypageLoginMotionDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                mypageLoginMotionDto = dto;
            }
        }));

        AddApiMethod(MasterTrainingMotionRequest.CreateAPI(trainingMotionDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                trainingMotionDto = dto;
            }
        }));

        AddApiMethod(MasterKeyItemRequest.CreateAPI(keyItemDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                keyItemDto = dto;
            }
        }));

        AddApiMethod(MasterVrKaraokeRequest.CreateAPI(vrKaraokeDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                vrKaraokeDto = dto;
            }
        }));

        // This is the last master request. The cache key request after it takes no cached copy,
        // only a callback.
        AddApiMethod(MasterLocalizationRequest.CreateAPI(localizationDto, dto =>
        {
            if (dto != null && dto.data != null)
            {
                localizationDto = dto;
            }
        }));

        //ApicacheKey$get:new
        AddApiMethod(ApicachekeyGetRequest.CreateAPI(dto =>
        {
            // The cache key response is kept even if its data is null; if the response itself is
            // null, the field stays null.
            if (dto != null)
            {
                apicacheKeyDto = dto;
            }
        }));

        // These user data sets are refreshed in the same connection as the master data.
        SetUpdateableApi(
            UpdateableApi.UserBase |
            UpdateableApi.UserQuartz |
            UpdateableApi.UserCharacters |
            UpdateableApi.UserDress |
            UpdateableApi.UserAbility |
            UpdateableApi.UserCards |
            UpdateableApi.UserDeck |
            UpdateableApi.ItemList |
            UpdateableApi.UserKeyItem |
            UpdateableApi.UserAlbum |
            UpdateableApi.UserStage |
            UpdateableApi.UserVoice |
            UpdateableApi.UserAccess |
            UpdateableApi.UserChargeBonus |
            UpdateableApi.VRKaraoke
        );
    }

    /// <summary>
    /// Shortcut over the inherited Execute(bool, bool) with both flags false. The requests and the
    /// user data set it uses are the ones fixed in the constructor.
    /// </summary>
    public void Execute()
    {
        // Runs without a loading indicator and cannot be cancelled.
        Execute(false, false);
    }

    /// <summary>
    /// Runs the inherited connection first, then does the local save on the same MonoBehaviour's
    /// coroutine, so the save waits until base.Connection has finished.
    /// </summary>
    public override IEnumerator Connection(MonoBehaviour executer)
    {
        // Starting the base coroutine with StartCoroutine and yielding on it suspends this method
        // until the base one ends. The state is read only after that, so it reflects the
        // connection's final outcome.
        yield return executer.StartCoroutine(base.Connection(executer));
        // A cancelled connection never reaches the save below, so the local master cache is left
        // unchanged.
        if (state == State.CANCEL) yield break;
        // The CANCEL check above returns before this switch, so the switch only ever sees
        // non-cancel states.
        switch (state)
        {
        // Only a connection that ended in State.NONE saves data; any other state leaves the caches
        // and settings unchanged.
        case State.NONE:

            //マスターデータをローカルに保存
            DalnomexDataManager.Instance.UpdateMaster(
                areaDto,
                charaDto,
                cardDto,
                cardExpDto,
                cardParamDto,
                cardMaterialDto,
                charaStoryDto,
                cardStoryDto,
                cardEvolutionDto,
                campaignDto,
                dressDto,
                missionDto,
                missionEventDto,
                skillDto,
                skillEffectDto,
                stageDto,
                shopItemDto,
                tickerDto,
                tipDto,
                exchangeDto,
                exchangeMaterialDto,
                gradeDto,
                itemDto,
                gachaSeriesDto,
                gachaDto,
                abilityParameterDto,
                abilityEnhanceDto,
                mypageIdleMotionDto,
                mypageReactionMotionDto,
                mypageIdleVoiceDto,
                mypageBackgroundDto,
                mypageSubcharacterMotionDto,
                chargeBonusDto,
                voiceDto,
                intimacyRewardsDto,
                inherenceDto,
                intimacyExpDto,
                rankDto,
                towerDto,
                ecDto,
                ecMissionDto,
                ecStageDto,
                ecStoryDto,
                mypageLoginMotionDto,
                trainingMotionDto,
                keyItemDto,
                vrKaraokeDto,
                localizationDto
                );

            // サーバーから前回ログイン時間を取得する
            DalnomexDataManager.GetTimeInfo().UpdateLoginTime();
            //ApicacheKey$get:new
            DalnomexDataManager.UpdateApicachekeyInfo(apicacheKeyDto);
            //端末設定ロード(オプション画面で再設定される可能性あり)
            GameDefine.SetSettingsMaster(new SettingsMasterInfo(settingsDto));
            //バトルに使う定義ロード
            BattleDefine.SetSettingsMaster(new SettingsMasterInfo(settingsDto));

            // Logged only after every master table and setting has been applied.
            Debug.Log(TalsaRa.TextUtility.GetUnityColorString(Color.green, "DataLoad Done"));
            // Nothing follows the switch, so the coroutine ends right after the save. A caller
            // that yields on this coroutine resumes only after the masters, login time, cache key
            // and settings have all been updated.
            break;
        }
    }
}
}
