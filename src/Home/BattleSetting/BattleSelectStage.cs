/*
 * Lists the stages of the area chosen earlier on the battle setting screen and sends the chosen
 * stage on. SetupStart resets the difficulty to NORMAL and sets the margins. It loads the stage
 * lists for each difficulty in SetupStageInfo, waits for the area banner in SetupAreaModule, and
 * builds the cells from normalStages. The show sequence clears busy and shows a notice if there
 * are no stages. A click checks the stage, the area and, for quests, stamina before passing the
 * selection to the display. The explicit IBattleSettingContent members forward to the inherited
 * busy, locked and MoveContent.
 */
namespace Home.BattleSetting
{
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using TalsaRa;
	using DG.Tweening;
	using Network;
	using GameEnum;
	using Home.Quest;

	public class BattleSelectStage : BattleSettingContentBase, IBattleSettingContent
	{
		protected const int LIST_TOP_MARGIN = 260;
		protected const int LIST_BOTTOM_MARGIN = 230;
		protected const int CELL_COUNT  = 10;

		[SerializeField]
		protected BattleStageRealCell stagePrefab = null;

		[SerializeField]
		protected TextureAssetLoader areaBackground = null;

		[SerializeField]
		protected UILabel areaName = null;

		[SerializeField]
		protected UISprite areaSubTitleBase = null;

		[SerializeField]
		protected UILabel areaSubTitle = null;

		/// <summary>
		/// 今回表示するステージ情報.
		/// </summary>
		protected List<ListVirtualCellBase> virtualStages;

		protected readonly string TIME_FORMAT = "yyyy/MM/dd HH:mm";
		/// <summary>
		/// This UV rect shows the full width of the background texture and a horizontal band from
		/// 40% to 60% of its height.
		/// </summary>
		protected readonly Rect AREA_BG_RECT = new Rect(0f, 0.4f, 1f, 0.2f);

		/// <summary>
		/// SetupStageInfo clears and refills these lists; hardStages and hellStages stay empty
		/// unless the area allows those difficulties.
		/// </summary>
		protected List<StageInfo> normalStages = new List<StageInfo>();
		protected List<StageInfo> hardStages   = new List<StageInfo>();
		protected List<StageInfo> hellStages   = new List<StageInfo>();

		protected Difficulty currentDifficulty;

		/// <summary>
		/// 現在の選択状態を返す.
		/// </summary>
		public override SelectState selectState {
			get { return SelectState.STAGE; }
		}

		public override string commonTitle
		{
			get { return Localize.Get("ui.header_title.quest_stage"); }
		}

		protected override bool IsActionEnabled
		{
			// Adds isTutorial to the usual busy and locked checks, so clicks are blocked while it
			// is set.
			get { return !this.busy && !this.locked && !isTutorial;}
		}

		protected bool isTutorial;

		public override IEnumerator SetupStart()
		{
			SetBusy(true);

			// Every setup starts at NORMAL, and each virtual cell takes this difficulty.
			this.currentDifficulty = Difficulty.NORMAL;
			battleSettingDisplay.ClearReturnType();

			ListAreaSizeChanger margins = new ListAreaSizeChanger(LIST_TOP_MARGIN, LIST_BOTTOM_MARGIN);
			margins.ApplyTo(listArea);

			// 選択されているクエスト情報を取得
			SetupStageInfo();


			// Area情報の背景等の情報を調整する
			yield return StartCoroutine(SetupAreaModule());
			
			// セル要素構築
			yield return StartCoroutine(SetStageList(normalStages));
		}

		public override void EndTaskStart()
		{
			SetBusy(true);
			if (!DalnomexDataManager.GetUser().tutorial.isCleared)
			{
				TutorialController.HideController();
			}
			
			listArea.ListClear();
			battleSettingDisplay.GetNotiController().Hide();
		}

		/// <summary>
		/// 選択しているステージに対してのエリアUIをおいとく.
		/// </summary>
		/// <returns>The area module.</returns>
		protected IEnumerator SetupAreaModule()
		{
			AreaInfo area = DalnomexDataManager.GetMaster().GetAreaInfo(battleSettingDisplay.selectedAreaId);

			// The crop rect is applied in the load callback, and the WaitUntil below holds setup
			// until loading stops.
			areaBackground.LoadAsset(area.background, (success) =>
			{
				areaBackground.texture.uvRect = AREA_BG_RECT;
			});
			areaName.text = area.name;
			areaSubTitle.text = area.subTitle;

			areaSubTitle.MakePixelPerfect();
			// The subtitle base grows with the text; a printed width of 212.4 rounds to 212 and
			// gives an anchor offset of 262.
			areaSubTitleBase.rightAnchor.absolute = Mathf.RoundToInt(areaSubTitle.printedSize.x) + 50;
			areaSubTitle.ResetAndUpdateAnchors();

			yield return new WaitUntil(() => !areaBackground.isLoading);
		}

		/// <summary>
		/// ステージ一覧の初期化設定を行う.
		/// </summary>
		protected void SetupStageInfo() {
			normalStages.Clear();
			hardStages.Clear();
			hellStages.Clear();

			UserAreaInfo areaStatus = DalnomexDataManager.GetUser().GetUserArea(battleSettingDisplay.selectedAreaId);
			// Without a user area record, all three lists stay empty, so the list is built with no
			// cells and the notice appears.
			if (areaStatus == null) {
				Debug.LogError("AreaStatus not found. "+battleSettingDisplay.selectedAreaId);
				return;
			}

			// 挑戦可能なクエスト
			normalStages = DalnomexDataManager.GetMaster().GetStages(battleSettingDisplay.selectedAreaId, Difficulty.NORMAL);
			
			// 挑戦可能な難易度の確認
			if (!areaStatus.detail.IsChallengeable(Difficulty.HARD)) return;
			hardStages = DalnomexDataManager.GetMaster().GetStages(battleSettingDisplay.selectedAreaId, Difficulty.HARD);
			
			// このエリアへのハードで挑戦可能な場合、HELLへのクエストを取得
			if (areaStatus.detail.IsChallengeable(Difficulty.HELL)) {
				hellStages = DalnomexDataManager.GetMaster().GetStages(battleSettingDisplay.selectedAreaId, Difficulty.HELL);
			}
		}
		
		/// <summary>
		/// ステージ情報からListを構築する.
		/// </summary>
		/// <param name="stageInfos">Stage informations.</param>
		protected IEnumerator SetStageList(List<StageInfo> stageInfos)
		{
			listArea.ListClear();
			battleSettingDisplay.GetNotiController().Hide();

			int lastChallengeIndex = SetStageCells(stageInfos);

			// Cell数量に応じてサイズ指定して配置直す
			listArea.SetVirtualCellList(virtualStages);
			listArea.SortUpdate();
			listArea.SetInitialize();

			// 初期化勝手にかかるくさいから，現在選択しているものに合わせて移動
			listArea.SetInitialize(CorrectRate(lastChallengeIndex, virtualStages.Count, 140f));
			yield break;
		}

		protected virtual int SetStageCells(List<StageInfo> stageInfos) {
			// Stage Cell Instanciate
			for (int i = 0; i < CELL_COUNT; ++i)
			{
				listArea.CellAdd(BattleStageRealCell.Create(stagePrefab, OnClickStageCell));
			}

			// StageInfo to BattleStageVirtualCell
			virtualStages = new List<ListVirtualCellBase>();
			
			int lastChallengeIndex = -1; // 0起算
			int cnt = 0;
			// The loop runs backwards like the area list, so the last stage in master order is
			// shown first, and lastChallengeIndex marks the first stage in display order whose
			// conditions pass.
			for(int i = stageInfos.Count-1; i >= 0; --i) {

				if (lastChallengeIndex < 0 && DalnomexConditionUtility.CheckCondition(stageInfos[i].conditions)) {
					lastChallengeIndex = virtualStages.Count;
				}
				
				// Each cell holds the master stage, the user's record for that stage and the
				// current difficulty.
				virtualStages.Add(new BattleStageVirtualCell(cnt, stageInfos[i], DalnomexDataManager.GetUser().GetUserStage(stageInfos[i].stageId), currentDifficulty));
				++cnt;
			}

			return lastChallengeIndex;
		}

		/// <summary>
		/// コンテンツ切り替え用のアニメーションを返す.
		/// </summary>
		public override Sequence GetContentShowSequence()
		{
			Sequence seq = DalnomexCommonAnimation.CommonTransition.FadeIn(this.panel)
				.Append(DalnomexCommonAnimation.CommonTransition.FadeSlideIn(GetCellWidgets()));

			seq.AppendCallback(() => 
			                   {
				// 表示するステージがなければウィンドウ表示
				if (virtualStages.Count == 0)
				{
					battleSettingDisplay.GetNotiController().Show(this.selectState);
				}
				SetBusy(false);
			});

			return seq;
		}

		protected virtual void OnClickStageCell(BattleStageVirtualCell cell)
		{
			if (!IsActionEnabled)
			{
				return;
			}

			AreaInfo info = cell.stage.area;

			// The stage lock is checked first and the area lock second; in both cases only tower
			// areas with a failed time condition show the expired window.
			if (!cell.userStage.isChallengeable)
			{
				if (info.type == AreaType.TOWER)
				{
					if (!DalnomexConditionUtility.CheckCondition(cell.stage.conditions.time))
					{
						ShowExpiredStageWindow();
					}
				}
				return;
			}

			// 期限切れの場合出す
			if (!info.IsChallengeable())
			{
				if (info.type == AreaType.TOWER)
				{
					if (!DalnomexConditionUtility.CheckCondition(info.conditions.time))
					{
						ShowExpiredStageWindow();
					}
				}
				
				return;
			}
			
			// 通常クエストの場合はスタミナチェックを行う
			if (cell.stage.mode.type == GameEnum.StageMode.QUEST)
			{
				int consumptionStamina = cell.stage.consumptionStamina;
				if (consumptionStamina > DalnomexDataManager.GetUser().lifeCount)
				{
					//スタミナ不足のウィンドウを表示
					QuestShortStaminaWindow window = QuestShortStaminaWindow.Create(base.gameObject, consumptionStamina);
					window.AddWindowButton(DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE, window.Close);
					window.Open();
					return;
				}
				
				// Busy is set before the hand-off so further taps are ignored while the display
				// moves on.
				SetBusy(true);
				SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);
				battleSettingDisplay.SelectStage(cell.stage.stageId, cell.difficulty);
			}
			else
			{
				// Modes other than quest skip the stamina check and pass the whole stage to
				// SelectStageStory.
				SetBusy(true);
				SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);
				battleSettingDisplay.SelectStageStory(cell.stage, cell.difficulty);
			}
		}

		void IBattleSettingContent.MoveContent(bool center)
		{
			MoveContent(center);
		}

		bool IBattleSettingContent.busy
		{
			get { return this.busy; }
		}

		bool IBattleSettingContent.locked
		{
			get { return this.locked; }
		}
	}
}
