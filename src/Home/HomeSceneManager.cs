/*
 * Runs the home scene: on start it picks a first display from the user's saved state, waits until
 * that display is ready, then points the header, footer, menu, back button, background, title,
 * help and BGM at it. Later screen changes go through SwitchDisplayBlack. It checks
 * CheckSwitchable, may send the change to a forced story instead, and passes both displays to a
 * blackout transition. That transition's first callback updates the shared UI and its second
 * commits prevState and currentState. Displays come from the registry filled by RegistDisplay, or
 * are instantiated from Resources by prefab name. The class also keeps selection strings, a
 * character-id-to-model-index table used with CharacterManager, and BGM loading by file name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Loading;

namespace Home
{
	/// <summary>
	/// ホームシーンマネージャ
	/// 個人ページのみプレハブロードしているため、シーンマネージャをDisplayManagerとする
	/// </summary>
	public class HomeSceneManager : TalsaRa.MonoBehaviourExtend
    {

       /// <summary>
       /// 共通BGM
       /// </summary>
        public enum BGMType
        {
            /// <summary>
            /// Values count up from 0 in declaration order and MUTE is fixed at 99. PlayBgm maps
            /// each value to a resource file, except EVENT_TOP, which picks no file and leaves the
            /// current BGM unchanged.
            /// </summary>
            MYPAGE,
            QUEST,
            BATTLE_RESULT,
            GACHA,
            GACHA_ANIMATION,
            CHARACTER_STORY,
            MYPAGE_VR,
            TOWER,
            TOWER_RESULT,
            END_CONTENT,
            EVENT_TOP,
            MUTE = 99,
        }

        /// <summary>
        /// 背景の種類
        /// </summary>
        public enum BackgroundType
        {
            /// <summary>
            /// Values are explicit and leave gaps: 10 is unused, and nothing sits between 25 and
            /// 99. Displays report one of these through GetBackgroundType, and the background
            /// controller receives it on each display change.
            /// </summary>
            HOME3D = 0,
            QUEST = 1,
            CARD = 2,
            GACHA = 3,
            SHOP = 4,
            STORY = 5,
            PLAYBACK = 6,
            CHARATOP = 7,
            CHARALIST = 8,
            GACHAARENA = 9,
            LOGINBONUS = 11,
            MISSION = 12,
            FRIEND = 13,
            ARENA = 14,
            ABILITY = 15,
            DRESS = 16,
            FAVORITE = 17,
            PROFILE = 18,
            GACHAANIME = 19,
            EXCHANGE = 20,
            SCRIPT_PLAYER = 21,
            TOWER = 22,
            END_CONTENT_TOP = 23,
            VR_KARAOKE_SELECT = 24,
            BBTOWER = 25,
            COMMON = 99,
            BLANK = 100,
        }

        /// <summary>
        /// ディスプレイの状態
        /// </summary>
        public enum DisplayState
        {
            /// <summary>
            /// NONE is the state before any display has been shown, and Start passes it as the
            /// "previous" state to the footer and title. A state can only be shown if RegistDisplay
            /// has registered a display for it or displayPrefabResourceMap has a prefab name for
            /// it. MY_PAGE, CARD_TOP and GACHA, for example, have no prefab entry here.
            /// </summary>
            NONE = 0,
            MY_PAGE = 1,
            QUEST_SELECT = 2,
            QUEST_RESULT = 3,
            CARD_TOP = 4,
            CARD_LIST = 5,
            CARD_ENHANCE = 6,
            CARD_SELL = 7,
            CARD_LIMITBREAK = 8,
            CARD_ARCHIVE = 9,
            CARD_DETAIL = 10,
            CARD_DECK = 11,
            CHARACTER_DETAIL = 13,
            FRIEND_TOP = 14,
            SHOP = 15,
            MY_PROFILE = 16,
            CHARACTER = 17,
            STORY_MAP = 18,
            STORY_VIEW = 19,
            GACHA = 20,
            INVITATION = 21,
            ABILITY_SETUP = 24,
            OPTION = 25,
            FRIEND_SEARCH_RESULT = 26,
            GIFT_BOX = 27,
            ITEM_CATALOG = 28,
            ARENA = 29,
            EXCHANGE = 30,
            CHARACTER_LIST = 31,
            PLAYBACK = 32,
            PLAYBACK_MAIN = 33,
            PLAYBACK_EVENT = 34,
            GACHA_ARENA = 35,
            GACHA_RESULT = 36,
            ARENA_RIVAL = 37,
            ARENA_REWARD = 38,
            ARENA_CONFIRM = 39,
            ABILITY_TOP = 41,
            ABILITY_ARCHIVE = 42,
            ABILITY_ENHANCE = 43,
            TRAINING_TOP = 44,
            LOGINBONUS = 50,
            GACHA_ANIMATION = 51,
            EXCHANGE_ITEM = 52,
            FAVORITE = 53,
            INFORMATION = 54,
            CARD_ENHANCE_ANIMATION = 55,
            CARD_LIMITBREAK_ANIMATION = 56,
            TUTORIAL = 57,
            MISSION = 58,
            MIGRATION = 59,
            ARENA_RESULT = 60,
            OTHER_PROFILE = 61,
            EVENT_TOP = 62,
            QUEST_TOP = 63,
            TOWER_SETTING = 64,
            MYPAGE_VR = 65,
            GACHA_BOX = 66,
            FORCE_STORY = 67,
            END_CONTENT_TOP = 68,
            END_CONTENT_MAP = 69,
            END_CONTENT_EVOLUTION = 70,
            END_CONTENT_STORY_MAP = 71,
            EVENT_SETTING = 72,
            EXCHANGE_TOP = 73,
            EXCHANGE_BANNERS = 74,
            MISSION_EVENT = 75,
            SERIAL_CODE = 76,
            CHOICE_STORY = 77,
            VR_KARAOKE_SELECT = 78,
            ABILITY_RESET = 80,
        }

        /// <summary>
        /// Assigned in the inspector. Most methods use ui without a null check, so the scene breaks
        /// if this is left empty; only backgroundController and the header and footer size getters
        /// guard against null.
        /// </summary>
        [SerializeField]
        private HomeUIController homeUIController;
        public HomeUIController ui { get { return homeUIController; } }

        /// <summary>
        /// 遷移状態
        /// </summary>
        public DisplayState currentState { get; private set; }
        /// <summary>
        /// SwitchDisplayBlack sets targetState at the start of every call, even one that is then
        /// refused, and CheckSwitchable compares it with currentState. prevState changes only when
        /// a transition finishes.
        /// </summary>
        public DisplayState targetState { get; private set; }
        public DisplayState prevState { get; private set; }

        /// <summary>
        /// Joined with a value from the map below to build a Resources path; for SHOP the path
        /// becomes "Prefabs/Displays/ShopDisplay".
        /// </summary>
        private readonly string DISPLAY_PREFAB_PATH = "Prefabs/Displays/";
        /// <summary>
        /// Consulted only when no display is registered for a state. Some names differ from their
        /// state: STORY_VIEW loads "ScriptEngineDisplay" and CHARACTER_DETAIL loads
        /// "CharacterDressingDisplay".
        /// </summary>
        private Dictionary<DisplayState, string> displayPrefabResourceMap = new Dictionary<DisplayState, string>()
        {
            {DisplayState.ABILITY_TOP , "AbilityTopDisplay" },
            {DisplayState.ABILITY_ARCHIVE , "AbilitySellDisplay" },
            {DisplayState.ABILITY_ENHANCE , "AbilityEnhanceDisplay" },
            {DisplayState.ABILITY_SETUP , "AbilitySetUpDisplay" },
            {DisplayState.ABILITY_RESET , "AbilityResetDisplay" },

            {DisplayState.ARENA , "ArenaTopDisplay" },
            {DisplayState.ARENA_REWARD , "ArenaRewardDisplay" },
            {DisplayState.ARENA_RIVAL , "ArenaRivalDisplay" },
            {DisplayState.ARENA_CONFIRM , "ArenaConfirmDisplay" },
            {DisplayState.ARENA_RESULT , "ArenaResultDisplay" },

            {DisplayState.QUEST_SELECT , "QuestSelectDisplay" },
            {DisplayState.QUEST_RESULT , "QuestResultDisplay" },

            {DisplayState.END_CONTENT_TOP , "EndContentTopDisplay" },
            {DisplayState.END_CONTENT_MAP , "EndContentMapDisplay" },
            {DisplayState.END_CONTENT_EVOLUTION , "EndContentEvolutionDisplay" },

            {DisplayState.CARD_DECK , "CardDeckDisplay" },
            {DisplayState.CARD_LIST , "CardListDisplay" },
            {DisplayState.CARD_SELL , "CardSellDisplay" },
            {DisplayState.CARD_DETAIL , "CardDetailDisplay" },
            {DisplayState.CARD_ARCHIVE , "CardArchiveDisplay" },
            {DisplayState.CARD_ENHANCE , "CardEnhanceDisplay" },
            {DisplayState.CARD_LIMITBREAK , "CardLimitBreakDisplay" },
            {DisplayState.CARD_ENHANCE_ANIMATION , "CardEnhanceAnimationDisplay" },
            {DisplayState.CARD_LIMITBREAK_ANIMATION , "CardLimitBreakAnimationDisplay" },

            {DisplayState.CHARACTER , "CharacterDisplay" },
            {DisplayState.CHARACTER_DETAIL , "CharacterDressingDisplay" },

            {DisplayState.GACHA_ARENA , "ArenaGachaDisplay" },
            {DisplayState.GACHA_ANIMATION , "GachaAnimationDisplay" },
            {DisplayState.GACHA_RESULT , "GachaResultDisplay" },
            {DisplayState.GACHA_BOX , "BoxGachaDisplay" },

            {DisplayState.FRIEND_TOP , "FriendTopDisplay" },
            {DisplayState.FRIEND_SEARCH_RESULT , "FriendSearchResultDisplay" },
            {DisplayState.MY_PROFILE , "MyProfileDisplay" },
            {DisplayState.OTHER_PROFILE , "OtherProfileDisplay" },
            {DisplayState.FAVORITE , "FavoriteDisplay" },
            
            {DisplayState.ITEM_CATALOG , "ItemCatalogDisplay" },
            {DisplayState.TRAINING_TOP , "TrainingTopDisplay" },

            {DisplayState.INFORMATION , "InformationDisplay" },
            {DisplayState.INVITATION , "InvitationDisplay" },
            {DisplayState.GIFT_BOX , "GiftBoxDisplay" },
            {DisplayState.LOGINBONUS , "LoginbonusDisplay" },
            {DisplayState.SHOP , "ShopDisplay" },
            {DisplayState.PLAYBACK , "PlaybackDisplay" },
            {DisplayState.STORY_MAP , "StoryMapDisplay" },
            {DisplayState.END_CONTENT_STORY_MAP , "EndContentStoryMapDisplay" },
            {DisplayState.STORY_VIEW , "ScriptEngineDisplay" },
            {DisplayState.FORCE_STORY , "ForceStoryDisplay" },
            {DisplayState.CHOICE_STORY , "ChoiceStoryDisplay" },
            {DisplayState.EXCHANGE_TOP , "ExchangeTopDisplay" },
            {DisplayState.EXCHANGE_BANNERS , "ExchangeBannersDisplay" },
            {DisplayState.EXCHANGE , "ExchangeDisplay" },
            {DisplayState.EXCHANGE_ITEM , "ExchangeItemDisplay" },
            {DisplayState.MISSION , "MissionDisplay" },
            {DisplayState.MISSION_EVENT , "MissionEventDisplay" },

            {DisplayState.OPTION , "OptionDisplay" },
            {DisplayState.MIGRATION , "MigrationDisplayForMobile" },

            {DisplayState.TUTORIAL, "TutorialDisplay" },
            
            {DisplayState.EVENT_TOP , "EventTopDisplay" },
            {DisplayState.EVENT_SETTING , "EventSettingDisplay" },
            {DisplayState.TOWER_SETTING , "TowerSettingDisplay" },
            {DisplayState.MYPAGE_VR , "MypageVRDisplay" },
            {DisplayState.VR_KARAOKE_SELECT , "VRKaraokeSelectDisplay" },
            {DisplayState.SERIAL_CODE , "SerialCodeDisplay" },
        };

        private HomeTutorialManager _tutorialManager;
        public HomeTutorialManager TutorialManager
        {
            get
            {
                // Adds the tutorial component on first access. Unity's overloaded null test also
                // treats a destroyed component as null, so a destroyed one is added again.
                if (_tutorialManager == null)
                {
                    _tutorialManager = this.gameObject.AddComponent<HomeTutorialManager>();
                }
                return _tutorialManager;
            }
        }
        /// <summary>
        /// チュートリアル中かどうか
        /// </summary>
        public bool IsMainTutorial
        {
            get
            {
                // Reads the user data on every access, so it stays true until the server data
                // marks the tutorial cleared.
                return !DalnomexDataManager.GetUser().tutorial.isCleared;
            }
        }

        [SerializeField]
        private MissionHelper _missionHelper;
        public MissionHelper missionHelper
        {
            get
            {
                return _missionHelper;
            }
        }

        [SerializeField]
        private HomePopupTutorial _popupTutorialController;
        public HomePopupTutorial popupTutorialController
		{
			get
			{
				return _popupTutorialController;
			}
		}

        /// <summary>
        /// BGで参照
        /// </summary>
        public HomeBackgroundController backgroundController
        {
            // Returns null when no UI controller is assigned, instead of throwing.
            get { return (this.ui!=null) ? this.ui.background : null; }
        }

        /// <summary>
        /// 最初のシーン
        /// </summary>
        private DisplayState _startState = DisplayState.NONE;

        /// <summary>
        /// 生成済みディスプレイのリスト
        /// </summary>
        private Dictionary<DisplayState, HomeDisplayBase> _displayList;

		/// <summary>
		/// ロードしたキャラクターのオブジェクト
		/// </summary>
		public Dictionary<string, int> characterModelIndexList { get; private set; }
		
		/// <summary>
		/// ディスプレイ切り替え時にバックボタンから呼ばれたかどうか
		/// </summary>
		public bool changeDisplayFromBackButton { get; private set; }
			
		/// <summary>
		/// チェンジャー
		/// </summary>
		private TalsaRa.DisplayChanger _changer = null;
		
		/// <summary>
		/// ユーザーが選択したデータを保管しておく
		/// </summary>
		private Dictionary<string, string> _selectedData = new Dictionary<string, string>();

        /// <summary>
        /// BGM読み込みローダーリスト
        /// </summary>
        private Dictionary<string, TalsaRa.AssetLoader> bgmLoaders = new Dictionary<string, TalsaRa.AssetLoader>();
        
		/// <summary>
		/// 切り替えをキャンセルするアクション
		/// </summary>
		/// <value></value>
		public System.Action<TalsaRa.IDisplayChangeParameter, System.Action> SwitchCancelAction { get; set; }

		/// <summary>
		/// 切り替えがキャンセルされているかどうか
		/// </summary>
		public bool IsCancelSwitch { get { return(SwitchCancelAction != null); } }
		
		/// <summary>
		/// ビルド後実行。DontDestroyが作成される前に処理
		/// ディスプレイの初期化
		/// </summary>
        public void Awake()
        {

			// Clears DOTween's global tweens before this scene builds anything, so tweens started
			// in the previous scene do not keep running against objects in this one.
			DG.Tweening.DOTween.Clear();


            // The registry must exist before any display calls RegistDisplay; with a null
            // dictionary that call would throw.
            _displayList = new Dictionary<DisplayState, HomeDisplayBase>();
            currentState = DisplayState.NONE;
            targetState = DisplayState.NONE;
            prevState = DisplayState.NONE;
        }

		/// <summary>
		/// 最初のディスプレイ表示
		/// </summary>
		/// <returns>The start.</returns>
		private IEnumerator Start()
		{
            // Start runs as a coroutine after Awake, and asset loading is switched on while the
            // first display is built.
            AssetLoadingManager.isEnable = true;
            DalnomexDataManager.ClearBattleResumeData();

            //main.luaでの結果待ちの場合はマイページコネクションはスキップ
            bool isBattleResult = DalnomexDataManager.GetQuestEndInfo() != null || DalnomexDataManager.GetArenaEndInfo() != null;

            // マイページに来たタイミングでスロー倍速も解除
            Time.timeScale = 1;

            // Stays null when the home connection is skipped after a battle, so
            // UpdateCheckedMission then receives null.
            Dalnomex.Api.MissionCheckResponseDto missionCheck = null;

            if (!isBattleResult)
            {
                // The callback only captures the mission-check data and returns true. Yielding the
                // connection suspends Start until the request completes.
                var hsConnection = new Network.HomeStartConnection((missionCheckData) => {
                    missionCheck = missionCheckData;
                    return true;
                });
                yield return hsConnection;
            }

            missionHelper.UpdateCheckedMission(missionCheck,true);
            // Chooses the first display only after the connection, because the choice reads user,
            // login bonus and forced-story data.
            _startState = this.ResolveFirstScene();

            HomeDisplayBase disp = this.GetDisplay(_startState);
            // Polls once per frame until a display for the start state exists. While nothing is
            // registered for the state, each call to GetDisplay instantiates a new copy of its
            // prefab.
            while(disp == null) 
			{ 
				yield return 0;
				disp = this.GetDisplay(_startState);
			}

            // Waits for the display's own readiness flag before it is configured or enabled.
            yield return new WaitUntil(() => {
                return disp.onStartReady;
            });

            // A forced story at startup gets a parameter that names INFORMATION, with a
            // ToInformationParameter, as the display to go to after the story.
            if (_startState == DisplayState.FORCE_STORY)
            {
                var fsScenario = DalnomexDataManager.GetForceStory().GetForceStory();
                var fsp = new ForceStoryParameter(
                    fsScenario
                    , DisplayState.INFORMATION
                    , new Home.Information.ToInformationParameter(true)
                    , false);

                disp.Parameter = new TalsaRa.DisplayChangeParameter(this.GetType(), fsp );
            }

            this.ui.title.DisableTitle();
            // Resets the anchor offset so the first display sits at its home position with no
            // transition offset.
            disp.GetDisplayAnchor().relativeOffset = Vector2.zero;
            disp.enabled = true;

            // currentState is set only after the enable coroutine has finished, so code running
            // during that coroutine still sees NONE.
            yield return StartCoroutine(disp.OnEnableStartCoroutine());
            currentState = _startState;
            ui.GetComponent<UIPanel>().enabled = true;

            ui.header.OnChangeDisplay();
            // NONE is passed as the previous state because nothing was shown before this display.
            ui.footer.OnChangeDisplay(DisplayState.NONE,currentState);
            ui.menu.ResetPosition();
            ui.menu.OnChangeDisplay(currentState);

			ui.menu.SetActive(disp.IsEnableMenu());
            
			ui.SetHeaderActive(disp.IsEnableHeader());
			ui.SetFooterActive(disp.IsEnableFooter());

            // targetState is still NONE at this point, because no switch has run yet.
            ui.backButton.OnChangeDisplay(targetState);
            ui.background.ChangeBackGround(disp.GetBackgroundType());
            // Reserves the title for NONE→currentState and applies it at once with no transition.
            ui.title.ChangeTitle(this.ui.title.ReserveChangeTitle(DisplayState.NONE, currentState, disp), true);
            ui.help.OnChangeDisplay(currentState);

			// The loading screen is hidden only after every UI part has been synced to the first
			// display.
			SceneLoadingManager.Hide();


			disp.OnEnableComplete();

			this.PlayBgm(disp.GetBGMType());
		}

		/// <summary>
		/// ディスプレイ登録
		/// </summary>
		/// <param name="state"></param>
		/// <param name="display"></param>
		/// <returns></returns>
		public bool RegistDisplay(DisplayState state,HomeDisplayBase display)
		{
			// A duplicate state is refused with false and the first registration stays, so a
			// display cannot replace another under the same state.
			if(_displayList.ContainsKey(state) )
			{
				return false;
			}

			_displayList.Add(state,display);
			return true;
		}

        /// <summary>
        /// 現在のディスプレイを返す
        /// </summary>
        /// <returns></returns>
        public HomeDisplayBase GetDisplay()
        {
            return this.GetDisplay(currentState);
        }

        /// <summary>
        /// ディスプレイを返す
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public HomeDisplayBase GetDisplay(DisplayState state)
        {
            HomeDisplayBase disp = null;

            // The registry is checked first. The prefab map is only a fallback, and an unknown
            // state logs a warning and returns null.
            if(!_displayList.TryGetValue(state, out disp))
            {
                string prefabName = null;
                if(!displayPrefabResourceMap.TryGetValue(state, out prefabName))
                {
                    Debug.LogWarning("Not registered display : " + state);
                    return null;
                }

                // Loads the prefab by path and instantiates it under this manager's GameObject.
                // The instance is not added to _displayList here; only RegistDisplay adds entries.
                disp = GameObject.Instantiate<HomeDisplayBase>(
                    Resources.Load<HomeDisplayBase>(DISPLAY_PREFAB_PATH + prefabName));
                disp.MoveParentWithLocalTransform(this.gameObject);
            }

            return disp;
        }

        /// <summary>
        /// 最初のシーンを決定
        /// </summary>
        /// <returns></returns>
        private DisplayState ResolveFirstScene()
        {
            //チュートリアル未クリアだったらチュートリアルから会話パートだけ始める
            if ( !DalnomexDataManager.GetUser().tutorial.isCleared )
            {
				// Order of priority: an uncleared tutorial starts TUTORIAL, or QUEST_RESULT if a
				// quest just ended. Otherwise a quest result, then an arena result, then a pending
				// login bonus, then a forced story, then INFORMATION. For example, with the
				// tutorial cleared, no battle results and a login bonus pending, LOGINBONUS wins
				// even if a forced story exists. SwitchDisplayBlack then picks up that story when
				// the user leaves LOGINBONUS for INFORMATION.
				return (DalnomexDataManager.GetQuestEndInfo() == null ) ? DisplayState.TUTORIAL : DisplayState.QUEST_RESULT;
			}else if (DalnomexDataManager.GetQuestEndInfo() != null)
			{
				return DisplayState.QUEST_RESULT;
			} else if (DalnomexDataManager.GetArenaEndInfo() != null)
			{
				return DisplayState.ARENA_RESULT;
			} else if (DalnomexDataManager.GetLoginbonusInfo().HasLoginbonus)
			{
				return DisplayState.LOGINBONUS;
			}
			else
			{
				if (!string.IsNullOrEmpty(DalnomexDataManager.GetForceStory().GetForceStory()))
				{
					return DisplayState.FORCE_STORY;
				}
				else
				{
					return DisplayState.INFORMATION;
				}
			}
        }

		/// <summary>
		/// ブラックアウトでディスプレイ切り替え
		/// </summary>
		/// <param name="targetState"></param>
		/// <param name="parameter"></param>
		public bool SwitchDisplayBlack(DisplayState targetState, TalsaRa.IDisplayChangeParameter passParameter = null, System.Action callback = null, bool isBack = false)
		{
			// Assigned before the check so CheckSwitchable compares against the requested state.
			// The parameter shadows the property, so later plain uses of targetState refer to the
			// local copy.
			this.targetState = targetState;
			
			// If the switch is refused and a cancel action is set, that action receives the
			// unchanged parameter and callback. Either way nothing changes on screen and false is
			// returned.
			if(CheckSwitchable() == false)
			{
				if(IsCancelSwitch)
				{
					SwitchCancelAction(passParameter, callback);
				}
				return false;
			}

			//マイページに遷移するならば強制ストーリーがあるか調べる
			if (targetState == DisplayState.MY_PAGE
				||
				(targetState == DisplayState.INFORMATION
					&& 
					(
						(currentState == DisplayState.LOGINBONUS)
						||
						(currentState == DisplayState.STORY_VIEW)
					)
				)
			)
			{
				// The forced-story check applies on the way to MY_PAGE, or to INFORMATION from
				// LOGINBONUS or STORY_VIEW. For example, LOGINBONUS→INFORMATION with a scenario ID
				// pending becomes LOGINBONUS→FORCE_STORY, and the original target and parameter
				// are wrapped in the ForceStoryParameter.
				var scenarioID = DalnomexDataManager.GetForceStory().GetForceStory();

				if (!string.IsNullOrEmpty(scenarioID))
				{
					//強制ストーリーに来た前情報も入れておく
					passParameter = new ForceStoryParameter(scenarioID, targetState, passParameter);

					// Only the local variable is redirected; the targetState property keeps the
					// requested state. The callbacks below capture the local value, so the footer,
					// menu and the final currentState all use FORCE_STORY.
					targetState = DisplayState.FORCE_STORY;
				}
			}

			// Returns false with no UI change when the target has neither a registered display nor
			// a prefab entry.
			HomeDisplayBase targetDisplay = this.GetDisplay(targetState);
			if (targetDisplay == null)
			{
				return false;
			}

			HomeDisplayBase currentDisplay = GetDisplay(currentState);
			
			
			// A click on the back button marks the change as coming from the back button, whatever
			// value isBack has.
			if(ui.backButton.clicked)
            {
                this.changeDisplayFromBackButton = true;
            }
            else
            {
                this.changeDisplayFromBackButton = isBack;
            }

			// The first callback fills this in and the completion callback reads it, so it carries
			// the title reservation across the transition.
			string changeHeaderTitleParam = null;
			TalsaRa.InputManager.Instance.ResetFlickCallback();
	
			// Asset loading stays on during the transition. The completion callback turns it off
			// again unless the new display is STORY_VIEW.
			AssetLoadingManager.isEnable = true;
			
			// The stored changer makes CheckSwitchable refuse new switches while it is set.
			_changer = DalnomexDisplayChanger.SwitchBlack(currentDisplay,
					targetDisplay
					, () =>
					{
						// The first callback points the shared header, footer, menu, back button,
						// background, help and title at the target display. currentState still
						// holds the old state at this point.
						ui.header.OnChangeDisplay();
						ui.menu.ResetPosition();

						ui.footer.OnChangeDisplay(currentState, targetState);
						ui.SetHeaderActive(targetDisplay.IsEnableHeader());
						ui.SetFooterActive(targetDisplay.IsEnableFooter());

						ui.menu.SetActive(targetDisplay.IsEnableMenu());
						// Menu and help pass their input-enable requests to the new display.
						ui.menu.EnableDisplayAction = targetDisplay.SetEnableInputAction;
						ui.menu.OnChangeDisplay(targetState);

						ui.backButton.OnChangeDisplay(targetState);
						// Removes any back-button override the previous display installed, so it
						// cannot fire on the new display.
						ui.backButton.ClickOverrideAction = null;
						
						ui.title.DisableTitle();

						ui.background.OnChangeDisplay(targetState);
						ui.background.ChangeBackGround(targetDisplay.GetBackgroundType());

                        ui.help.Disable();
                        ui.help.EnableDisplayAction = targetDisplay.SetEnableInputAction;

                        ui.header.HideStaminaRecovery();

						changeHeaderTitleParam = this.ui.title.ReserveChangeTitle(currentState, targetState, targetDisplay);

                        // Stops any voice playing on the old display.
                        TalsaRa.SoundManager.StopVoice();
                    },
					passParameter
					, () =>
					{
                        // BGM is restarted only when the BGM type changes, so a track shared by
                        // both displays keeps playing without a break.
                        if (currentDisplay.GetBGMType() != targetDisplay.GetBGMType())
                        {
                            this.PlayBgm(targetDisplay.GetBGMType());
                        }

						// prevState and currentState are committed only here, at completion.
						// Callers that check currentState during the transition still see the old
						// display.
						this.prevState = this.currentState;
						this.currentState = targetState;

						ui.title.ChangeTitle(changeHeaderTitleParam, true);
						ui.help.OnChangeDisplay(targetState);

                        if(this.currentState != DisplayState.STORY_VIEW)
                        {
	                        	AssetLoadingManager.isEnable = false;
                        }

						// The caller's callback runs last, after the state, title and help have
						// been updated.
						if (callback != null)
						{
							callback();
						}

					});
			return true;
		}
		
		/// <summary>
		/// ホーム画面で、表示を切り替え可能か判定する
		/// </summary>
		/// <returns></returns>
        public bool CheckSwitchable()
		{
			// Any stored changer blocks the switch.
			if(_changer != null)
			{
				Debug.LogWarning("No changer!!");
				return false;
			}

			// Switching to the current state is refused, except for STORY_VIEW, which may be
			// entered again from itself.
			if (currentState == targetState && currentState != DisplayState.STORY_VIEW)
			{
				Debug.LogWarning("CurrentState and targetState are Same State!! currentState::" + currentState + "targetState::" + targetState);
				return false;
			}

			// A registered cancel action also blocks every switch until it is set back to null.
			if (this.IsCancelSwitch)
			{
				return false;
			}

			return true;
        }

		//レイアウト設定できるように
		public float GetHeaderSize()
		{
			// Returns -1 instead of a size when no UI controller is assigned; layout code has to
			// treat that as "no value".
			if (this.ui != null)
			{
				return this.ui.GetHeaderSize();
			}

			return -1;
		}

		public float GetFooterSize()
		{
			if (this.ui != null)
			{
				return this.ui.footer.GetFooterHeight();
			}
			
			return -1;
		}

		public void ShowBackButtonAction()
		{
		}

		/// <summary>
		/// シーン
		/// </summary>
		/// <param name="scene"></param>
		/// <returns></returns>
		public IEnumerator ChangeScene(ProjectScene scene)
		{
            // Takes the current display through its disable coroutine and completion call before
            // any scene-level teardown.
            HomeDisplayBase currentDisp = GetDisplay();
			yield return StartCoroutine(currentDisp.OnDisableStartCoroutine());
            currentDisp.OnDisableComplete();

            TalsaRa.InputManager.Instance.ResetFlickCallback();

			// Fades the BGM out over 0.4 seconds, unloads every BGM file and clears the loader
			// table, so PlayBgm has to load again after returning to this scene.
			TalsaRa.SoundManager.StopBGMFadeOut(0.4f);
			TalsaRa.SoundManager.UnLoadAllBGMFile();
            bgmLoaders.Clear();

            // Shows the loading screen and enables the main camera before requesting the scene, so
            // the change happens behind the loading screen.
            SceneLoadingManager.Show();
            GameCameraController.Instance.EnableMainCamera(true);
            TalsaRa.SceneManager.RequestScene(scene);

            yield break;
		}
	
		/// <summary>
		/// 選択したデータを保存する
		/// </summary>
		/// <param name="key"></param>
		/// <param name="data"></param>
		public void SetSelectedData(string key, string data)
		{
			// A null or empty key or value is ignored, so an entry cannot be cleared by storing an
			// empty string; DeleteSelectedData clears all entries.
			if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(data))
			{
				return;
			}
			_selectedData[key] = data;
		}
		/// <summary>
		/// 選択したデータを返す
		/// </summary>
		/// <returns>選択したデータ</returns>
		public string GetSelectedData(string key)
		{
			
			// A missing key returns null. A null key makes the dictionary's ContainsKey throw.
			if (!_selectedData.ContainsKey(key))
			{
				return null;
			}
			return _selectedData[key];
		}
		/// <summary>
		/// 保存してある選択したデータを削除する
		/// </summary>
		public void DeleteSelectedData()
		{
			_selectedData.Clear();
		}

		/// <summary>
		/// データからキャラクターモデルを作成する
		/// </summary>
		/// <param name="characterId"></param>
		/// <param name="callback"></param>
		/// <returns>モデルのインデックス。作成失敗していたら-1を返す</returns>
		public int CreateCharacterModel(string characterId, System.Action<int> callback = null)
		{
			return CreateCharacterModel(characterId, null, callback);
		}
		
		/// <summary>
		/// データからキャラクターモデルを作成する
		/// </summary>
		/// <param name="characterId"></param>
		/// <param name="props"></param>
		/// <param name="callback"></param>
		/// <returns>モデルのインデックス。作成失敗していたら-1を返す</returns>
		public int CreateCharacterModel(string characterId, List<string> props, System.Action<int> callback = null)
		{
			// Uses the dress set the user currently has on that character.
			var userCharacterData = DalnomexDataManager.GetUser().GetUserCharacter(characterId);
			return CreateCharacterModel(characterId, userCharacterData.dresses, props, callback);
		}
		
		/// <summary>
		/// データからキャラクターモデルを作成する
		/// </summary>
		/// <param name="characterId"></param>
		/// <param name="dressDict"></param>
		/// <param name="callback"></param>
		/// <returns>モデルのインデックス。作成失敗していたら-1を返す</returns>
		public int CreateCharacterModel(string characterId, IDictionary<GameEnum.DressType, string> dressDict, List<string> props = null, System.Action<int> callback = null)
		{
			// -1 is the failure value, both for the return and for the callback.
			int modelIndex = -1;

			if (string.IsNullOrEmpty(characterId))
			{
				return -1;
			}

			// With no dress entries there is nothing to build from, so the method fails at once.
			if (dressDict == null || dressDict.Count <= 0)
			{
				return -1;
			}

			if (characterModelIndexList == null)
			{
				characterModelIndexList = new Dictionary<string, int>();
			}
			// A character that already has a model reuses its index and gets its colour reset;
			// otherwise CharacterManager supplies a free index. For example, a character stored at
			// index 2 is rebuilt in model 2.
			if (characterModelIndexList.TryGetValue(characterId, out modelIndex))
			{
				_InitModel(modelIndex);
			}
			else
			{
				modelIndex = TalsaRa.MonoBehaviourExtendSingleton<CharacterManager>.Instance.GetFreeModelIndex();
			}
			
			string body = null;
			string face = null;
			string hair = null;
			
			// Body, face and hair start from the character definition. Only BODY and HAIR dresses
			// can replace them below; the face always comes from the definition.
			var characterDefine = TalsaRa.MonoBehaviourExtendSingleton<CharacterManager>.Instance.GetCharacterDefine();
			if (characterDefine != null)
			{
				CharacterDefine.CharacterDefineData characterData = characterDefine.GetCharacterDataByID(characterId);
				body = characterData.body;
				face = characterData.face;
				hair = characterData.hair;
			}
			
			string bodyDressKey = null;
			if (dressDict.TryGetValue(GameEnum.DressType.BODY, out bodyDressKey))
			{
				var bodyDress = DalnomexDataManager.GetMaster().GetDressInfo(bodyDressKey);
				if (bodyDress != null)
				{
					body = bodyDress.resourceId;
				}
			}

			string hairDressKey = null;
			if (dressDict.TryGetValue(GameEnum.DressType.HAIR, out hairDressKey))
			{
				var hairDress = DalnomexDataManager.GetMaster().GetDressInfo(hairDressKey);
				if (hairDress != null)
				{
					hair = hairDress.resourceId;
				}
			}
			
			// Any missing body, face or hair resource aborts with -1 before the index is recorded.
			if(body == null || face == null || hair == null)
			{
				Debug.LogError("Model load failed. ResourceID is null.");
				return -1;
			}


			// アクセ関連対応
			var dressList = new List<string>();

			// Accessories are gathered in the order face, head, hand. Null keys and dress IDs
			// unknown to the master data are skipped.
			string dress1Key = null;
			if (dressDict.TryGetValue(GameEnum.DressType.ACCE_FACE, out dress1Key))
			{
				if (dress1Key != null)
				{
					var dress1 = DalnomexDataManager.GetMaster().GetDressInfo(dress1Key);
					if (dress1 != null)
					{
						dressList.Add(dress1.resourceId);
					}
				}
			}
			string dress2Key = null;
			if (dressDict.TryGetValue(GameEnum.DressType.ACCE_HEAD, out dress2Key))
			{
				if (dress2Key != null)
				{
					var dress2 = DalnomexDataManager.GetMaster().GetDressInfo(dress2Key);
					if (dress2 != null)
					{
						dressList.Add(dress2.resourceId);
					}
				}
			}
			string dress3Key = null;
			if (dressDict.TryGetValue(GameEnum.DressType.ACCE_HAND, out dress3Key))
			{
				if (dress3Key != null)
				{
					var dress3 = DalnomexDataManager.GetMaster().GetDressInfo(dress3Key);
					if (dress3 != null)
					{
						dressList.Add(dress3.resourceId);
					}
				}
			}

			// Props are appended after the accessories in the list sent to the model.
			List<string> dressAndPropList = new List<string>();
			dressAndPropList.AddRange(dressList);
			if (props != null)
			{
				dressAndPropList.AddRange(props);
			}
			
			// The model update completes later. The callback receives the index on success and -1
			// on failure.
			TalsaRa.MonoBehaviourExtendSingleton<CharacterManager>.Instance.UpdateHumanModel(modelIndex, body, face, hair, dressAndPropList,
				(bool success) => {
					if (callback != null)
					{
						if (success)
						{
							callback(modelIndex);
						}
						else
						{
							callback(-1);
						}
					}
				});
			// The index is recorded and returned before loading completes, so the table can list a
			// model whose load later fails.
			characterModelIndexList[characterId] = modelIndex;
			return modelIndex;
		}
		
		private void _InitModel(int modelIndex)
		{
			var model = TalsaRa.MonoBehaviourExtendSingleton<CharacterManager>.Instance.GetCharacterModel(modelIndex);
			
			//アルファを初期化する
			model.color = new Color(1f, 1f, 1f, 1f);
		}

		/// <summary>
		/// 指定したキャラクターが全て表示仕切れるかどうか
		/// </summary>
		/// <param name="characterIds"></param>
		/// <returns></returns>
		public bool CheckExistCharacterModels(List<string> characterIds)
		{
			// An empty or null list gives false, not true.
			if (characterModelIndexList == null || characterIds == null || characterIds.Count == 0)
			{
				return false;
			}
			
			// True only if every requested ID has a recorded model.
			foreach (var characterId in characterIds)
			{
				if (!characterModelIndexList.ContainsKey(characterId))
				{
					return false;
				}
			}
			return true;
		}
		
		/// <summary>
		/// 指定したindex番号のモデルを破棄する
		/// </summary>
		/// <returns>The character model by identifier.</returns>
		/// <param name="modelIndex">Model identifier.</param>
		public void DestroyCharacterModelByIndex(int modelIndex)
		{
			// Does nothing when the table is absent, the index is -1 or CharacterManager has no
			// model at that index.
			if (characterModelIndexList == null
			    || TalsaRa.MonoBehaviourExtendSingleton<CharacterManager>.Instance.GetCharacterModel(modelIndex) == null
			    || modelIndex == -1)
			{
				return;
			}
			
			//indexからcharacterIdを逆引き
			string characterId = string.Empty;
			// Looks up the character ID by its index. If several IDs share the index, the last one
			// found is removed.
			foreach (var item in characterModelIndexList)
			{
				if (item.Value == modelIndex)
				{
					characterId = item.Key;
				}
			}
			
			if (!string.IsNullOrEmpty(characterId))
			{
				characterModelIndexList.Remove(characterId);
			}
			
			// The model is destroyed even when no character ID maps to its index.
			TalsaRa.MonoBehaviourExtendSingleton<CharacterManager>.Instance.DestroyCharacter(modelIndex);
		}
		
		/// <summary>
		/// キャラクターモデルを全て削除する
		/// </summary>
		public void DestroyCharacterModels()
		{
			if (characterModelIndexList == null)
			{
				return;
			}
			
			// Destroys every recorded model and then empties the table. The table itself stays
			// allocated.
			foreach (var modelIndex in characterModelIndexList.Values)
			{
				TalsaRa.MonoBehaviourExtendSingleton<CharacterManager>.Instance.DestroyCharacter(modelIndex);
			}
			characterModelIndexList.Clear();
		}

		/// <summary>
		/// お気に入りのキャラクターモデルだけ残して破棄する
		/// </summary>
		public void DestroyUnfavoriteCharacterModels()
		{
			if (characterModelIndexList == null)
			{
				return;
			}

			Network.FavoriteListInfo favoriteList = DalnomexDataManager.GetFavoriteList();

			List<string> characterIdList = new List<string>();

			// IDs are collected first and removed afterwards, because removing from a dictionary
			// while enumerating it throws InvalidOperationException.
			foreach (var item in characterModelIndexList)
			{
				if (!favoriteList.Contains(item.Key))
				{
					TalsaRa.MonoBehaviourExtendSingleton<CharacterManager>.Instance.DestroyCharacter(item.Value);
					characterIdList.Add(item.Key);
				}	
			}

			foreach (var characterId in characterIdList)
			{
				characterModelIndexList.Remove(characterId);	
			}
		}

        /// <summary>
        /// BGM再生
        /// </summary>
        /// <param name="type"></param>
        public void PlayBgm(BGMType type)
        {
            // An empty file name at the end of the switch means nothing new is played.
            string bgmFile = string.Empty;
            switch(type)
            {
                case BGMType.MYPAGE:
                    bgmFile = Dalnomex.ResourceDefine.BGM.Home.MYROOM;
                    // The MYPAGE track defaults to the room BGM, but the current my-page
                    // background can supply its own BGM name instead.
                    var bgInfo = DalnomexDataManager.GetMaster().GetCurrentMypageBackgroundInfo();
                    if (null != bgInfo && !string.IsNullOrEmpty(bgInfo.bgm))
                    {
                        bgmFile = bgInfo.bgm;
                    }
                    break;
                case BGMType.QUEST:
                    bgmFile = Dalnomex.ResourceDefine.BGM.Battle.BATTLE_QUEST01;
                    break;
                case BGMType.BATTLE_RESULT:
                    bgmFile = Dalnomex.ResourceDefine.BGM.Home.BATTLE_RESULT;
                    break;
                case BGMType.CHARACTER_STORY:
                    bgmFile = Dalnomex.ResourceDefine.BGM.Home.CHARACTER_STORY;
                    break;
                case BGMType.GACHA:
                    bgmFile = Dalnomex.ResourceDefine.BGM.Home.GACHA;
                    break;
                case BGMType.GACHA_ANIMATION:
                    bgmFile = Dalnomex.ResourceDefine.BGM.Home.GACHA_ANIMATION;
                    break;
                case BGMType.MYPAGE_VR:
                    bgmFile = Dalnomex.ResourceDefine.BGM.Home.MYPAGE_VR;
                    break;
                case BGMType.TOWER:
                    bgmFile = Dalnomex.ResourceDefine.BGM.Home.TOWER;
                    break;
                case BGMType.TOWER_RESULT:
                    bgmFile = Dalnomex.ResourceDefine.BGM.Home.TOWER_RESULT;
                    break;
                case BGMType.END_CONTENT:
                    bgmFile = Dalnomex.ResourceDefine.BGM.Home.END_CONTENT;
                    break;

                // EVENT_TOP picks no file, so the method returns and whatever BGM is playing
                // continues.
                case BGMType.EVENT_TOP:
                    break;
                // MUTE fades out any playing BGM over 0.5 seconds and then returns, because no
                // file was picked.
                case BGMType.MUTE:
                    if (TalsaRa.SoundManager.IsPlayBGM())
                    {
                        TalsaRa.SoundManager.StopBGMFadeOut(0.5f);
                    }
                    break;
            }

            if (string.IsNullOrEmpty(bgmFile))
            {
                return;
            }

            // A file already in the loader table is only selected and played; any other file is
            // loaded first.
            if (bgmLoaders.ContainsKey(bgmFile))
            {
                TalsaRa.SoundManager.SetBGMFile(bgmFile);
                TalsaRa.SoundManager.PlayBGM(true);
            }
            else
            {
                // Each load adds a new AssetLoader component to this GameObject. Playback starts
                // in the load callback, so a failed load only logs a warning.
                var loader = this.AddComponent<TalsaRa.AssetLoader>();
                loader.LoadMainAsset<TalsaRa.AudioGroupDefine>(bgmFile
                    , (bool success, TalsaRa.AudioGroupDefine asset) =>
                    {
                        if (success)
                        {
                            Debug.Log("Load Bgm : " + bgmFile);
                            TalsaRa.SoundManager.LoadBGMFile(asset);
                            TalsaRa.SoundManager.SetBGMFile(bgmFile);
                            TalsaRa.SoundManager.PlayBGM(true);
                        }
                        else
                        {
                            Debug.LogWarning("Filed Load BGM:" + bgmFile);
                        }
                    }
                );
            }

        }
        
        /// <summary>
        /// Same loading and playback path as the enum overload, but with a file name given
        /// directly; null or empty is ignored.
        /// </summary>
        public void PlayBgm(string bgmFile)
        {
            if (string.IsNullOrEmpty(bgmFile))
            {
                return;
            }


            if (bgmLoaders.ContainsKey(bgmFile))
            {
                TalsaRa.SoundManager.SetBGMFile(bgmFile);
                TalsaRa.SoundManager.PlayBGM(true);
            }
            else
            {
                var loader = this.AddComponent<TalsaRa.AssetLoader>();
                loader.LoadMainAsset<TalsaRa.AudioGroupDefine>(bgmFile
                    , (bool success, TalsaRa.AudioGroupDefine asset) =>
                    {
                        if (success)
                        {
                            Debug.Log("Load Bgm : " + bgmFile);
                            TalsaRa.SoundManager.LoadBGMFile(asset);
                            TalsaRa.SoundManager.SetBGMFile(bgmFile);
                            TalsaRa.SoundManager.PlayBGM(true);
                        }
                        else
                        {
                            Debug.LogWarning("Filed Load BGM:" + bgmFile);
                        }
                    }
                );
            }

        }




        /// <summary>
        /// Coroutine that opens the store review window and returns once either button is pressed.
        /// The first button also opens the store URL from GameDefine before the flag is set.
        /// </summary>
        public IEnumerator ShowStoreReviewPopup()
        {
            bool waitWindow = false;

            var w = StoreReviewWindow.Create(this.gameObject,
                () =>
                {
                    Application.OpenURL(GameDefine.GOOGLE_PLAY_URL);
                    waitWindow = true;
                },
                () => 
                {
                    waitWindow = true;
                });

            w.Open();

            yield return new WaitUntil(() =>
            {
                return waitWindow;
            });

        }

    }
}
