/*
 * Builds the scrolling list of quest areas for the battle setting screen and forwards the player's
 * choice. SetupStart sets the list margins, loads the areas for currentAreaType through
 * SetupAreaInfo, and then fills the list in SetAreaList. GetContentShowSequence fades the panel
 * and cells in, shows a notice if no area passed filtering, and clears busy. A click either opens
 * the expired window for an event area or passes the area id to the display. Because
 * currentAreaType is virtual, an override changes which areas SetupAreaInfo loads.
 */
namespace Home.BattleSetting
{
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using TalsaRa;
	using Network;
	using DG.Tweening;
	using GameEnum;
	using Home.Quest;
	
	/// <summary>
	/// バトル詳細画面でのクエスト一覧表示用のContent処理.
	/// </summary>
	public class BattleSelectArea : BattleSettingContentBase
	{
		/// <summary>
		/// Number of real cells added on every build, whatever the area count; the per-area data
		/// lives in the virtual cells instead.
		/// </summary>
		private const int CELL_COUNT  = 10;

		/// <summary>
		/// ScrollViewのMarginTop情報.
		/// 固定のcameraサイズのうえ，Slicedパーツ変更の都合で大分無理矢理だけど動的にサイズ変えてる．
		/// </summary>
		private const int TOP_MARGIN = 205;
		private const int BOTTOM_MARGIN = 236;

		[SerializeField]
		QuestSelectAreaRealCell areaPrefab = null;
		
		/// <summary>
		/// 今回表示するエリア情報.
		/// </summary>
		protected List<TalsaRa.ListVirtualCellBase> virtualAreas;
		protected System.Collections.ObjectModel.ReadOnlyCollection<AreaInfo> areas;

		/// <summary>
		/// 現在の選択状態を返す.
		/// </summary>
		public override SelectState selectState {
			get { return SelectState.AREA; }
		}

		public override string commonTitle {
			get { return Localize.Get("ui.header_title.quest_area"); }
		}

		public virtual AreaType currentAreaType
		{
			get { return AreaType.NORMAL; }
		}

		public virtual AreaEventDisplayType currentAreaEventType
		{
			get { return AreaEventDisplayType.EVENT; }
		}

		public override IEnumerator SetupStart()
		{
			// Busy stays set until the last callback of GetContentShowSequence, so the list is
			// built and animated before it takes clicks.
			SetBusy(true);

			ListAreaSizeChanger margins = new ListAreaSizeChanger(TOP_MARGIN, BOTTOM_MARGIN);
			margins.ApplyTo(listArea);

			// 選択されているクエスト情報を取得
			SetupAreaInfo();

			// Waits one frame between loading the area data and building the cells.
			yield return null;

			// セル要素構築
			yield return SetAreaList(areas);
		}

		public override void EndTaskStart()
		{
			SetBusy(true);
			if (!DalnomexDataManager.GetUser().tutorial.isCleared)
			{
				TutorialController.HideController();
			}

			// Clearing here lets the next SetupStart add its CELL_COUNT real cells to an empty
			// list.
			listArea.ListClear();
			battleSettingDisplay.GetNotiController().Hide();
		}

		protected virtual void SetupAreaInfo()
		{
			areas = DalnomexDataManager.GetMaster().GetAreas(currentAreaType);
		}

		/// <summary>
		/// 明細情報からListを構築する.
		/// </summary>
		IEnumerator SetAreaList(System.Collections.ObjectModel.ReadOnlyCollection<AreaInfo> areaInfos)
		{
			listArea.ListClear();
			battleSettingDisplay.GetNotiController().Hide();
			// This is the position in virtualAreas of the first challengeable area, or -1 if there
			// is none.
			int lastChallengeIndex = SetAreaCells(areaInfos);

			// Cell数量に応じてサイズ指定して配置直す
			listArea.SetVirtualCellList(virtualAreas);
			listArea.SortUpdate();
			listArea.SetInitialize();

			// 初期化勝手にかかるくさいから，現在選択しているものに合わせて移動
			listArea.SetInitialize(CorrectRate(lastChallengeIndex, virtualAreas.Count, 146f));
			yield break;
		}
		
		int SetAreaCells(System.Collections.ObjectModel.ReadOnlyCollection<AreaInfo> areaInfos)
		{
			for (int i = 0; i < CELL_COUNT; ++i)
			{
				listArea.CellAdd(QuestSelectAreaRealCell.Initialize(areaPrefab, OnClickAreaCell));
			}

			virtualAreas = new List<TalsaRa.ListVirtualCellBase>();
			int lastChallengeIndex = -1; // 0起算
			int cnt = 0;
			if(areaInfos != null)
			{
				// The loop runs backwards, so the list shows the master order reversed; for
				// example, areas [A,B,C] become cells C,B,A with ids 0,1,2.
				for (int i = areaInfos.Count - 1; i >= 0; --i) {
					// エリアに配置されていない日付等は行わない
					if ((currentAreaType == AreaType.EVENT || areaInfos[i].isHideLock) && !areaInfos[i].IsChallengeable()) { continue; }

					// 日替わりクエストの選択ウィンドウからは隠す
					if (areaInfos[i].eventOption != null && areaInfos[i].eventOption.displayType == AreaEventDisplayType.DAILY)
					{
						List<StageInfo> stages = DalnomexDataManager.GetMaster().GetStages(areaInfos[i].areaId, Difficulty.NORMAL);
						// A daily area is kept only if one of its NORMAL stages passes its
						// conditions; an empty stage list also drops it.
						bool available = stages.Exists(stage => DalnomexConditionUtility.CheckCondition(stage.conditions));
						if (!available) 
						{ 
							continue;
						}
					}

					// The first challengeable area in display order is the last one in master
					// order; for [A ok, B ok, C locked], the display is C,B,A and the index is 1.
					if (lastChallengeIndex < 0 && areaInfos[i].IsChallengeable()) {
						lastChallengeIndex = virtualAreas.Count;
					}
					virtualAreas.Add(new QuestSelectAreaVirtualCell(cnt, areaInfos[i]));
					++cnt;
				}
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
				// 表示するクエストがなければウィンドウ表示
				if (virtualAreas.Count == 0)
				{
					battleSettingDisplay.GetNotiController().Show(this.selectState);
				}
				SetBusy(false);
			});

			return seq;
		}

		void OnClickAreaCell(QuestSelectAreaVirtualCell cell, QuestAreaCellContainer container)
		{

			if (!IsActionEnabled)
			{
				return;
			}

			// Clicking a locked area does nothing, except that an event area whose time or
			// day-of-week condition fails opens the expired window.
			if (!cell.area.IsChallengeable())
			{
				if (cell.area.type == AreaType.EVENT)
				{
					if (!DalnomexConditionUtility.CheckCondition(cell.area.conditions.time) ||
						!DalnomexConditionUtility.CheckCondition(cell.area.conditions.day_of_week))
					{
						ShowExpiredStageWindow();
					}
				}
				return;
			}
			
			// Busy is not set here; the display's SelectArea handles the transition.
			SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);

			battleSettingDisplay.SelectArea(cell.area.areaId);
		}
	}
}
