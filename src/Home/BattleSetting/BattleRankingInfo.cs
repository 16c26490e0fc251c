/*
 * Shows a paged tower ranking list. A header holds the area name, the player's rank, total score,
 * name and first-deck leader icon, and tabs each start at a rank from
 * battleSettingDisplay.rankTabs. A fixed set of CELL_COUNT real cells is attached to a growing
 * list of virtual cells built from the rankers page that SetupRankingInfo refills. Selecting a tab
 * reloads from offset zero, while reaching the last loaded cell appends the next page unless the
 * total count or the next tab's start rank has been reached. Busy is held during each load and
 * released when the list animation ends or the appended page is in place.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Network;
using TalsaRa;
using DG.Tweening;
using static DalnomexCommonAnimation;
using Dalnomex.Api;
using System.Linq;

namespace Home.BattleSetting
{
	public class BattleRankingInfo : BattleSettingContentBase
	{
		/// <summary>
		/// Top and bottom margins applied to the list area through ListAreaSizeChanger.
		/// </summary>
		protected const int LIST_TOP_MARGIN = 320;
		protected const int LIST_BOTTOM_MARGIN = 288;
		/// <summary>
		/// Number of real cell objects created; the virtual list may hold more entries than this.
		/// </summary>
		protected const int CELL_COUNT = 8;
		protected const int LOAD_CONTENT_LIMIT = 20;
		protected const int TAB_WIDTH = 160;

		[SerializeField]
		protected BattleRankingRealCell rankerPrefab;
		[SerializeField]
		protected UILabel areaName;
		[SerializeField]
		protected UILabel totalRank;
		[SerializeField]
		protected UILabel totalScore;
		[SerializeField]
		protected UILabel userName;
		[SerializeField]
		protected UIWidget leaderWidget;
		[SerializeField]
		protected UISprite attrBase;

		/// <summary>
		/// Index within virtualRankers of the first ranker of the current page: 0 after a reload,
		/// the previous count when appending.
		/// </summary>
		protected int currentOffset;
		protected int currentTabIndex;

		protected DalnomexThumbnailController _leaderIcon;

		/// <summary>
		/// Holds one virtual cell per ranker across every page loaded for the current tab, while
		/// rankers holds only the latest page.
		/// </summary>
		protected List<ListVirtualCellBase> virtualRankers = new List<ListVirtualCellBase>();

		protected List<TowerRankInfo> rankers = new List<TowerRankInfo>();

		public override SelectState selectState
		{
			get { return SelectState.RANKING; }
		}

		public override string commonTitle
		{
			get { return Localize.Get("ui.header_title.tower_ranking"); }
		}
        
        // 開始処理
		public override IEnumerator SetupStart()
		{
			SetBusy(true);

			currentOffset = 0;
			currentTabIndex = 0;

            var areaSizeChanger = new ListAreaSizeChanger(LIST_TOP_MARGIN, LIST_BOTTOM_MARGIN);
			areaSizeChanger.ApplyTo(listArea);

            //ランキング情報取得 
            yield return StartCoroutine(SetupRankingInfo());

			//ユーザー情報の設定
			SetupUserScore();

			// ランカーリスト設定
			yield return StartCoroutine(SetRankerList());

			tabList.gameObject.SetActive(true);
            tabList.ClearTabList();

            for (int i = 0; i < battleSettingDisplay.rankTabs.Count; i++)
            {
                // rankTabs hold zero-based start ranks, so a value of 0 gives the label "1 〜" and
                // 100 gives "101 〜".
                tabList.AddTab((battleSettingDisplay.rankTabs[i] + 1).ToString() + " 〜", TAB_WIDTH);
            }
            tabList.SetActiveTab(currentTabIndex);
            tabList.OnTabClick = OnSelectTab;

            tabList.SetupListPosition();
        }

        // 表示セットアップ
		public override void SetupComplete()
		{
			SetBusy(false);
		}

        // 終了開始
		public override void EndTaskStart()
		{
			SetBusy(true);
			// Tabs are cleared and OnTabClick detached, so tab clicks no longer reach OnSelectTab
			// after the screen ends.
			listArea.ListClear ();
			battleSettingDisplay.GetNotiController().Hide();
			virtualRankers.Clear();
            rankers.Clear();
            tabList.ClearTabList();
            tabList.OnTabClick = null;

            tabList.gameObject.SetActive(false);
		}

        // ランキング情報を取得して保管する
		protected virtual IEnumerator SetupRankingInfo()
		{
			// Empties rankers and sets currentOffset to the number of virtual cells already
			// present, so an appended page continues the numbering: with 20 loaded, the next
			// ranker gets index 20.
			rankers.Clear();
			currentOffset = virtualRankers.Count;
            yield break;
		}

		// ユーザーの取得したスコアを表示する
		protected void SetupUserScore()
		{
			var area = DalnomexDataManager.GetMaster().GetAreaInfo(battleSettingDisplay.selectedAreaId);
			areaName.text = area.name;
			
			// Ranks of zero or less are shown as "-" instead of a number.
			if (battleSettingDisplay.totalRank <= 0)
			{
				totalRank.text = Localize.Get("tower.floor.userrank", "-");
			}
			else
			{
				totalRank.text = Localize.Get("tower.floor.userrank", battleSettingDisplay.totalRank);
			}
			totalScore.text = Localize.Get("tower.total_score.label") + " " + Localize.Get("tower.score.value", battleSettingDisplay.totalScore);
			userName.text = DalnomexDataManager.GetUser().name;

			var leader = DalnomexDataManager.GetUser().GetUserDecks().GetFirstDeckLeaderInfo();
			// The thumbnail is created once and reused on later visits; only its card is updated
			// each time.
			if (_leaderIcon == null)
			{
				_leaderIcon = DalnomexThumbnailController.Create(leaderWidget.gameObject, DalnomexThumbnailController.ThumbSize.SIZE_M);
                _leaderIcon.SetDepth(leaderWidget.depth + 1);
                _leaderIcon.SetSize(80);
                _leaderIcon.button.enabledCollider = false;
			}
			_leaderIcon.UpdateCard(leader);
            // The header background takes the colour of the leader card's attribute.
            attrBase.color = GameDefine.ATTRIBUTE_COLOR[leader.masterCard.attribute];
		}

		/// <summary>
		/// With listClear true it rebuilds the real cells and empties virtualRankers; with false it
		/// keeps both and only appends the current rankers page. Each ranker's virtual index is its
		/// position in the page plus currentOffset.
		/// </summary>
		protected IEnumerator SetRankerList(bool listClear = true)
		{
			// 追加の場合はセル作成をしない
			if (listClear)
			{
                virtualRankers.Clear();
                battleSettingDisplay.GetNotiController().Hide();
				listArea.ListClear();

                for (int i = 0; i < CELL_COUNT; i++)
                {
                    listArea.CellAdd(BattleRankingRealCell.Create(rankerPrefab, OnClickProfileBtn, OnLastIndexLoaded));
                }
			}

            // 挑戦者の表示
            for (int i = 0; i < rankers.Count; i++)
            {
                virtualRankers.Add(new BattleRankingVirtualCell(i + currentOffset, rankers[i]));
            }

            // スクロールエリアの位置を設定
            listArea.SetVirtualCellList(virtualRankers);
            listArea.SortUpdate();
            listArea.SetInitialize();
            // The second initialization passes a value that CorrectRate computes from the page
            // offset, the total count and 130f, so the scroll position depends on where the new
            // page starts.
            listArea.SetInitialize(CorrectRate(currentOffset, virtualRankers.Count, 130f));

			yield break;
		}

        // ランキング情報の設定と表示更新
		protected IEnumerator ReloadRankingList()
		{
			// Clearing virtualRankers before SetupRankingInfo makes it compute an offset of zero,
			// so the new tab starts at index 0.
			currentOffset = 0;
		    virtualRankers.Clear();

			// ランカーリスト設定
			yield return StartCoroutine(SetupRankingInfo());
            yield return StartCoroutine(SetRankerList());

			tabList.SetActiveTab(currentTabIndex);

			var showSeq = GetListShowSequence();
			yield return showSeq.Play().WaitForCompletion();
		}

		/// <summary>
		/// Appends one page without clearing the list; the busy flag set by OnLastIndexLoaded is
		/// released here rather than by a show animation.
		/// </summary>
		protected IEnumerator AddRankingList()
		{
            yield return StartCoroutine(SetupRankingInfo());
            yield return StartCoroutine(SetRankerList(false));
			SetBusy(false);
		}

		/// <summary>
		/// Fades in the whole panel before the cells, while GetListShowSequence animates only the
		/// cells for tab reloads; both show the empty-list notice when no rankers exist and release
		/// busy at the end.
		/// </summary>
		public override Sequence GetContentShowSequence()
		{
			var seq = CommonTransition.FadeIn(panel);
			seq.Append(CommonTransition.FadeSlideIn(GetCellWidgets()));
			seq.AppendCallback(() =>
			{
				if (virtualRankers.Count == 0)
				{
					battleSettingDisplay.GetNotiController().Show(selectState);
				}

				SetBusy(false);
			});
			return seq;
		}

		protected virtual Sequence GetListShowSequence()
		{
			var seq = CommonTransition.FadeSlideIn(GetCellWidgets());
			seq.AppendCallback(() =>
			{
				if (virtualRankers.Count == 0)
				{
					battleSettingDisplay.GetNotiController().Show(selectState);
				}

				SetBusy(false);
			});
			return seq;
		}

        // プロフィールボタンの挙動
		protected void OnClickProfileBtn(BattleRankingVirtualCell vCell)
		{
			if (!IsActionEnabled)
			{
				return;
			}

			SetBusy(true);
			SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);

			battleSettingDisplay.SelectWinnerProfile(vCell.userId);
		}

		protected void OnSelectTab(int tabIdx)
		{
            // Out-of-range tab indices are ignored before the busy check, so they play no sound
            // and change no state.
            if (tabIdx >= battleSettingDisplay.rankTabs.Count)
            {
                return;
            }
            if (!IsActionEnabled)
			{
				return;
			}
			SetBusy(true);
			SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.CHANGE);

			currentTabIndex = tabIdx;
            StartCoroutine(ReloadRankingList());
		}

		protected void OnLastIndexLoaded()
        {
			// busy stops a second append from starting while a page is still loading.
			if (busy)
			{
				return;
			}

			// Rank just past the loaded entries: a tab starting at 100 with 40 rankers loaded
			// gives 140. Loading stops once this reaches totalCount, or when the next tab starts
			// at or before it, because those ranks belong to that tab.
			var lastRankIndex = battleSettingDisplay.rankTabs[currentTabIndex] + virtualRankers.Count;
			//最後のユーザーの場合
            if (lastRankIndex >= battleSettingDisplay.totalCount)
            {
				return;
			}

			//次のタブが存在して次のタブの最低ランキングを把握している場合
			if (currentTabIndex + 1 < battleSettingDisplay.rankTabs.Count && battleSettingDisplay.rankTabs[currentTabIndex+1] <= lastRankIndex)
			{
				return;
			}

			SetBusy(true);
			StartCoroutine(AddRankingList());
		}
	}
}
