/*
 * Runs the quest top map, whose icons lead to the main, daily, event, end-content and tower
 * quests. Each enable loads the background once, resets and sets up every icon from master data,
 * area conditions, campaign info and end times, then clears busy. After that it waits for the
 * background before starting the tutorial or binding the back key. OnTapIcon sends the player to
 * the screen for the tapped icon and blocks further taps until the next enable. The GetTermEnd
 * overloads give the end times shown on the tower and event icons. The main icon's first-clear
 * reward badge and the event bird view both depend on the same first-clear check of the normal
 * area at AREA_SEQUENCE_MAIN_001S.
 */
using TalsaRa;
using GameEnum;
using Dalnomex.Api;
using Network;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Home.Event;
using Home.Tower;
using UnityEngine;

namespace Home.Quest
{
	public class QuestTopDisplay : HomeDisplayBase
	{
		private const string HELP_CAPTURE_QUEST_SUBPATH = "capture_quest";
		/// <summary>
		/// Index into the normal-area list, used to pick the area whose first clear gives the
		/// reward badge.
		/// </summary>
		private const int AREA_SEQUENCE_MAIN_001S = 1;

		[SerializeField]
		private QuestTopMapController mapController;
		[SerializeField]
		private TextureAssetLoader background;
		[SerializeField]
		private DalnomexButtonBase helpBtn;

		private static readonly string BACKGROUND_ASSET_NAME = "img_bg_ui-quest-top";

		/// <summary>
		/// Stays true across enables, so the background asset is only requested once.
		/// </summary>
		private bool isReadyBG = false;
		/// <summary>
		/// Set by OnTapIcon and cleared only when the screen is enabled again, so only one icon tap
		/// is handled per visit.
		/// </summary>
		private bool busy = false;

		/// <summary>
		/// Tower chosen for the tower icon during enable. It is null when no tower is enabled and
		/// is passed to TowerHelper on tap.
		/// </summary>
		private string currentTowerId;

		public override void OnStart()
		{
			RegisterScene(HomeSceneManager.DisplayState.QUEST_TOP);
			SetActive(false);
		}

		protected override IEnumerator OnHomeEnableStartCoroutine()
		{
			if (!isReadyBG)
			{
				background.LoadAsset(BACKGROUND_ASSET_NAME, success => { isReadyBG = true; });
			}

			helpBtn.onClick = OnClickHelp;

			// Setup End Content
			mapController.GetIcon(QuestTopIconType.ENDCONTENT).Reset();
			// Passes true as the first argument when master data has no end contents.
			mapController.GetIcon(QuestTopIconType.ENDCONTENT).Setup(DalnomexDataManager.GetMaster().GetEndContents().Count == 0, null, null);

			// Tower
			List<TowerInfo> towers = DalnomexDataManager.GetMaster().GetTowersInPeriod(TowerPeriodType.ENABLE);
			mapController.GetIcon(QuestTopIconType.TOWER).Reset();
			currentTowerId = null;
			if (towers.Count == 0)
			{
				mapController.GetIcon(QuestTopIconType.TOWER).Setup(true, null, null);
			}
			else
			{
				TowerInfo tower = null;
				List<CampaignInfo> towerCampaign = null;
				ulong towerEnd = 0;

				// Keeps the tower with the latest end time, and the first tower always wins while
				// towerEnd is 0. Ends of 100, 300 and 200 choose the 300 tower, and a tie keeps
				// the earlier one. Campaigns are looked up for the tower chosen so far, on each
				// pass, until a non-empty list is found.
				foreach (TowerInfo t in towers)
				{
					ulong _towerEnd = GetTermEnd(t);
					if (towerEnd == 0 || _towerEnd > towerEnd)
					{
						tower = t;
						towerEnd = _towerEnd;
					}

					if (towerCampaign == null)
					{
						List<CampaignInfo> _towerCampaign = DalnomexDataManager.GetMaster().GetCampaignInfo(tower.areaId);
						if (_towerCampaign != null && _towerCampaign.Count > 0)
						{
							towerCampaign = _towerCampaign;
						}
					}
				}

				QuestTopIcon towerIcon = mapController.GetIcon(QuestTopIconType.TOWER);
				if (tower.towerType == TowerDisplayType.BB_TOWER)
				{
					towerIcon.ReplaceIconTexture("img_ui_piece_bbtower");
				}
				towerIcon.Setup(false, towerCampaign, DalnomexDataManager.GetMaster().GetAreaInfo(tower.areaId), towerEnd);
				currentTowerId = tower.towerId;
			}

			// Event
			ReadOnlyCollection<AreaInfo> eventAreas = DalnomexDataManager.GetMaster().GetAreas(AreaType.EVENT);
			List<EventSummaryInfo> events = EventHelper.GetVisibleEvents();
			SetupEventIcon(eventAreas, AreaEventDisplayType.EVENT , events);
			SetupEventIcon(eventAreas, AreaEventDisplayType.DAILY);

			// Main
			ReadOnlyCollection<AreaInfo> mainAreas = DalnomexDataManager.GetMaster().GetAreas(AreaType.NORMAL);
			mapController.GetIcon(QuestTopIconType.MAIN).Reset();
			List<CampaignInfo> mainCampaigns = null;
			// Uses the campaigns of the first normal area whose conditions pass and whose lookup
			// is not null. An empty list also stops the search.
			for (int i = 0; i < mainAreas.Count; i++)
			{
				if (DalnomexConditionUtility.CheckCondition(mainAreas[i].conditions))
				{
					mainCampaigns = DalnomexDataManager.GetMaster().GetCampaignInfo(mainAreas[i].areaId);
					if (mainCampaigns != null) break;
				}
			}
			mapController.GetIcon(QuestTopIconType.MAIN).Setup(false, mainCampaigns);
			SetupApeealGachaTicket();

			mapController.Enable();
			busy = false;

			// The icons are already set up and busy is cleared before the background is ready;
			// only the tutorial and the back-key binding wait for it.
			yield return new WaitUntil(() => isReadyBG);

			// チュートリアル開始
			if (!DalnomexDataManager.GetUser().IsClearTutorial())
			{
				PlayMainTutorial();
				mapController.Disable();
			}
			else
			{
				DalnomexAndroidBackKey.CreateKeyBindObjectHome(gameObject, manager, 90);
			}
		}

		public string GetNewAreaId(QuestTopIconType type)
		{
			// Returns the first area of the icon's type that has a new normal-difficulty stage, or
			// null when there is none.
			ReadOnlyCollection<AreaInfo> areas = DalnomexDataManager.GetMaster().GetAreas(GetAreaType(type), GetAreaDisplayType(type));
			foreach (AreaInfo area in areas)
			{
				if (DalnomexDataManager.GetUser().GetUserArea(area.areaId).HasNewStage(Difficulty.NORMAL))
				{
					return area.areaId;
				}
			}

			return null;
		}

		private AreaType GetAreaType(QuestTopIconType type)
		{
			switch (type)
			{
				case QuestTopIconType.DAILY:
				case QuestTopIconType.EVENT:
					return AreaType.EVENT;

				case QuestTopIconType.MAIN:
					return AreaType.NORMAL;

				case QuestTopIconType.ENDCONTENT:
					return AreaType.EC;

				case QuestTopIconType.TOWER:
					return AreaType.TOWER;
			}

			// Any icon type without a case is treated as a normal area.
			return AreaType.NORMAL;
		}

		private AreaEventDisplayType? GetAreaDisplayType(QuestTopIconType type)
		{
			switch (type)
			{
				case QuestTopIconType.EVENT:
					return AreaEventDisplayType.EVENT;

				case QuestTopIconType.DAILY:
					return AreaEventDisplayType.DAILY;
			}

			// Null for non-event icons, so GetAreas is called without a display type filter.
			return null;
		}

		protected override void OnHomeEnableComplete()
		{
			SoundManager.PlayAssetVoice(DalnomexDataManager.GetMaster().GetSituationVoice(VoiceSituationType.AREA_LIST));
		}

		protected override IEnumerator OnHomeDisableStartCoroutine()
		{
			if (!DalnomexDataManager.GetUser().IsClearTutorial())
			{
				EndMainTutorial();
			}

			return base.OnHomeDisableStartCoroutine();
		}

		/// <summary>
		/// The daily call passes no events, so only the event call can set the bird view.
		/// </summary>
		private void SetupEventIcon(ReadOnlyCollection<AreaInfo> areas, AreaEventDisplayType eventType, List<EventSummaryInfo> events = null)
		{
			QuestTopIconType iconType = QuestTopIconType.EVENT;
			if (eventType == AreaEventDisplayType.DAILY)
			{
				iconType = QuestTopIconType.DAILY;
			}

			mapController.GetIcon(iconType).Reset();
			List<CampaignInfo> campaigns = null;
			bool hasIcon = false;
			ulong end = 0;
			AreaInfo targetArea = null;

			for (int i = 0; i < areas.Count; i++)
			{
				// An area counts only when its display type matches and both its conditions and
				// its event term pass. Each such area turns the icon on.
				if (areas[i].eventOption != null && areas[i].eventOption.displayType == eventType)
				{
					if (DalnomexConditionUtility.CheckCondition(areas[i].conditions) && areas[i].CheckEventTermCondition())
					{
						hasIcon = true;
						if (campaigns == null)
						{
							List<CampaignInfo> _campaigns = DalnomexDataManager.GetMaster().GetCampaignInfo(areas[i].areaId);
							if (_campaigns != null && _campaigns.Count > 0) campaigns = _campaigns;
						}

						ulong _end = GetTermEnd(areas[i]);
						// Keeps the earliest end, and the first match always wins while end is 0.
						// A matching area with no end time (0) replaces the current pick, and the
						// next area then wins because end is 0 again. For example, ends of 500, 0
						// and 300 finish on the 300 area.
						if (end == 0 || _end < end)
						{
							end = _end;
							targetArea = areas[i];
						}
					}
				}
			}

			// The bird view is set only after the reward area's normal stages are all cleared.
			if (events != null && events.Count > 0 && !isSetUpApeealGachaTicket())
			{
				mapController.GetIcon(QuestTopIconType.EVENT).SetBirdView(events);
			}

			mapController.GetIcon(iconType).Setup(!hasIcon, campaigns, targetArea, end);
		}

        /// <summary>
        /// 初回クリックで報酬を付加する
        /// </summary>
        private void SetupApeealGachaTicket()
        {
            // 報酬付きはメイン_第1章だけにしたいので階層周りを調べてみる本当はやりたくない…
            List<AreaInfo> mainAreas = new List<AreaInfo>(DalnomexDataManager.GetMaster().GetAreas(AreaType.NORMAL));
            // 指定したエリアの階層を見る
            string areaId = mainAreas[AREA_SEQUENCE_MAIN_001S].areaId;
            // 1章のエリアIDで報酬がついているエリアを指定
            if (!DalnomexDataManager.GetUser().GetUserArea(areaId).IsAllClear(Difficulty.NORMAL))
            {
                // 報酬内容を取得
                Dalnomex.Api.RewardNormalResponseData reward = DalnomexDataManager.GetMaster().GetAreaInfo(areaId).
                    GetClearReward(Difficulty.NORMAL).normal;

                // 報酬もアイテムのみ考慮
                if (reward.item != null && reward.item.Length > 0)
                {
                    // Only the first item reward is used for the badge; other reward kinds show
                    // nothing.
                    RewardNormalItemResponseData item = reward.item[0];
                    string imgName = DalnomexResourceDefine.Image.GetItemIcon(item.item_id);
                    mapController.GetIcon(QuestTopIconType.MAIN).SetupFitstClearReward(imgName);   
                }
            }
            else
            {
                // Null clears the badge once the area is fully cleared on normal.
                mapController.GetIcon(QuestTopIconType.MAIN).SetupFitstClearReward(null);   
            }
        }

        //イベント用に画面処理条件を追加
        private bool isSetUpApeealGachaTicket()
        {
            // 報酬付きはメイン_第1章だけにしたいので階層周りを調べてみる本当はやりたくない…
            List<AreaInfo> mainAreas = new List<AreaInfo>(DalnomexDataManager.GetMaster().GetAreas(AreaType.NORMAL));
            // 指定したエリアの階層を見る
            string areaId = mainAreas[AREA_SEQUENCE_MAIN_001S].areaId;
            // 1章のエリアIDで報酬がついているエリアを指定
            if (!DalnomexDataManager.GetUser().GetUserArea(areaId).IsAllClear(Difficulty.NORMAL))
            {
                // True while the reward area still has normal stages to clear. SetupEventIcon
                // holds back the event bird view while this is true.
                return true;
            }
            else
            {
                return false;
            }
        }

        protected override void OnHomeDisableComplete()
		{
			mapController.Disable();
		}

		/// <summary>
		/// The end-content branch returns before the sound, because its coroutine does its own
		/// screen switch after a network call.
		/// </summary>
		public void OnTapIcon(QuestTopIconType iconType)
		{
			if (busy)
			{
				return;
			}
			busy = true;

			switch (iconType)
			{
				// メインエリア
				case QuestTopIconType.MAIN:
					QuestSelectParameter questParameter = new QuestSelectParameter(SelectState.AREA, new SelectQuestDto());
					manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.QUEST_SELECT, questParameter);
					break;

				// デイリーエリア
				case QuestTopIconType.DAILY:
					QuestSelectParameter daily = new QuestSelectParameter(SelectState.AREA, new SelectQuestDto());
					// Same screen as the main icon, but filtered to daily event areas.
					daily.SetTargetAreaType(AreaType.EVENT, AreaEventDisplayType.DAILY);
					manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.QUEST_SELECT, daily);
					break;

				// イベントエリア
				case QuestTopIconType.EVENT:
					BattleSetting.BattleSettingParameter eventParameter = new BattleSetting.BattleSettingParameter(BattleSetting.SelectState.AREA, new BattleSetting.BattleSettingDto());
					manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.EVENT_SETTING, eventParameter);
					break;

				// エンドコンテンツ
				case QuestTopIconType.ENDCONTENT:
					StartCoroutine(OnTapEndContent());
					return;

				// 塔エリア
				case QuestTopIconType.TOWER:
					// Passes the tower chosen during enable; the value is null if no tower was
					// enabled.
					TowerHelper.TrySwitchTowerTop(manager, currentTowerId);
					break;
			}

			SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);
		}

		private IEnumerator OnTapEndContent()
		{
			// The callback accepts every response; the result is read from the connection's fields
			// after it finishes.
			EndContentTopConnection conn = new EndContentTopConnection(
				(topDto, progressDto) =>
				{
					return true;
				});
			yield return conn;

			// A forced story with content plays first, and its rewards are passed on to the
			// end-content top through OnECStoryEnd. Any other outcome, failure included, goes
			// straight to the end-content top.
			if (conn.IsSuccess && conn._forceStoryDto != null && !string.IsNullOrEmpty(conn._forceStoryDto.content))
			{
				var sdp = new ScriptDisplayParameter();
				sdp.Type = StoryType.OTHER;
				sdp.ScriptText = conn._forceStoryDto.content;
				sdp.OnScriptEndWithRewards = OnECStoryEnd;
			    sdp.rewards = conn._forceStoryDto.first_time_rewards;
                manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.STORY_VIEW, sdp);
			}
			else
			{
				manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.END_CONTENT_TOP);
			}
		}

		private void OnECStoryEnd(bool success, RewardDto reward)
		{
			manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.END_CONTENT_TOP, new EndContent.EndContentTopParameter(reward));
		}

		/// <summary>
		/// AreaInfoから終了時刻を取得
		/// </summary>
		/// <param name="area">エリア</param>
		/// <returns>終了時刻(無ければ0)</returns>
		private ulong GetTermEnd(AreaInfo area)
		{
			// Returns the later of the first time condition's end and the current guerrilla term's
			// end, with 0 for a missing part. For example, 1000 and 1200 give 1200, and a null
			// area gives 0.
			if (area == null)
			{
				return 0;
			}

			ulong campaignEnd = 0;
			ulong eventEnd = 0;
			if (DalnomexConditionUtility.HasTimeCondition(area.conditions))
			{
				campaignEnd = area.conditions.time[ 0 ].end;
			}
			if (area.hasEventTermCondition)
			{
				AreaEventGuerrillaTimeInfo termInfo = area.eventOption.guerrilla.GetCurrentTerm();
				if (termInfo != null)
				{
					eventEnd = termInfo.end;
				}
			}

			return campaignEnd > eventEnd ? campaignEnd : eventEnd;
		}

		private void OnClickHelp()
		{
			// Flicks and the help display action are turned off while the window is open;
			// OnCloseHelp turns them back on.
			MonoBehaviourSingleton<InputManager>.Instance.flickEnable = false;
			if ( manager.ui.help.EnableDisplayAction != null )
			{
				manager.ui.help.EnableDisplayAction( false );
			}
			HelpWindow helpWindow = HelpWindow.OpenWindow(manager.gameObject, HelpWindow.HelpCategory.DETAIL, HELP_CAPTURE_QUEST_SUBPATH);
			helpWindow.OnCloseWindow = OnCloseHelp;
		}

		private void OnCloseHelp()
		{
			MonoBehaviourSingleton<InputManager>.Instance.flickEnable = true;
			if (manager.ui.help.EnableDisplayAction != null)
			{
				manager.ui.help.EnableDisplayAction(true);
			}
		}

		private ulong GetTermEnd(TowerInfo tower)
		{
			if (tower == null)
			{
				return 0;
			}

			ulong areaEnd = GetTermEnd(DalnomexDataManager.GetMaster().GetAreaInfo(tower.areaId));
			// Returns the later of the tower's own termEnd and its area's end from the AreaInfo
			// overload.
			return areaEnd > tower.termEnd ? areaEnd : tower.termEnd;
		}

		/// <summary>
		/// チュートリアル開始
		/// </summary>
		private void PlayMainTutorial()
		{
			QuestTopIcon icon = mapController.GetIcon(QuestTopIconType.MAIN);
			TutorialInfoController controller = manager.TutorialManager.GetTutorialController();

			Transform markTrans = controller.Highlight.MaskTransform;
			markTrans.position = icon.transform.position;
			Vector3 position = markTrans.localPosition;
			// The mask is placed on the main icon. The highlight is shifted down and drawn
			// slightly larger than the icon texture, with an up arrow, and the outside collider is
			// turned on.
			Vector3 markPosition = new Vector3(position.x, position.y - 22, position.z);
			Vector2 size = icon.GetTextureSize();

			controller.OpenController(() =>
			{
				controller.OpenHighlight(((int)size.x + 4), ((int)size.y + 44), markPosition, TutorialHighlight.ArrowType.LARGE, TutorialHighlight.ArrowDirection.UP);
				controller.SetActiveHighlightOutsideCollider(true);
			});
		}

		/// <summary>
		/// チュートリアル終了
		/// </summary>
		private void EndMainTutorial()
		{
			// Called when the screen is disabled during the tutorial, to remove the highlight
			// opened by PlayMainTutorial.
			manager.TutorialManager.GetTutorialController().HideController();
		}
	}
}
