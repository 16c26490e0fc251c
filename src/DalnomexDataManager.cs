/*
 * Holds the game's client-side data in one lazily created singleton: master tables, the user's
 * state, local settings, and per-feature info objects such as missions, events, stories, login
 * bonus and battle start and end results. Server responses come in through the instance Update*
 * methods, which mostly create the UserInfo on demand and forward the dto to it. Static Get*
 * accessors read the same fields through Instance and often build a default object on first use.
 * Master tables and battle resume data are written to and read from local storage through
 * TalsaRa.LocalSaveManager, at paths looked up by dto type. UpdateUserBase ends by rebuilding the
 * device's local notifications from the user's recovery times and training state.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Home;
using Home.Training;
using Dalnomex.Api;
using Network;
using Game;
using System.Reflection;

public class DalnomexDataManager
{
    /// <summary>
    /// Stays null until UpdateMaster builds it, so GetMaster returns null before the first master
    /// update.
    /// </summary>
    MasterInfo _masterInfo;
    /// <summary>
    /// Created on demand by most UpdateUser* methods; UpdateConsumption and UpdateUserItem use it
    /// without creating it, so one of the creating updates must run first.
    /// </summary>
    UserInfo _userInfo;
    TimeInfo _timeInfo;
    /// <summary>
    /// Filled lazily by GetLocalSetting from local storage, or rebuilt with defaults by
    /// ResetInitialLocalSetting or SaveLocalSetting.
    /// </summary>
    LocalSettingData _settingData;
    /// <summary>
    /// Set by UpdateQuestStart and cleared again by GetQuestStartinfo, which by default consumes it
    /// on read.
    /// </summary>
    IBattleStartInfo _battleStartInfo;
    /// <summary>
    /// One-shot result slot; GetQuestEndInfo clears it only when asked to.
    /// </summary>
    QuestEndInfo _questEndInfo;
	ArenaEndInfo _arenaEndInfo;
    /// <summary>
    /// Never null after construction, because both the constructor and UpdateMissionList assign a
    /// fresh instance.
    /// </summary>
    MissionListInfo _missionListInfo;
    FavoriteListInfo _favoriteList;
    /// <summary>
    /// Created lazily by GetTrainingInfo and read by ResetLocalNotification when it schedules
    /// training notifications.
    /// </summary>
    TrainingInfo _trainigInfo;
    LoginbonusInfo _loginbonusInfo;
    EventListInfo _eventListInfo;
    Dictionary<HomeSceneManager.DisplayState, CardSortParameter> _cardSortParamList; //カード一覧画面での表示ソート順
    Dictionary<HomeSceneManager.DisplayState, AbilitySortParameter> _abilitySortParamList; //アビリティ一覧画面での表示ソート順
    MasterVersionInfo _masterVersionInfo;
    ForceStoryListInfo _forceStoryInfo;
    ChoiceStoryListInfo _choiceStoryInfo; // いろんなキャラの確率発生ストーリー
    /// <summary>
    /// Created lazily by GetEndContentData; both end-content update methods go through that getter,
    /// so they never see null.
    /// </summary>
    EndContentData _endContentData;
    /// <summary>
    /// Holds the status of a single event; GetEventStatus rebuilds it when a different or empty
    /// event id is requested.
    /// </summary>
    EventDataInfo _eventStatus;
    /// <summary> イベントの初回ヒント表示状態 </summary>
    Dictionary<string, bool> _EventFirstHintState;
    /// <summary> BANフラグ </summary>
    bool _banflag = false;
    /// <summary> ターンの進行順が更新されたときにセットされる(ユーザーインフォに保持したら不具合が起こったみたい) </summary>
    GameEnum.DeckType _currentUserDeck;

    /// <summary>
    /// Replaced or cleared only by UpdateApicachekeyInfo; null when no data has been given or the
    /// last data was null.
    /// </summary>
    ApicachekeyGetInfo _apicachekeyGetInfo;

	/////////////////////////////////////////////
	// Singleton
	/////////////////////////////////////////////
	static DalnomexDataManager _instance = null;

    /// <summary>
    /// ユーザーキャッシュデータの保存先
    /// </summary>
    public static readonly Dictionary<Type, string> LOCAL_USER_CACHE_PATH = new Dictionary<Type, string>()
    {
        { typeof(BattleExecuteData), GameDefine.BATTLE_EXECUTE_PATH },
        { typeof(BattleFixedData), GameDefine.BATTLE_FIXED_PATH },
    };

    /// <summary>
    /// マスタデータの保存先
    /// </summary>
    public static readonly Dictionary<Type, string> MASTER_FILE_PATH = new Dictionary<Type, string>()
    {
        { typeof(AreaMasterResponseDto), GameDefine.MASTER_AREA_PATH },
        { typeof(StageMasterResponseDto), GameDefine.MASTER_STAGE_PATH },
        { typeof(CharacterMasterResponseDto), GameDefine.MASTER_CHARACTER_PATH },
        { typeof(CardMasterResponseDto), GameDefine.MASTER_CARD_PATH },
        { typeof(CardExpMasterResponseDto), GameDefine.MASTER_CARDEXP_PATH },
        { typeof(CardParameterMasterResponseDto), GameDefine.MASTER_CARDPARAMETER_PATH },
        { typeof(CardMaterialMasterResponseDto), GameDefine.MASTER_CARDMATERIAL_PATH },
        { typeof(CardEvolutionMasterResponseDto), GameDefine.MASTER_CARDEVOLUTION_PATH },
        { typeof(IntimacyExpMasterResponseDto), GameDefine.MASTER_INTIMACYEXP_PATH },
        { typeof(CampaignMasterResponseDto), GameDefine.MASTER_CAMPAIGN_PATH },
        { typeof(ShopItemMasterResponseDto), GameDefine.MASTER_SHOPITEM_PATH },
        { typeof(SkillMasterResponseDto), GameDefine.MASTER_SKILL_PATH },
        { typeof(SkillEffectMasterResponseDto), GameDefine.MASTER_SKILL_EFFECT_PATH },
        { typeof(CharacterStoryMasterResponseDto), GameDefine.MASTER_CHARASTORY_PATH },
        { typeof(CardStoryMasterResponseDto), GameDefine.MASTER_CARDSTORY_PATH },
        { typeof(DressMasterResponseDto), GameDefine.MASTER_DRESS_PATH },
        { typeof(VoiceMasterResponseDto), GameDefine.MASTER_VOICE_PATH },
        { typeof(TickerMasterResponseDto), GameDefine.MASTER_TICKER_PATH },
        { typeof(MissionMasterResponseDto), GameDefine.MASTER_MISSION_PATH },
        { typeof(MissionEventMasterResponseDto), GameDefine.MASTER_MISSIONEVENT_PATH },
        { typeof(TipMasterResponseDto), GameDefine.MASTER_TIP_PATH },
        { typeof(ExchangeMasterResponseDto), GameDefine.MASTER_EXCHANGE_PATH },
        { typeof(ExchangeMaterialMasterResponseDto), GameDefine.MASTER_EXCHANGE_MATERIAL_PATH },
        { typeof(GradeMasterResponseDto), GameDefine.MASTER_GRADE_PATH },
        { typeof(ItemMasterResponseDto), GameDefine.MASTER_ITEM_PATH },
        { typeof(GachaSeriesMasterResponseDto), GameDefine.MASTER_GACHASERIES_PATH },
        { typeof(GachaMasterResponseDto), GameDefine.MASTER_GACHA_PATH },
        { typeof(AbilityParameterMasterResponseDto), GameDefine.MASTER_ABILITY_PARAMETER_PATH },
        { typeof(AbilitySettingMasterResponseDto), GameDefine.MASTER_ABILITY_ENHANCE_PATH },
        { typeof(IntimacyRewardsMasterResponseDto), GameDefine.MASTER_INTIMACY_REWARD_PATH },
        { typeof(InherenceMasterResponseDto), GameDefine.MASTER_INHERENCE_REWARD_PATH },
        { typeof(MypageIdleMotionMasterResponseDto), GameDefine.MASTER_MYPAGE_IDLEMOTION_PATH },
        { typeof(MypageReactionMotionMasterResponseDto), GameDefine.MASTER_MYPAGE_REACTIONMOTION_PATH },
        { typeof(MypageIdleVoiceMasterResponseDto), GameDefine.MASTER_MYPAGE_IDLEVOICE_PATH },
        { typeof(MypageLoginMotionMasterResponseDto), GameDefine.MASTER_MYPAGE_LOGINMOTION_PATH },
        { typeof(MypageBackgroundMasterResponseDto), GameDefine.MASTER_MYPAGE_BACKGROUND_PATH },
        { typeof(MypageSubCharacterMotionMasterResponseDto), GameDefine.MASTER_MYPAGE_SUB_CHARACTER_MOTION_PATH },
        { typeof(ChargeBonusMasterResponseDto), GameDefine.MASTER_CHARGE_BONUS_PATH },
        { typeof(RankMasterResponseDto), GameDefine.MASTER_RANK_PATH },
        { typeof(TowerMasterResponseDto), GameDefine.MASTER_TOWER_PATH },
        { typeof(EcMasterResponseDto), GameDefine.MASTER_EC_PATH },
        { typeof(EcMissionMasterResponseDto), GameDefine.MASTER_EC_MISSION_PATH },
        { typeof(EcStageMasterResponseDto), GameDefine.MASTER_EC_STAGE_PATH },
        { typeof(EcStoryMasterResponseDto), GameDefine.MASTER_EC_STORY_PATH },
        { typeof(TrainingMotionMasterResponseDto), GameDefine.MASTER_TRAINING_MOTION_PATH },
        { typeof(KeyItemMasterResponseDto), GameDefine.MASTER_KEYITEM_PATH },
        { typeof(VrKaraokeMasterResponseDto), GameDefine.MASTER_VRKARAOKE_PATH },
        { typeof(LocalizationMasterResponseDto), GameDefine.MASTER_LOCALIZATION_PATH },
    };

    /// <summary>
    /// Private so that the only instance is the one Instance creates.
    /// </summary>
    private DalnomexDataManager()
    {
        // The sort dictionaries start empty, so their getters return null for any display state
        // until a setter has stored a value.
        _missionListInfo = new MissionListInfo(null);     //nullを引数にすると初期化で作られる
        _cardSortParamList = new Dictionary<HomeSceneManager.DisplayState, CardSortParameter>();
        _abilitySortParamList = new Dictionary<HomeSceneManager.DisplayState, AbilitySortParameter>();
    }

	/// <summary>
	/// Built on first access to Instance; every static member goes through this property, so the
	/// first static call of any kind creates the singleton.
	/// </summary>
	public static DalnomexDataManager Instance 
    {
        get 
        {
            if (_instance == null) 
            {  
                _instance = new DalnomexDataManager();
            }
            return _instance;
        }
    }

	#region LocalSettingData

    /// <summary>
    /// カードの表示順を保存します。マスターデータよりも現在保持しているソートと並びで画面を表示したい時に利用してください。
    /// </summary>
    /// <param name="param"></param>
    /// <param name="displayState"></param>
    public static void SetCardSortParameter(CardSortParameter param, HomeSceneManager.DisplayState displayState)
    {
        // The indexer adds or overwrites, so storing twice for the same display state keeps only
        // the latest parameter.
        Instance._cardSortParamList[displayState] = param;
    }

    /// <summary>
    /// 保存しているカードの表示順を取得します。マスターデータよりも現在保持しているソートと並びで画面を表示したい時に利用してください。
    /// </summary>
    /// <param name="displayState"></param>
    public static CardSortParameter GetCardSortParameter(HomeSceneManager.DisplayState displayState)
    {
        CardSortParameter param = null;
        // TryGetValue leaves param null when nothing is stored for the state, so callers must
        // handle a null result.
        Instance._cardSortParamList.TryGetValue(displayState, out param);
        return param;
    }

    /// <summary>
    /// アビリティの表示順を保存します。マスターデータよりも現在保持しているソートと並びで画面を表示したい時に利用してください。
    /// </summary>
    /// <param name="param"></param>
    /// <param name="displayState"></param>
    public static void SetAbilitySortParameter(AbilitySortParameter param, HomeSceneManager.DisplayState displayState)
    {
        Instance._abilitySortParamList[displayState] = param;
    }

    /// <summary>
    /// アビリティの表示順を保存しているマネージャから、ソートデータを引っ張ります。
    /// </summary>
    /// <param name="displayState"></param>
    /// <returns></returns>
    public static AbilitySortParameter GetAbilitySortParameter(HomeSceneManager.DisplayState displayState)
    {
        AbilitySortParameter param = null;
        Instance._abilitySortParamList.TryGetValue(displayState, out param);
        return param;
    }

    /// <summary>
    /// ローカル設定の保存データを取得する
    /// </summary>
    /// <returns></returns>
    public static LocalSettingData GetLocalSetting()
    {
        // Loads from disk only while nothing is held; later calls return the cached object without
        // touching storage.
        if (Instance._settingData == null)
        {
            // The out argument writes straight into the cached field, so a failed load may leave
            // it null or partial; the check below covers both cases.
            bool isSuccessed = TalsaRa.LocalSaveManager.Load<LocalSettingData>(GameDefine.LOCAL_SETTINGS_PATH, out Instance._settingData);
            if (!isSuccessed || Instance._settingData == null)
            {
                // The reset also writes the fresh defaults to disk, so a missing or unreadable
                // settings file is replaced on first read.
                ResetInitialLocalSetting();
            }
        }

        return Instance._settingData;
	}

    /// <summary>
    /// ローカル保存データをセーブする
    /// </summary>
    public static void SaveLocalSetting()
    {
        // 何もないとき作成する
        if (Instance._settingData == null)
        {
            // Same defaults as ResetInitialLocalSetting uses for quality, so saving before any
            // load still writes a usable object.
            Instance._settingData = new LocalSettingData();
            Instance._settingData.quality = (int)DalnomexQualityManager.Instance.defaultQuality;
        }
        // The version is restamped on every save, so the stored file always carries the current
        // bundle version.
        Instance._settingData.version = ProjectDefine.BUNDLE_VERSION;
        if (TalsaRa.LocalSaveManager.Save<LocalSettingData>(GameDefine.LOCAL_SETTINGS_PATH, Instance._settingData))
        {
            // The dirty flag is cleared only when the write succeeds; on failure it keeps its
            // current value so a later save can retry.
            CommonManager.Instance.SetSaveSettingDirty(false);
        }
    }

    /// <summary>
    /// ローカル設定の保存データを初期化する
    /// </summary>
    public static void ResetInitialLocalSetting()
    {
        // Carries lastAccessCardList over the reset; for example a stored value of 42 is copied
        // into the new object, while with no current settings it starts at 0.
        var lastAccessCardList = 0uL;
        if (Instance._settingData != null)
        {
            lastAccessCardList = Instance._settingData.lastAccessCardList;
        }
        Instance._settingData = new LocalSettingData();
        Instance._settingData.lastAccessCardList = lastAccessCardList;
        Instance._settingData.version = ProjectDefine.BUNDLE_VERSION;
        Instance._settingData.quality = (int)DalnomexQualityManager.Instance.defaultQuality;
        // Writes immediately, so a reset is persisted even if SaveLocalSetting is never called
        // afterwards.
        if (TalsaRa.LocalSaveManager.Save<LocalSettingData>(GameDefine.LOCAL_SETTINGS_PATH, Instance._settingData))
        {
            CommonManager.Instance.SetSaveSettingDirty(false);
        }
	}

	#endregion LocalSettingData

	//========================================================
	// Getter
	//========================================================
	public static IMasterInfo GetMaster()
	{
		// Returns the field as is; null until UpdateMaster has run.
		return Instance._masterInfo;
	}

	public static IUserInfo GetUser()
	{
		// Returns null until some update method has created the UserInfo.
		return Instance._userInfo;
	}

	#region LocalMasterData

	/// <summary>
	/// 保存データからマスタデータのオブジェクトを作成し
	/// 保存データから読取失敗の場合は空のデータを返却する。
	/// </summary>
	/// <returns>The master data.</returns>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T LoadMasterData<T>() where T : ResponseMasterDtoBase, new()
	{
		// Static entry point; the actual lookup lives in the instance method so that it shares
		// MASTER_FILE_PATH with the save methods.
		return Instance._LoadMasterData<T>();
	}

    /// <summary>
    /// Never returns null: a type missing from MASTER_FILE_PATH or a failed load both fall through
    /// to a freshly constructed, empty T.
    /// </summary>
    T _LoadMasterData<T>() where T : ResponseMasterDtoBase, new()
    {
        string filepath;
        T data;
		// Short-circuit order matters; storage is touched only when the type has a registered
		// path.
		if(MASTER_FILE_PATH.TryGetValue(typeof(T), out filepath) && TalsaRa.LocalSaveManager.Load<T>(filepath, out data))
		{
            return data;
		}
		data = new T();
		return data;
    }

    /// <summary>
    /// Always returns true, so callers cannot use the result to tell a real load from the empty
    /// fallback.
    /// </summary>
    public static bool LoadMasterDataAsync<T>(Action<T> onLoad) where T : ResponseMasterDtoBase, new()
    {
        return Instance._LoadMasterDataAsync<T>(onLoad);
    }

    /// <summary>
    /// On the storage path onLoad is handed to LoadAsync; on the fallback path it is invoked
    /// synchronously before this method returns.
    /// </summary>
    bool _LoadMasterDataAsync<T>(Action<T> onLoad) where T : ResponseMasterDtoBase, new()
    {
        string filepath;
        // A true result from LoadAsync means it has taken over delivering the data to onLoad.
        if (MASTER_FILE_PATH.TryGetValue(typeof(T), out filepath) && TalsaRa.LocalSaveManager.LoadAsync(filepath, onLoad))
        {
            return true;
        }

        var data = new T();
        // T must expose a public property named hash; GetProperty returns null otherwise and the
        // SetValue call below throws.
        PropertyInfo pinfo = data.GetType().GetProperty("hash");
        // Gives the empty fallback a set hash value before the callback sees it.
        pinfo.SetValue(data, string.Empty, null);
        onLoad(data);

        return true;
    }

	/// <summary>
	/// マスタデータを保存データに書き込む。
	/// 渡されたデータがnullの場合は保存データから読み込んだものを使う。
	/// </summary>
	/// <returns>保存に成功したか</returns>
	/// <param name="dto">マスタデータ</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	bool _SaveMasterData<T>(T dto) where T : ResponseMasterDtoBase,new () 
	{
        // With a null dto the currently stored copy, or an empty T, is saved instead.
        if (dto == null)
            dto = this._LoadMasterData<T>();

        // マスタデータのセーブを記録する
        if(dto.saved)
            return true;
        // Marking happens before the path lookup and the write, so a dto is written at most once
        // per instance even if the write fails; a later call with the same object returns true
        // without saving.
        dto.saved = true;
		string filepath;
		if (!MASTER_FILE_PATH.TryGetValue(typeof(T), out filepath))
		{
			// Reached only for a dto type that has no entry in MASTER_FILE_PATH.
			Debug.LogError("Not Define MASTER_PATH:" + typeof(T));
            return false;
		}
        // Synchronous write; the result reports whether the storage layer accepted it.
        return TalsaRa.LocalSaveManager.Save<T>(filepath, dto);
    }

    /// <summary>
    /// Same steps as _SaveMasterData but writes through SaveAsync, and a null dto is handled by
    /// loading first.
    /// </summary>
    bool _SaveMasterDataAsync<T>(T dto) where T : ResponseMasterDtoBase, new()
    {
        if (dto == null)
        {
            // Loads the stored copy and saves it from the callback; the fallback path always
            // supplies a non-null dto, so the nested call goes on to the saved check and the
            // write. The true returned here only means the load was started.
            this._LoadMasterDataAsync<T>(newDto => this._SaveMasterDataAsync(newDto));
            return true;
        }

        // マスタデータのセーブを記録する
        if (dto.saved)
            return true;
        // Set before the write starts, so UpdateMaster's per-table calls each schedule at most one
        // save of the object it passes.
        dto.saved = true;
        string filepath;
        if (!MASTER_FILE_PATH.TryGetValue(typeof(T), out filepath))
        {
            Debug.LogError("Not Define MASTER_PATH:" + typeof(T));
            return false;
        }
        // The result reflects whether the asynchronous save was accepted, not whether it has
        // finished.
        return TalsaRa.LocalSaveManager.SaveAsync<T>(filepath, dto);
    }

    /// <summary>
    /// Removes the cache file registered for T in LOCAL_USER_CACHE_PATH; unregistered types log an
    /// error and return false.
    /// </summary>
    bool _DeleteLocalUserCache<T>() where T : TalsaRa.ILocalSavable
    {
        string filepath;
        if (!LOCAL_USER_CACHE_PATH.TryGetValue(typeof(T), out filepath))
        {
            Debug.LogError("Not Define LocalDataPath:" + typeof(T));
            return false;
        }
        
        return TalsaRa.LocalSaveManager.Delete(filepath);
    }

    /// <summary>
    /// Asynchronous counterpart of _SaveLocalUserCache; used for battle execute data, while fixed
    /// data is saved synchronously.
    /// </summary>
    bool _SaveLocalUserCacheAsync<T>(T dto, TalsaRa.LocalSaveSettings setting = null) where T : TalsaRa.ILocalSavable
    {
        string filepath;
        if (!LOCAL_USER_CACHE_PATH.TryGetValue(typeof(T), out filepath))
        {
            Debug.LogError("Not Define LocalDataPath:" + typeof(T));
            return false;
        }

        // Forwards the optional settings unchanged; null keeps whatever default the storage layer
        // applies.
        return TalsaRa.LocalSaveManager.SaveAsyncWithimmediatelySerialization(filepath, dto, setting);
    }

    bool _SaveLocalUserCache<T>(T dto, TalsaRa.LocalSaveSettings setting = null) where T : TalsaRa.ILocalSavable
    {
        string filepath;
        if (!LOCAL_USER_CACHE_PATH.TryGetValue(typeof(T), out filepath))
        {
            Debug.LogError("Not Define LocalDataPath:" + typeof(T));
            return false;
        }

        return TalsaRa.LocalSaveManager.Save<T>(filepath, dto, setting);
    }

    /// <summary>
    /// Loads the cache for T into dto; for an unregistered type dto is set to default(T), which is
    /// null for class types.
    /// </summary>
    bool _LoadLocalUserCache<T>(out T dto, TalsaRa.LocalSaveSettings setting = null) where T : TalsaRa.ILocalSavable
    {
        string filepath;
        if (!LOCAL_USER_CACHE_PATH.TryGetValue(typeof(T), out filepath))
        {
            Debug.LogError("Not Define LocalDataPath:" + typeof(T));
            dto = default(T);
            return false;
        }

        // The boolean comes straight from the storage layer, so a missing file and a read failure
        // both report false.
        return TalsaRa.LocalSaveManager.Load(filepath, out dto, setting);
    }

	#endregion

	#region StaticDatas

    /// <summary>
    /// 時刻情報を取得
    /// </summary>
    /// <returns></returns>
    public static TimeInfo GetTimeInfo()
    {
        // Created on first request and then reused; nothing in this class replaces it afterwards.
        if (Instance._timeInfo == null)
        {
            // 作成
            Instance._timeInfo = new TimeInfo();
        }

        return Instance._timeInfo;
    }

    /// <summary>クエスト/アリーナのサーバー情報を取得する</summary>
    /// <returns>
    /// クエスト/アリーナ開始時にセットした`RequestDtoBattleStart`を返す。
    /// セットされていない場合は、nullを返す。As  QuestStartInfo
    /// </returns>
    public static QuestStartInfo GetQuestStartinfo(bool remove = true)
	{
		QuestStartInfo info = null;
		if (Instance._battleStartInfo != null) 
		{
            // The as cast yields null when the stored IBattleStartInfo is a different
            // implementation, so callers get null rather than an exception.
            info = Instance._battleStartInfo as QuestStartInfo;
        }
        //情報を取得後はデータを空にする
        if (remove)
        {
            // UpdateQuestStart with no argument assigns null to the start-info slot.
            Instance.UpdateQuestStart();
        }

        return info;
    }

    /// <summary>クエスト終了情報取得</summary>
    /// <returns>
    /// 保持しているクエスト終了情報を返す。
    /// クエスト終了情報が空の場合は、nullを返す。
    /// </returns>
    public static QuestEndInfo GetQuestEndInfo(bool remove = false)
	{		
		if (Instance._questEndInfo != null)
		{
			var questEndInfo = Instance._questEndInfo;
            //情報を取得後はデータを空にする
            if (remove)
            {
                // The local copy taken above is still returned after the field is cleared.
                Instance.UpdateQuestEnd();
            }
            return questEndInfo;
		}

		return null;
	}
    /// <summary>アリーナ終了情報取得</summary>
    /// <returns>
    /// 保持しているアリーナ終了情報を返す。
    /// アリーナ終了情報が空の場合は、nullを返す。
    /// </returns>
    public static ArenaEndInfo GetArenaEndInfo(bool remove = false)
    {
		if (Instance._arenaEndInfo != null)
		{
            var arenaEndInfo = Instance._arenaEndInfo;
            //情報を取得後はデータを空にする
            if (remove)
            {
                Instance.UpdateArenaEnd();
            }
            return arenaEndInfo;
		}

		return null;
	}

    /// <summary>
    /// ミッション一覧情報の取得
    /// </summary>
    /// <returns></returns>
    public static MissionListInfo GetMissionListInfo()
    {
        // Never null, since the constructor seeds the field.
        return Instance._missionListInfo;
    }

    /// <summary>
    /// お気に入りリスト取得
    /// </summary>
    /// <returns></returns>
    public static FavoriteListInfo GetFavoriteList()
    {
        // Returns null until UpdateFavoriteList has been called; nothing is created here.
        if (Instance._favoriteList != null)
        {
            return Instance._favoriteList;
        }

        return null;
    }

    /// <summary>
    /// 特訓時間情報を作成し返却
    /// </summary>
    /// <returns></returns>
    public static TrainingInfo GetTrainingInfo()
    {
        // TrainingInfo receives this instance's ResetLocalNotification as a delegate at
        // construction.
        if(Instance._trainigInfo == null)
        {
            Instance._trainigInfo = new TrainingInfo(Instance.ResetLocalNotification);
        }

        return Instance._trainigInfo;
    }

    public static LoginbonusInfo GetLoginbonusInfo()
    {
        if (Instance._loginbonusInfo == null)
        {
            // The null argument builds a placeholder until UpdateLoginbonusCheck replaces it with
            // server data.
            Instance._loginbonusInfo = new LoginbonusInfo(null);
        }
        return Instance._loginbonusInfo;
    }

    /// <summary>
    /// イベントリスト情報を作成し返却
    /// </summary>
    /// <returns></returns>
    public static EventListInfo GetEventList()
    {
        // Builds the list from a null dto, the same path UpdateEventList takes when given no data.
        if (Instance._eventListInfo == null)
        {
            // 作成
            Instance.UpdateEventList(null);
        }

        return Instance._eventListInfo;
    }

    /// <summary>
    /// イベント基本情報を返却
    /// </summary>
    /// <returns></returns>
    public static EventSummaryInfo GetEventSummary(string eventId)
    {
        // Unlike GetEventList, this does not create the list, so it returns null before any event
        // data has been set or requested.
        if (Instance._eventListInfo == null || string.IsNullOrEmpty(eventId))
        {
            return null;
        }

        // Lookup goes through the EventListInfo indexer; what it returns for an unknown id depends
        // on that class.
        return Instance._eventListInfo[eventId];
    }

    /// <summary>
    /// イベント情報を返却
    /// </summary>
    /// <returns></returns>
    public static EventDataInfo GetEventStatus(string eventId)
    {
        // Rebuilds from a null dto when eventId is null or empty, or when a held status belongs to
        // another event. For example, holding "a" and asking for "b" replaces the status; when
        // nothing is held and eventId is non-empty, no object is built and null is returned.
        if (string.IsNullOrEmpty(eventId) || Instance._eventStatus != null && Instance._eventStatus.eventId != eventId)
        {
            // 作成
            Instance.UpdateEventStatus(null);
        }

        return Instance._eventStatus;
    }

    /// <summary>
    /// マスタデータバージョン情報を作成し返却
    /// </summary>
    /// <returns></returns>
    public static MasterVersionInfo GetMasterVersion()
    {
        // Created once on demand; later calls return the same object.
        if (Instance._masterVersionInfo == null)
        {
            // 作成
            Instance._masterVersionInfo = new MasterVersionInfo();
        }

        return Instance._masterVersionInfo;
    }

    /// <summary>
    /// 現在保持しているフォース発生ストーリー情報を返す 情報が作られていない場合は作成する
    /// </summary>
    /// <returns></returns>
    public static ForceStoryListInfo GetForceStory()
    {
        // A null dto builds an empty list until UpdateForceStoryInfo supplies server data.
        if (Instance._forceStoryInfo == null)
        {
            Instance._forceStoryInfo = new ForceStoryListInfo(null);
        }

        return Instance._forceStoryInfo;
    }

    /// <summary>
    /// 現在保持している確率発生ストーリー情報を返す 情報が作られていない場合は作成する
    /// </summary>
    /// <returns></returns>
    public static ChoiceStoryListInfo GetChoiceStory()
    {
        // Same lazy pattern as GetForceStory; UpdateChoiceStoryInfo replaces the object with
        // server data.
        if (Instance._choiceStoryInfo == null)
        {
            Instance._choiceStoryInfo = new ChoiceStoryListInfo(null);
        }

        return Instance._choiceStoryInfo;
    }

	/// <summary>
	/// 現在保持している確率発生ストーリー情報から指定IDのものを返す
	/// </summary>
	/// <returns></returns>
	public static ChoiceStoryInfo GetChoiceStory(string choiceStoryId)
	{
		// Goes through the parameterless overload, so the list exists before the id lookup even if
		// no story data has arrived.
		ChoiceStoryListInfo choiceStoryResult = GetChoiceStory();

		return choiceStoryResult.GetChoiceStory(choiceStoryId);
	}

    /// <summary>
    /// 現在保持しているエンドコンテンツ情報を返す
    /// </summary>
    /// <returns></returns>
     public static EndContentData GetEndContentData()
    {
        // Created lazily; both end-content update methods rely on this getter instead of touching
        // the field directly.
        if (Instance._endContentData == null)
        {
            Instance._endContentData = new EndContentData();
        }

        return Instance._endContentData;
    }

    /// <summary> イベントの初回ヒント表示フラグ群 </summary>
    public static Dictionary<string, bool> EventFirstHintState
    {
        // Recreates an empty dictionary whenever the field is null, including after a caller sets
        // the property to null.
        get
        {
            if (Instance._EventFirstHintState == null)
            {
                Instance._EventFirstHintState = new Dictionary<string, bool>();
            }
            return Instance._EventFirstHintState;
        }
        set { Instance._EventFirstHintState = value; }
    }

    /// <summary> BANフラグ </summary>
    public static bool BanFlag
    {
        get { return Instance._banflag; }
        set { Instance._banflag = value; }
    }

    /// <summary>
    /// Also overwritten by UpdateUserDecks whenever the server sends a deck list with a current
    /// deck.
    /// </summary>
    public static GameEnum.DeckType CurrentUserDeck
    {
        get { return Instance._currentUserDeck; }
        set { Instance._currentUserDeck = value; }
    }

    #endregion StaticDatas

    #region UpdateMaster

    /// <summary>
    /// サーバーから取得したマスタ情報を基に保持しているMasterInfoを更新する
    /// </summary>
    /// <param name="area"></param>
    /// <param name="character"></param>
    /// <param name="card"></param>
    /// <param name="cardExp"></param>
    /// <param name="cardParam"></param>
    /// <param name="cardMaterial"></param>
    /// <param name="charaStory"></param>
    /// <param name="cardStory"></param>
    /// <param name="cardEvolution"></param>
    /// <param name="campaign"></param>
    /// <param name="dress"></param>
    /// <param name="mission"></param>
    /// <param name="missionEvent"></param>
    /// <param name="skill"></param>
    /// <param name="skillEffect"></param>
    /// <param name="stage"></param>
    /// <param name="shopItem"></param>
    /// <param name="ticker"></param>
    /// <param name="tip"></param>
    /// <param name="exchangeDto"></param>
    /// <param name="exchangeMaterialDto"></param>
    /// <param name="gradeDto"></param>
    /// <param name="item"></param>
    /// <param name="gachaSeries"></param>
    /// <param name="gacha"></param>
    /// <param name="abilityParameter"></param>
    /// <param name="abilityEnhance"></param>
    /// <param name="mypageIdleMotion"></param>
    /// <param name="mypageReactionMotion"></param>
    /// <param name="mypageIdleVoice"></param>
    /// <param name="mypageBackground"></param>
    /// <param name="mypageSubCharacterMotion"></param>
    /// <param name="chargeBonus"></param>
    /// <param name="voice"></param>
    /// <param name="intimacyRewards"></param>
    /// <param name="inherence"></param>
    /// <param name="intimacyExp"></param>
    /// <param name="rank"></param>
    /// <param name="tower"></param>
    /// <param name="ec"></param>
    /// <param name="ecMission"></param>
    /// <param name="ecStage"></param>
    /// <param name="ecStory"></param>
    /// <param name="mypageLoginMotion"></param>
    /// <param name="trainingMotion"></param>
    /// <param name="keyItem"></param>
    /// <param name="vrKaraoke"></param>
    /// <param name="localization"></param>
    public void UpdateMaster(
        AreaMasterResponseDto area,
        CharacterMasterResponseDto character,
        CardMasterResponseDto card,
        CardExpMasterResponseDto cardExp,
        CardParameterMasterResponseDto cardParam,
        CardMaterialMasterResponseDto cardMaterial,
        CharacterStoryMasterResponseDto charaStory,
        CardStoryMasterResponseDto cardStory,
        CardEvolutionMasterResponseDto cardEvolution,
        CampaignMasterResponseDto campaign,
        DressMasterResponseDto dress,
        MissionMasterResponseDto mission,
        MissionEventMasterResponseDto missionEvent,
        SkillMasterResponseDto skill,
        SkillEffectMasterResponseDto skillEffect,
        StageMasterResponseDto stage,
        ShopItemMasterResponseDto shopItem,
        TickerMasterResponseDto ticker,
        TipMasterResponseDto tip,
        ExchangeMasterResponseDto exchangeDto,
        ExchangeMaterialMasterResponseDto exchangeMaterialDto,
        GradeMasterResponseDto gradeDto,
        ItemMasterResponseDto item,
        GachaSeriesMasterResponseDto gachaSeries,
        GachaMasterResponseDto gacha,
        AbilityParameterMasterResponseDto abilityParameter,
        AbilitySettingMasterResponseDto abilityEnhance,
        MypageIdleMotionMasterResponseDto mypageIdleMotion,
        MypageReactionMotionMasterResponseDto mypageReactionMotion,
        MypageIdleVoiceMasterResponseDto mypageIdleVoice,
        MypageBackgroundMasterResponseDto mypageBackground,
        MypageSubCharacterMotionMasterResponseDto mypageSubCharacterMotion,
        ChargeBonusMasterResponseDto chargeBonus,
        VoiceMasterResponseDto voice,
        IntimacyRewardsMasterResponseDto intimacyRewards,
        InherenceMasterResponseDto inherence,
        IntimacyExpMasterResponseDto intimacyExp,
        RankMasterResponseDto rank,
        TowerMasterResponseDto tower,
        EcMasterResponseDto ec,
        EcMissionMasterResponseDto ecMission,
        EcStageMasterResponseDto ecStage,
        EcStoryMasterResponseDto ecStory,
        MypageLoginMotionMasterResponseDto mypageLoginMotion,
        TrainingMotionMasterResponseDto trainingMotion,
        KeyItemMasterResponseDto keyItem,
        VrKaraokeMasterResponseDto vrKaraoke,
        LocalizationMasterResponseDto localization)
    {
        // マスタアップデート時のみ取得するようにする（通常時はLocalCacheから取得される予定）
        // とりあえず保持内容とそこまで変わらないので、「取得した=保存」としておく

        // 漏れがあったのでnew処理を用意
        if (area == null) { area = new AreaMasterResponseDto(); }
        // Each table is saved before MasterInfo is built; a null parameter is first replaced by an
        // empty dto, so MasterInfo never receives null and the empty table is written to storage
        // as well.
        _SaveMasterDataAsync(area);
        if (character == null) { character = new CharacterMasterResponseDto(); }
        // The saved flag set inside _SaveMasterDataAsync keeps the same dto object from being
        // scheduled twice.
        _SaveMasterDataAsync(character);
        if (card == null) { card = new CardMasterResponseDto(); }
        _SaveMasterDataAsync(card);
        if (cardExp == null) { cardExp = new CardExpMasterResponseDto(); }
        _SaveMasterDataAsync(cardExp);
        if (cardParam == null) { cardParam = new CardParameterMasterResponseDto(); }
        _SaveMasterDataAsync(cardParam);
        if (cardMaterial == null) { cardMaterial = new CardMaterialMasterResponseDto(); }
        _SaveMasterDataAsync(cardMaterial);
        if (cardEvolution == null) { cardEvolution = new CardEvolutionMasterResponseDto(); }
        _SaveMasterDataAsync(cardEvolution);
        if (charaStory == null) { charaStory = new CharacterStoryMasterResponseDto(); }
        _SaveMasterDataAsync(charaStory);
        if (cardStory == null) { cardStory = new CardStoryMasterResponseDto(); }
        _SaveMasterDataAsync(cardStory);
        if (campaign == null) { campaign = new CampaignMasterResponseDto(); }
        _SaveMasterDataAsync(campaign);
        if (dress == null) { dress = new DressMasterResponseDto(); }
        _SaveMasterDataAsync(dress);
        if (mission == null) { mission = new MissionMasterResponseDto(); }
        _SaveMasterDataAsync(mission);
        if (missionEvent == null) { missionEvent = new MissionEventMasterResponseDto(); }
        _SaveMasterDataAsync(missionEvent);
        if (skill == null) { skill = new SkillMasterResponseDto(); }
        _SaveMasterDataAsync(skill);
        if (skillEffect == null) { skillEffect = new SkillEffectMasterResponseDto(); }
        _SaveMasterDataAsync(skillEffect);
        if (stage == null) { stage = new StageMasterResponseDto(); }
        _SaveMasterDataAsync(stage);
        if (shopItem == null) { shopItem = new ShopItemMasterResponseDto(); }
        _SaveMasterDataAsync(shopItem);
        if (ticker == null) { ticker = new TickerMasterResponseDto(); }
        _SaveMasterDataAsync(ticker);
        if (tip == null) { tip = new TipMasterResponseDto(); }
        _SaveMasterDataAsync(tip);
        if (exchangeDto == null) { exchangeDto = new ExchangeMasterResponseDto(); }
        _SaveMasterDataAsync(exchangeDto);
        if (exchangeMaterialDto == null) { exchangeMaterialDto = new ExchangeMaterialMasterResponseDto(); }
        _SaveMasterDataAsync(exchangeMaterialDto);
        if (gradeDto == null) { gradeDto = new GradeMasterResponseDto(); }
        _SaveMasterDataAsync(gradeDto);
        if (item == null) { item = new ItemMasterResponseDto(); }
        _SaveMasterDataAsync(item);
        if (gachaSeries == null) { gachaSeries = new GachaSeriesMasterResponseDto(); }
        _SaveMasterDataAsync(gachaSeries);
        if (gacha == null) { gacha = new GachaMasterResponseDto(); }
        _SaveMasterDataAsync(gacha);
        if (abilityParameter == null) { abilityParameter = new AbilityParameterMasterResponseDto(); }
        _SaveMasterDataAsync(abilityParameter);
        if (abilityEnhance == null) { abilityEnhance = new AbilitySettingMasterResponseDto(); }
        _SaveMasterDataAsync(abilityEnhance);
        if (mypageIdleMotion == null) { mypageIdleMotion = new MypageIdleMotionMasterResponseDto(); }
        _SaveMasterDataAsync(mypageIdleMotion);
        if (mypageReactionMotion == null) { mypageReactionMotion = new MypageReactionMotionMasterResponseDto(); }
        _SaveMasterDataAsync(mypageReactionMotion);
        if (mypageIdleVoice == null) { mypageIdleVoice = new MypageIdleVoiceMasterResponseDto(); }
        _SaveMasterDataAsync(mypageIdleVoice);
        if (mypageBackground == null) { mypageBackground = new MypageBackgroundMasterResponseDto(); }
        _SaveMasterDataAsync(mypageBackground);
        if (mypageSubCharacterMotion == null) { mypageSubCharacterMotion = new MypageSubCharacterMotionMasterResponseDto(); }
        _SaveMasterDataAsync(mypageSubCharacterMotion);
        if (chargeBonus == null) { chargeBonus = new ChargeBonusMasterResponseDto(); }
        _SaveMasterDataAsync(chargeBonus);
        if (voice == null) { voice = new VoiceMasterResponseDto(); }
        _SaveMasterDataAsync(voice);
        if (intimacyRewards == null) { intimacyRewards = new IntimacyRewardsMasterResponseDto(); }
        _SaveMasterDataAsync(intimacyRewards);
        if (inherence == null) { inherence = new InherenceMasterResponseDto(); }
        _SaveMasterDataAsync(inherence);
        if (intimacyExp == null) { intimacyExp = new IntimacyExpMasterResponseDto(); }
        _SaveMasterDataAsync(intimacyExp);
        if (rank == null) { rank = new RankMasterResponseDto(); }
        _SaveMasterDataAsync(rank);
        if (tower == null) { tower = new TowerMasterResponseDto(); }
        _SaveMasterDataAsync(tower);
        if (ec == null) { ec = new EcMasterResponseDto(); }
        _SaveMasterDataAsync(ec);
        if (ecMission == null) { ecMission = new EcMissionMasterResponseDto(); }
        _SaveMasterDataAsync(ecMission);
        if (ecStage == null) { ecStage = new EcStageMasterResponseDto(); }
        _SaveMasterDataAsync(ecStage);
        if (ecStory == null) { ecStory = new EcStoryMasterResponseDto(); }
        _SaveMasterDataAsync(ecStory);
        if (mypageLoginMotion == null) { mypageLoginMotion = new MypageLoginMotionMasterResponseDto(); }
        _SaveMasterDataAsync(mypageLoginMotion);
        if (trainingMotion == null) { trainingMotion = new TrainingMotionMasterResponseDto(); }
        _SaveMasterDataAsync(trainingMotion);
        if (keyItem == null) { keyItem = new KeyItemMasterResponseDto(); }
        _SaveMasterDataAsync(keyItem);
        if (vrKaraoke == null) { vrKaraoke = new VrKaraokeMasterResponseDto(); }
        _SaveMasterDataAsync(vrKaraoke);
        if (localization == null) { localization = new LocalizationMasterResponseDto(); }
        _SaveMasterDataAsync(localization);

        // The localization table is not passed to MasterInfo; it is applied separately by
        // UpdateLocalization after the master is built.
        _masterInfo = new MasterInfo(
            area,
            character,
            card,
            cardExp,
            cardParam,
            cardMaterial,
            charaStory,
            cardStory,
            cardEvolution,
            campaign,
            dress,
            mission,
            missionEvent,
            skill,
            skillEffect,
            stage,
            shopItem,
            ticker,
            tip,
            exchangeDto,
            exchangeMaterialDto,
            gradeDto,
            item,
            gachaSeries,
            gacha,
            abilityParameter,
            abilityEnhance,
            mypageIdleMotion,
            mypageReactionMotion,
            mypageIdleVoice,
            mypageBackground,
            mypageSubCharacterMotion,
            chargeBonus,
            voice,
            intimacyRewards,
            inherence,
            intimacyExp,
            rank,
            tower,
            ec,
            ecMission,
            ecStage,
            ecStory,
            mypageLoginMotion,
            trainingMotion,
            keyItem,
			vrKaraoke);

        // Runs after MasterInfo is replaced, with the localization dto that was defaulted above
        // when null.
        UpdateLocalization(localization);
    }

    /// <summary>
    /// マスタ内のローカライズ情報を取得する
    /// </summary>
    /// <param name="dto"></param>
    public void UpdateLocalization(LocalizationMasterResponseDto dto = null)
    {
        // Only the first data entry is used; any further entries in dto.data are ignored.
        if (dto != null && dto.data != null && dto.data.Length > 0 )
        {
            string[] wordList = dto.data[0].words;
            // Capacity is sized to the word count, an upper bound since lines without a comma are
            // skipped.
            var _localizeData = new Dictionary<string, string>(wordList.Length);
            var _delimiterChars = new char[] { ',' };
            for (int index = 0; index < wordList.Length; index++)
            {
                // Splits at the first comma only, so values may contain commas: "title,Hello,
                // world" gives key "title" and value "Hello, world".
                string[] pair = wordList[index].Split(_delimiterChars, 2);
                // Lines without any comma produce a single element and are skipped.
                if (pair.Length == 2)
                {
                    // Dictionary.Add throws ArgumentException on a repeated key, so a duplicate
                    // key in the word list aborts the rest of the method.
                    _localizeData.Add(pair[0], pair[1]);
                }
            }
            // The language code of the first entry selects which table Localization.Set fills.
            Localization.Set(dto.data[0].lang, _localizeData);
        }

        // CSVを読み込み(MasterCatalogのローカライズ)
        var localizationText = Resources.Load<TextAsset>("Localization");
        if (localizationText != null)
        {
            // Loaded after the server words, so both sources end up in Localization.
            Localization.LoadCSV(localizationText, true);
        }
    }

    #endregion

    //============================================================
    // Update User
    //============================================================
    #region UserDataUpdate
    /// <summary>
    /// レスポンスから基本情報を保持しているUserInstanceを更新する
    /// </summary>
    /// <param name="dto"></param>
    /// <returns></returns>
    public void UpdateUserBase(UserBaseResponseDto dto)
    {
        // Creates the user holder on first use; the dto is passed on without a null check, so
        // UpdateBase decides how a null is handled.
        if (_userInfo == null)
        {
            _userInfo = new UserInfo();
        }
        _userInfo.UpdateBase(dto);

        // Notifications are rebuilt after the base data changes, since the stamina and BP recovery
        // times and the voice character are read from the user.
        ResetLocalNotification();
	}

    /// <summary>
    /// Creates the user holder even when dto is null and the method then returns without changing
    /// anything.
    /// </summary>
    public void UpdateUserQuartz(UserQuartzResponseDto dto)
    {
        if (_userInfo == null)
        {
            _userInfo = new UserInfo();
        }

        if (dto == null)
        {
			return;
        }

        _userInfo.UpdateQuartz(dto);
	}

    /// <summary>
    /// Same create-then-ignore-null pattern as UpdateUserQuartz.
    /// </summary>
    public void UpdateUserAccess(UserAccessResponseDto dto)
    {
        if (_userInfo == null)
        {
            _userInfo = new UserInfo();
        }

		if (dto == null)
		{
			return;
		}
		
		_userInfo.UpdateAccess(dto);
	}

    /// <summary>
    /// A null dto leaves the held character data untouched.
    /// </summary>
    public void UpdateUserCharacters(UserCharacterResponseDto dto)
    {
        if (_userInfo == null)
        {
            _userInfo = new UserInfo();
        }

		if (dto == null)
		{
			return;
		}
		
		_userInfo.UpdateUserCharactersInfo(dto);
	}

    /// <summary>
    /// A null dto leaves the held dress data untouched.
    /// </summary>
    public void UpdateUserDress(UserDressResponseDto dto)
    {
        if (_userInfo == null)
        {
            _userInfo = new UserInfo();
        }

		if (dto == null)
		{
			return;
		}

		_userInfo.UpdateUserDressesInfo(dto);
	}

    /// <summary>
    /// Unlike its siblings, a null dto is not ignored but replaced with an empty response, so the
    /// held abilities are overwritten with that empty response's abilities.
    /// </summary>
    public void UpdateUserAbility(UserAbilityResponseDto dto)
    {
        if (_userInfo == null)
        {
            _userInfo = new UserInfo();
        }

		if (dto == null)
		{
			dto = new UserAbilityResponseDto();
		}
		
		_userInfo.UpdateUserAbilities(dto.abilities);
	}

    /// <summary>
    /// Does not create the user holder, so a non-null consumption requires an earlier update to
    /// have created _userInfo.
    /// </summary>
    public void UpdateConsumption(ConsumptionDto consumption)
	{
	    if(consumption == null)
	    {
	        return;
	    }
		_userInfo.UpdateConsumption(consumption);
	}

    public void UpdateFollow(FollowDto dto)
    {
        if (dto == null)
        {
            throw new ArgumentNullException("FollowDtoがnullですよ！");
        }
    }

    public void UpdateFollower(FollowDto dto)
    {
        if (dto == null)
        {
            throw new ArgumentNullException("FollowerDtoがnullですよ！");
        }
    }

    /// <summary>
    /// Creates the holder if needed; also called from UpdateUserCards and UpdateShopResult.
    /// </summary>
    public void UpdateCardLimit(int card_limit)
    {
        if (_userInfo == null)
        {
            _userInfo = new UserInfo();
        }

        _userInfo.UpdateCardLimit(card_limit);
    }

    /// <summary>
    /// Order matters: cards are replaced first, the album is reset because the owned list changed,
    /// then the card limit is taken from the same dto.
    /// </summary>
    public void UpdateUserCards(UserCardResponseDto dto)
    {
        if (_userInfo == null)
        {
            _userInfo = new UserInfo();
        }

        if (dto == null)
        { return; }

        _userInfo.UpdateUserCards(dto.cards);

        // 獲得済みがアップデートされるのでリセットいれとく
        _userInfo.UpdateUserAlbum(null);

        // リミットも更新
        UpdateCardLimit(dto.limit);
    }

    /// <summary>
    /// After the decks are stored, the current deck is copied into _currentUserDeck so the
    /// CurrentUserDeck property follows the server.
    /// </summary>
    public void UpdateUserDecks(UserDeckResponseDto dto)
    {
        if (_userInfo == null)
        {
            _userInfo = new UserInfo();
        }

        if (dto == null)
        { return; }

        _userInfo.UpdateUserDecks(dto.deck);

        // When the user holds no deck data, _currentUserDeck keeps its previous value.
        if (_userInfo.GetUserDecks() != null)
        {
            _currentUserDeck = _userInfo.GetUserDecks().currentDeck;
        }
    }

    /// <summary>
    /// dto must not be null, since both fields are read directly; a null consumptions entry is
    /// ignored by UpdateConsumption.
    /// </summary>
    public void UpdateShopResult(ShopExpandCardResponseDto dto)
    {
        // 最大所持数
        UpdateCardLimit(dto.card_limit);
        UpdateConsumption(dto.consumptions);
    }


    //==============================================================
    // レスポンス以外からデータを更新する
    //==============================================================
    /// <summary>クエストの開始情報を更新する。</summary>
    /// <param name="info">クエスト開始 `ResponseQuestStartDto`</param>
    public void UpdateQuestStart(QuestStartInfo info = null)
    {
        // Called with no argument to clear the slot, which is what GetQuestStartinfo does after
        // reading.
        _battleStartInfo = info;
    }

    /// <summary>クエストの終了情報を更新する。</summary>
    /// <param name="info">
    /// クエスト終了応答レスポンス
    /// 受信したレスポンスを各情報レスポンスに変換して渡す。
    /// </param>
    public void UpdateQuestEnd(QuestEndInfo info = null)
    {
        // The default null argument clears the quest result, as used by GetQuestEndInfo.
        _questEndInfo = info;
    }

    /// <summary>アリーナの終了情報を更新する。</summary>
    /// <param name="info">
    /// アリーナ終了応答レスポンス
    /// 受信したレスポンスを各情報レスポンスに変換して渡す。
    /// </param>
    public void UpdateArenaEnd(ArenaEndInfo info = null)
    {
        // The default null argument clears the arena result, as used by GetArenaEndInfo.
        _arenaEndInfo = info;
    }

    /// <summary>ユーザーの所持しているアイテムを更新する</summary>
    /// <param name="dto">ユーザーアイテム情報</param>
    public void UpdateUserItem(ItemListResponseDto dto)
    {
        // Does not create the user holder, so a non-null dto needs _userInfo to exist already.
        if (dto != null)
        {
            _userInfo.UpdateUserItem(dto.list);
        }
    }

    /// <summary>獲得したミッションを更新する</summary>
    /// <param name="dto">獲得したミッション `MissionListResponseDto`</param>
    public void UpdateMissionList(MissionListResponseDto dto)
    {
        // 新しくインスタンスを作るようにする
        _missionListInfo = new MissionListInfo(dto);
    }

    /// <summary>
    /// お気に入りリストを更新する
    /// </summary>
    /// <param name="dto"></param>
    public void UpdateFavoriteList(FavoriteListResponseDto dto)
    {
        // 新しくインスタンスを作るようにする
        _favoriteList = new FavoriteListInfo(dto);
    }

    /// <summary>
    /// ユーザーの図鑑が変更された時に呼ばれる
    /// </summary>
    /// <param name="dto"></param>
    public void UpdateUserAlbum(UserAlbumResponseDto dto)
    {
        // Also reached indirectly with null from UpdateUserCards, which resets the album after a
        // card change.
        if( _userInfo == null )
        {
            _userInfo = new UserInfo();
        }

        _userInfo.UpdateUserAlbum(dto);
    }

    /// <summary>
    /// ユーザーの音声が変更された時に呼ばれる
    /// </summary>
    /// <param name="dto"></param>
    public void UpdateUserVoice(UserVoiceResponseDto dto)
    {
        // The dto, null or not, is handed on; UpdateUserVoice on the holder decides what null
        // means.
        if( _userInfo == null )
        {
            _userInfo = new UserInfo();
        }

        _userInfo.UpdateUserVoice(dto);
    }

    /// <summary>
    /// ユーザー課金ボーナス
    /// </summary>
    /// <param name="dto"></param>
    public void UpdateUserChargeBonus(UserChargeBonusResponseDto dto)
    {
        // Same create-then-forward pattern; null is passed through unchanged.
        if( _userInfo == null )
        {
            _userInfo = new UserInfo();
        }

        _userInfo.UpdateUserChargeBonus(dto);
    }

    /// <summary>ステージクリア状況を更新する</summary>
    /// <param name="dto"></param>
    public void UpdateUserStage(UserStageResponseDto dto)
    {
        // Stores stage progress through SetUserStages rather than an Update* method on the holder.
        if (_userInfo == null)
        {
            _userInfo = new UserInfo();
        }

        _userInfo.SetUserStages(dto);
    }

    /// <summary>クエストクリア状況を更新する</summary>
    /// <param name="dto"></param>
    public void UpdateUserQuest(UserQuestResponseDto dto)
    {
        // Creates the holder on demand before forwarding the quest progress.
        if (_userInfo == null)
        {
            _userInfo = new UserInfo();
        }

        _userInfo.UpdateUserQuestInfo(dto);
    }

    /// <summary>
    /// Creates the holder on demand before forwarding the key item list.
    /// </summary>
    public void UpdateUserKeyItem(UserKeyItemResponseDto dto)
    {
        if (_userInfo == null)
        {
            _userInfo = new UserInfo();
        }

        _userInfo.UpdateKeyItemList(dto);
    }

    /// <summary>
    /// Creates the holder on demand before forwarding the karaoke list.
    /// </summary>
    public void UpdateVRKaraoke(VrkaraokeGetResponseDto dto)
    {
        if (_userInfo == null)
        {
            _userInfo = new UserInfo();
        }

        _userInfo.UpdateVRKaraokeList(dto);
    }
    #endregion UserDataUpdate

    #region EventDataUpdate
    /// <summary>ログインボーナスチェック情報を更新</summary>
    /// <param name="dto">ログインボーナスチェック情報 `LoginbonusCheckResponseDto`</param>
    public void UpdateLoginbonusCheck(LoginbonusCheckResponseDto dto)
    {
        // Replaces the placeholder created by GetLoginbonusInfo with one built from the server
        // response.
        _loginbonusInfo = new LoginbonusInfo(dto);
    }

    /// <summary>イベント状況を更新</summary>
    /// <param name="dto">イベントリスト `EventListResponseDto`</param>
    public void UpdateEventList(EventListResponseDto dto)
    {
        // Always builds a new object, also when dto is null, so GetEventList never stays null
        // after this call.
        _eventListInfo = new EventListInfo(dto);
    }

    /// <summary>イベント状況を更新</summary>
    /// <param name="dto">イベントリスト `EventGetResponseDto`</param>
    public void UpdateEventStatus(EventGetResponseDto dto)
    {
        // GetEventStatus calls this with null to reset a status that belongs to another event id.
        _eventStatus = new EventDataInfo(dto);
    }

    /// <summary>
    /// ユーザーが保持しているフォース発生ストーリー情報を更新する
    /// </summary>
    /// <param name="dto"></param>
    /// <returns></returns>
    public void UpdateForceStoryInfo(StoryForceStoriesResponseDto dto)
    {
        // Replaces the whole list; any previously returned object is no longer the one held here.
        _forceStoryInfo = new ForceStoryListInfo(dto);
    }

    /// <summary>
    /// ユーザーが保持している確率発生ストーリー情報を更新する
    /// </summary>
    /// <param name="dto"></param>
    /// <returns></returns>
    public void UpdateChoiceStoryInfo(StoryChoiceStoriesResponseDto dto)
    {
        // Replaces the whole list; GetChoiceStory with an id reads from this new object.
        _choiceStoryInfo = new ChoiceStoryListInfo(dto);
    }

    /// <summary>
    /// エンドコンテンツトップ情報を更新する
    /// </summary>
    /// <param name="dto"></param>
    public void UpdateEndContentTop(EcTopResponseDto dto)
    {
        // The getter creates the end-content data on first use, so this works before any read.
        GetEndContentData().UpdateInfo(dto);
    }

    /// <summary>
    /// エンドコンテンツ進捗情報を更新する
    /// </summary>
    /// <param name="dto"></param>
    public void UpdateEndContentProgress(EcProgressResponseDto dto)
    {
        // Uses the progress overload of UpdateInfo on the same shared object.
        GetEndContentData().UpdateInfo(dto);
    }
    #endregion EventDataUpdate

    /// <summary>
    /// Wraps a single id in a one-element list so removal follows one code path.
    /// </summary>
    public void RemoveUserCard(string userCardId)
    {
        List<string> list = new List<string>();
        list.Add(userCardId);
        RemoveUserCards(list);
    } 

    /// <summary>
    /// Creates the holder on demand; removing from an empty holder is left to RemoveUserCards.
    /// </summary>
    public void RemoveUserCards(List<string> userCardIds)
    {
        if (_userInfo == null)
        {
            _userInfo = new UserInfo();
        }

        _userInfo.RemoveUserCards(userCardIds);
    }
    /// <summary>
    /// A null response clears the held cache key info instead of building an empty one.
    /// </summary>
    public static void UpdateApicachekeyInfo(ApicachekeyGetResponseDto data)
    {
        if (data == null)
        {
            Instance._apicachekeyGetInfo = null;
            return;
        }
        Instance._apicachekeyGetInfo = new ApicachekeyGetInfo(data);
    }

    /// <summary>
    /// Returns null until UpdateApicachekeyInfo has been called with data.
    /// </summary>
    public static ApicachekeyGetInfo GetApicachekey()
    {
        return Instance._apicachekeyGetInfo;
    }

	#region Local Resume Data

    //============================================================
    // バトル中断再開用データ
    //============================================================
    public static bool SaveBattleExecuteData(BattleExecuteData executeData)
    {
        // Execute data is saved through the asynchronous path, while fixed data below is written
        // synchronously.
        return Instance._SaveLocalUserCacheAsync(executeData);
    }
    /// <summary>
    /// Synchronous write, so a true result means the fixed part is stored before the call returns.
    /// </summary>
    public static bool SaveBattleFixedData(BattleFixedData fixedData)
    {
        return Instance._SaveLocalUserCache(fixedData);
    }
    /// <summary>
    /// Fixed data is required: if it cannot be loaded, both outs are set to null and false is
    /// returned.
    /// </summary>
    public static bool LoadBattleResumeData(out BattleFixedData fixedData, out BattleExecuteData executeData)
    {
        if(!Instance._LoadLocalUserCache(out fixedData))
        {
            fixedData = null;
            executeData = null;
            return false;
        }
        // The result of this second load is not checked, so true means only that the fixed data
        // loaded; executeData may still hold whatever a failed load leaves.
        Instance._LoadLocalUserCache(out executeData);
        return true;
    }
    /// <summary>
    /// Deletes both files and ORs the results; for example true from the fixed delete and false
    /// from the execute delete still returns true.
    /// </summary>
    public static bool ClearBattleResumeData()
    {
        bool result = false;
        result |= Instance._DeleteLocalUserCache<BattleFixedData>();
        result |= Instance._DeleteLocalUserCache<BattleExecuteData>();
        return result;
    }
    /// <summary>
    /// Performs a full load and discards the data, so the answer follows LoadBattleResumeData's
    /// rule that fixed data alone decides.
    /// </summary>
    public static bool HasBattleResumeData()
    {
        BattleFixedData fixedData;
        BattleExecuteData executeData;
        return LoadBattleResumeData(out fixedData, out executeData);
    }

    /// <summary>
    /// T must be a key of LOCAL_USER_CACHE_PATH; other types log an error and return null.
    /// </summary>
    public static string ReadSavedPlainString<T>()
    {
        string filepath;
        if (!LOCAL_USER_CACHE_PATH.TryGetValue(typeof(T), out filepath))
        {
            Debug.LogError("Not Define LocalDataPath:" + typeof(T));
            return null;
        }

        // Reads the file as plain text without going through the typed load.
        return TalsaRa.LocalSaveManager.ReadPlainText(filepath);
    }

	#endregion

    /// <summary>
    /// Rebuilds every scheduled local notification from the current user and training state.
    /// </summary>
    void ResetLocalNotification()
    {
        if (_userInfo == null)
        {
            // Returns before clearing, so with no user the previously scheduled notifications stay
            // as they are.
            return;
        }

        string voice = _userInfo.GetSystemVoiceCharacter();
        if (voice == null)
        {
            // Also exits before clearing when no system voice character is set, since the
            // notification text keys are built from it.
            return;
        }

        // All existing notifications are cleared first, so each call replaces the set rather than
        // adding to it.
        GalleTec.API.ClearLocalNotification();
        // Scheduled only while recovery time remains and the full-stamina toggle is on;
        // GetLocalSetting may load or reset settings from storage here.
        if (_userInfo.lifeRecoverRemainTime > 0 && DalnomexDataManager.GetLocalSetting().enableFullStaminaNoti)
        {
            GalleTec.API.RegisterLocalNotification(
                "妃十三學園",
                Localize.Get("push_stamina." + voice),
                (int)Mathf.Ceil((float)(_userInfo.lifeRecoverRemainTime / 1000)));
        }
        // Same rule as stamina, using the BP recovery time and the BP toggle.
        if (_userInfo.bpRecoverRemainTime > 0 && DalnomexDataManager.GetLocalSetting().enableFullBPNoti)
        {
            GalleTec.API.RegisterLocalNotification(
                "妃十三學園",
                Localize.Get("push_bp." + voice),
                (int)Mathf.Ceil((float)(_userInfo.bpRecoverRemainTime / 1000)));
        }
        {
            // Reads the field directly, so no training notifications are set when GetTrainingInfo
            // has never been called.
            TrainingInfo trainingInfo = _trainigInfo;
            // Requires non-empty training and menu lists and the user's other-notice option; any
            // missing part skips all training notifications.
            if (trainingInfo != null
             && trainingInfo.TrainingList != null && trainingInfo.TrainingList.Count > 0
             && trainingInfo.MenuList != null && trainingInfo.MenuList.Count > 0
             && GetUser() != null && GetUser().option.notice.other)
            {
                for (int index = 0; index < trainingInfo.TrainingList.Count; index++)
                {
                    TrainingUserInfo user = trainingInfo.TrainingList[index];
                    // Remaining time is computed per entry from the menu list; entries at zero are
                    // skipped.
                    ulong remaindTime = TrainingHelper.GetRemaindTime(trainingInfo.MenuList, user);
                    if(0 < remaindTime)
                    {
                        // One notification per training entry, with text chosen by the entry's
                        // character id and the delay from its remaining time divided by 1000.
                        GalleTec.API.RegisterLocalNotification(
                        "妃十三學園",
                        Localize.Get("push_training." + user.characterId),
                        (int)Mathf.Ceil((float)(remaindTime / 1000)));
                    }
                }
            }
        }
    }
}
