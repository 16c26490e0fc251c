/*
 * Builds the tower floor-selection screen as one stage of the battle-setting flow. OnStart caches
 * the parent TowerSettingDisplay and wires the header buttons. SetupStart then loads the tower's
 * stage lists, fills the header labels and fills the scrolling list. rootDisplay is assigned only
 * in OnStart, so every other member except commonHelp relies on it having run. During the
 * challenge period the list holds one virtual cell per normal stage in reverse order; outside it,
 * the list holds the result-reward view. Each click handler checks IsActionEnabled, then sets busy
 * before handing the choice to rootDisplay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TalsaRa;
using DG.Tweening;
using Home.Gacha;
using Home.Event;

namespace Home.Tower
{
	public class TowerFloorContent : BattleSetting.BattleSelectStage {

		protected const int FLOORLIST_TOP_MARGIN = 320;

		[SerializeField]     private TowerFloorRealCell floorPrefab;
		[SerializeField] private UILabel towerName;
		[SerializeField] private UILabel totalRank;
		[SerializeField] private UILabel totalScore;
		[SerializeField] private UISprite totalScoreLabel;
		[SerializeField] private UILabel term;
		[SerializeField] private UILabel remain;

		[SerializeField] private DalnomexButtonBase rankingBtn;
		[SerializeField] private DalnomexButtonBase rewardBtn;
		[SerializeField] private DalnomexButtonBase howtoBtn;

		[SerializeField] private TowerRewardRealCell rewardPrefab;


		private TowerSettingDisplay rootDisplay;

		public override BattleSetting.SelectState selectState { get { return BattleSetting.SelectState.STAGE; } }
		public override Action OnClickBackButton { get { return _OnClickBackButton; } }

		public override string commonTitle { get { return Localize.Get ("ui.header_title.tower_floor"); } }
		/// <summary>
		/// The plain tower key is returned when rootDisplay is not yet set or the tower is not a
		/// big-boss tower.
		/// </summary>
		public override string commonHelp {
			get { 
				if (rootDisplay != null && rootDisplay.isBigBossTower) {
					return "bb_tower_help";
				}
				return "tower_help"; 
			}
		}

		public override Action OnStartAction { get { return ShowTutorialPopup; } }

		protected override void OnStart ()
		{
			// The cast yields null if the parent display is not a TowerSettingDisplay.
			rootDisplay = battleSettingDisplay as TowerSettingDisplay;

			rankingBtn.onClick = OnClickRankingBtn;
			rewardBtn.onClick = OnClickRewardBtn;
			howtoBtn.onClick = OnClickHowtoBtn;
		}

		public override IEnumerator SetupStart ()
		{
			// Busy stays set until the callback at the end of GetContentShowSequence clears it.
			SetBusy (true);

			// Tower floors use NORMAL here, and SetFloorCells copies currentDifficulty into every
			// floor cell it creates.
			currentDifficulty = GameEnum.Difficulty.NORMAL;
			rootDisplay.ClearReturnType ();

			var listAreaSizeChanger = new ListAreaSizeChanger(FLOORLIST_TOP_MARGIN, 230f);
			listAreaSizeChanger.ApplyTo(listArea);

			// タワー情報の更新
			SetupFloorInfo ();

			// タワーの情報をセットアップ
			SetupTowerModule ();

			// フロアリスト表示
			yield return null;
			// Only the normal list is shown, even when SetupFloorInfo also loaded hard or hell
			// stages.
			yield return StartCoroutine (SetFloorList (normalStages));
		}

		/// <summary>
		/// Reloads the three stage lists for the selected tower's area. The lists are cleared
		/// first, so if the tower master or the user's area status is missing, an error is logged
		/// and all three stay empty. Hard stages load only when hard is challengeable, and hell
		/// stages only when hard and hell both are.
		/// </summary>
		private void SetupFloorInfo()
		{
			normalStages.Clear ();
			hardStages.Clear ();
			hellStages.Clear ();

			var tower = DalnomexDataManager.GetMaster ().GetTowerInfo (rootDisplay.selectedTowerId);
			if (tower == null) {
				Debug.LogError ("TowerMaster not found. " + rootDisplay.selectedTowerId);
				return;
			}
			var status = DalnomexDataManager.GetUser ().GetUserArea (tower.areaId);
			if (status == null) {
				Debug.LogError ("TowerAreaStatus not found. " + tower.areaId);
				return;
			}
			normalStages = DalnomexDataManager.GetMaster ().GetStages (tower.areaId, GameEnum.Difficulty.NORMAL);
			if (status.detail.IsChallengeable (GameEnum.Difficulty.HARD)) {
				hardStages = DalnomexDataManager.GetMaster ().GetStages (tower.areaId, GameEnum.Difficulty.HARD);
				if (status.detail.IsChallengeable (GameEnum.Difficulty.HELL)) {
					hellStages = DalnomexDataManager.GetMaster ().GetStages (tower.areaId, GameEnum.Difficulty.HELL);
				}
			}
		}

	    /// <summary>
	    /// Fills the header with the area name, total rank, total score, term and remaining time.
	    /// Each label is made pixel-perfect after its text changes, and the score sprite then
	    /// re-anchors against the resized score label.
	    /// </summary>
	    private void SetupTowerModule()
		{
			var area = DalnomexDataManager.GetMaster().GetAreaInfo (rootDisplay.selectedAreaId);
			towerName.text = area.name;
			towerName.MakePixelPerfect();

			// A rank below 1 is shown as a dash, so 0 gives "-" and 12 gives "12".
			if (rootDisplay.totalRank < 1) {
				totalRank.text = "-";
			} else {
				totalRank.text = (rootDisplay.totalRank).ToString();
			}
			totalRank.MakePixelPerfect();

			totalScore.text = Localize.Get("tower.score.value", rootDisplay.totalScore);
			totalScore.MakePixelPerfect();
			totalScoreLabel.ResetAndUpdateAnchors();

			var tower = DalnomexDataManager.GetMaster().GetTowerInfo(rootDisplay.selectedTowerId);
			var termStartStr = string.Empty;
			var termEndStr = string.Empty;
			// A zero start or end time leaves that side of the term string empty. Otherwise the
			// Unix time is converted to JST and formatted with TIME_FORMAT.
			if(tower.termStart != 0) {
				termStartStr = TimeUtility.ChangeDateTimeToString(TIME_FORMAT, TimeUtility.ConvertUnixToJST(tower.termStart));
			}
			if(tower.termEnd != 0) {
				termEndStr = TimeUtility.ChangeDateTimeToString(TIME_FORMAT, TimeUtility.ConvertUnixToJST(tower.termEnd));
			}
			term.text = Localize.Get ("home.quest_area.banner.term", termStartStr, termEndStr);
			term.MakePixelPerfect();
			remain.text = GetRemaindTimeStr(tower.termEnd);
			remain.MakePixelPerfect ();
		}

		/// <summary>
		/// Returns the expired message outside the challenge period or when no end time is set.
		/// Otherwise it compares JST calendar dates, not clock times. An end date three days after
		/// today gives the count label with 3, and an end that IsToday accepts gives the last-day
		/// label.
		/// </summary>
		public string GetRemaindTimeStr(ulong finishedTime)
		{
			if (!rootDisplay.IsChallengingPeriod || finishedTime == 0) {
				return Localize.Get("tower.expire_term.message");
			}

			var finishedDate = TimeUtility.ConvertUnixToJST(finishedTime);
			var today = TimeUtility.ConvertUnixToJST(DalnomexDataManager.GetTimeInfo().Now);
			if (!DalnomexDataManager.GetTimeInfo().IsToday(finishedDate)) {
				return Localize.Get("tower.floor.term_limit.label", (finishedDate.Date - today.Date).Days);
			}
			return Localize.Get ("tower.floor.term_limit_last.label");
		}

		/// <summary>
		/// Returns the time left until finishedTime in the units of Now. The result is clamped to 0
		/// so the unsigned subtraction cannot wrap: with Now 1000, an end of 1500 gives 500 and an
		/// end of 900 gives 0.
		/// </summary>
		public ulong GetRemaindTime(ulong finishedTime)
		{
			ulong nowTime = DalnomexDataManager.GetTimeInfo().Now;
			if(nowTime >= finishedTime) {
				return 0;
			}
			return finishedTime - nowTime;
		}

		/// <summary>
		/// Clears the list and hides the notice, then builds either the floor cells or the reward
		/// cell. lastChallengeIndex is the virtual index to position the list at: the index from
		/// SetFloorCells, or 0 for the reward view. SetInitialize runs once plainly, then again
		/// with the value CorrectRate derives from that index, the cell count and 140, which is the
		/// floor cell height in TowerFloorVirtualCell.
		/// </summary>
		private IEnumerator SetFloorList (List<Network.StageInfo> stageinfos)
		{
			listArea.ListClear ();
			rootDisplay.GetNotiController().Hide();

			int lastChallengeIndex = -1;

			if (rootDisplay.IsChallengingPeriod) {
				lastChallengeIndex = SetFloorCells (stageinfos);
			} else {
				lastChallengeIndex = 0;
				SetResultReward();
			}

			listArea.SetVirtualCellList(virtualStages);
			listArea.SortUpdate();
			listArea.SetInitialize ();
			listArea.SetInitialize (CorrectRate (lastChallengeIndex, virtualStages.Count, 140f, true));
			yield break;
		}

		/// <summary>
		/// Adds ten real cells for the list to display with, then one virtual cell per stage in
		/// reverse order, so the last stage comes first. The returned index is the first reversed
		/// position whose conditions pass, overridden by the position of the stage matching
		/// selectedStageId when one is set. It stays -1 when neither matches. With stages A, B, C
		/// where only A and B pass, the list is C, B, A and the result is 1.
		/// </summary>
		private int SetFloorCells(List<Network.StageInfo> stageinfos)
		{
			for (int i = 0; i != 10; ++i) {
				listArea.CellAdd (TowerFloorRealCell.Create (floorPrefab, OnClickFloorCell, OnClickFloorInfoBtn));
			}

			virtualStages = new List<ListVirtualCellBase>();
			int initIndex = -1;
			int index = 0;
			for (int i = stageinfos.Count - 1; i >= 0; --i) {
				if (initIndex < 0 && DalnomexConditionUtility.CheckCondition (stageinfos [i].conditions)) {
					initIndex = virtualStages.Count;
				}
				if (!string.IsNullOrEmpty (rootDisplay.selectedStageId) && stageinfos [i].stageId == rootDisplay.selectedStageId) {
					initIndex = virtualStages.Count;
				}
				// index counts in list order, so index 0 is the last entry of stageinfos.
				virtualStages.Add (new TowerFloorVirtualCell (index, stageinfos [i], DalnomexDataManager.GetUser().GetUserStage(stageinfos [i].stageId), currentDifficulty));
				index++;
			}

			return initIndex;
		}

		/// <summary>
		/// Outside the challenge period the list gets one real reward cell and at most one virtual
		/// cell. With no resultReward the virtual list stays empty, so the show sequence displays
		/// the notice.
		/// </summary>
		private void SetResultReward()
		{
			listArea.CellAdd (TowerRewardRealCell.Create (rewardPrefab));
			virtualStages = new List<ListVirtualCellBase> ();
			if (rootDisplay.resultReward != null) {
				virtualStages.Add(new TowerRewardVirtualCell(0, rootDisplay.resultReward, true));
			}
		}

		/// <summary>
		/// Fades in the panel, then slides in the cell widgets. The final callback shows the notice
		/// when the list is empty, as EXPIRED outside the challenge period and as STAGE otherwise,
		/// then clears busy.
		/// </summary>
		public override Sequence GetContentShowSequence ()
		{
			var sequence = DalnomexCommonAnimation.CommonTransition.FadeIn(this.panel);
			sequence.Append(DalnomexCommonAnimation.CommonTransition.FadeSlideIn(GetCellWidgets()));
			sequence.AppendCallback(() => {
				if (virtualStages.Count == 0) {
					var state = selectState;
					if (!rootDisplay.IsChallengingPeriod) {
						state = BattleSetting.SelectState.EXPIRED;
					}
					rootDisplay.GetNotiController().Show(state);
				}
				SetBusy(false);
			});
			return sequence;
		}			

		/// <summary>
		/// Checks the user stage first, then the area. A locked stage or area just returns, and the
		/// expired window appears only for a tower area whose time condition fails. Quest stages
		/// also need enough stamina: with a cost of 10, a lifeCount of 8 opens the short-stamina
		/// window and a lifeCount of 10 selects the floor. Non-quest stages go to the story
		/// selection.
		/// </summary>
		private void OnClickFloorCell(TowerFloorVirtualCell cell)
		{
			if (!IsActionEnabled) return;

			var area = cell.stage.area;
			if(!cell.userStage.isChallengeable) {
				if(area.type == GameEnum.AreaType.TOWER && !DalnomexConditionUtility.CheckCondition(cell.stage.conditions.time)) {
					ShowExpiredStageWindow ();
				}
				return;
			}

			if (!area.IsChallengeable ()) {
				if(area.type == GameEnum.AreaType.TOWER && !DalnomexConditionUtility.CheckCondition(area.conditions.time)) {
					ShowExpiredStageWindow ();
				}
				return;
			}

			if (cell.stage.mode.type == GameEnum.StageMode.QUEST) {
				var cost = cell.stage.consumptionStamina;
				if(cost > DalnomexDataManager.GetUser().lifeCount) {
					var window = Quest.QuestShortStaminaWindow.Create(this.gameObject, cost);
					window.AddWindowButton(DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE, () => window.Close());
				    window.Open();
				} else {
					SelectFloor(cell.stage, cell.difficulty);
				}
			} else {
				SelectStory(cell.stage, cell.difficulty);
			}
		}

		private void OnClickFloorInfoBtn(TowerFloorVirtualCell cell)
		{
			if (!IsActionEnabled) return;
			SelectFloorInfo(cell.stage, cell.difficulty);
		}			

		private void OnClickRankingBtn()
		{
			if (!IsActionEnabled) return;
			SelectTotalRanking();
		}			

		private void OnClickRewardBtn()
		{
			if (!IsActionEnabled) return;
			SelectReward();
		}			

		private void OnClickHowtoBtn()
		{
			if (!IsActionEnabled) return;
			ShowHowtoWindow();
		}			

		/// <summary>
		/// Busy is set before returning to the quest top and is not cleared here.
		/// </summary>
		private void _OnClickBackButton()
		{
			if (!IsActionEnabled) return;
			SetBusy(true);
			rootDisplay.ReturnToQuestTop();
		}			

		/// <summary>
		/// Each Select method follows the same order: set busy, play the OK sound, then pass the
		/// choice to rootDisplay. None of them clears busy.
		/// </summary>
		private void SelectFloor(Network.StageInfo stage, GameEnum.Difficulty difficulty)
		{
			SetBusy(true);

			SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);
			rootDisplay.SelectStage(stage.stageId, difficulty);
		}			

		private void SelectStory(Network.StageInfo stage, GameEnum.Difficulty difficulty)
		{
			SetBusy(true);

			SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);
			rootDisplay.SelectStageStory(stage, difficulty);
		}

		private void SelectFloorInfo(Network.StageInfo stage, GameEnum.Difficulty difficulty)
		{
			SetBusy(true);

			SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);
			rootDisplay.SelectStageInfo(stage.stageId, difficulty, false);
		}

	    private void SelectTotalRanking()
		{
			SetBusy(true);

			SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);
			rootDisplay.SelectTotalRanking ();
		}

		private void SelectReward()
		{
			SetBusy(true);

			SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);
			rootDisplay.SelectReward();
		}			

		/// <summary>
		/// Marks the tutorial as showing and holds busy until the popup's close callback clears
		/// both.
		/// </summary>
		private void ShowTutorialPopup ()
		{
			isTutorial = true;
			SetBusy(true);
			rootDisplay.homeManager.popupTutorialController.Show (PopupTutorialType.TOWER, rootDisplay.tutorials, () => {
				isTutorial = false;
				SetBusy (false);
			});
		}			

		/// <summary>
		/// Uses the same popup controller with the how-to type. Busy is cleared in its callback,
		/// and isTutorial is left unchanged.
		/// </summary>
		private void ShowHowtoWindow ()
		{
			SetBusy(true);
			rootDisplay.homeManager.popupTutorialController.Show (PopupTutorialType.TOWER_HOWTO, rootDisplay.tutorials, () => {
				SetBusy (false);
			});
		}			
	}
}
