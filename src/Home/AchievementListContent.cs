/*
 * Fills a recycled reward list in two modes. SetupAchievementList shows the score header and
 * message, anchors the list panel below them, and binds one virtual cell per score reward to eight
 * real cells. SetupGradeRewardList hides the header, anchors the panel to the full area, and binds
 * grade rewards to three real cells with a changed level font. Both modes clear the list, turn
 * scrolling off and recompute the drag and view rectangles; they then set the virtual list, sort
 * it and initialise it, in that order.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Home
{
	public class AchievementListContent : RewardListContent
	{
		/// <summary>
		/// These are the panel anchor offsets for score mode; grade mode uses zero for both.
		/// </summary>
		protected const int LIST_TOP_MARGIN = -50;
		protected const int LIST_MESSAGE_BOTTOM_MARGIN = 62;
		protected const int LIST_TAB_BOTTOM_MARGIN = 80;

		[SerializeField]
		private AchievementRewardRealCell _rewardPrefab;

		[SerializeField]
		private UILabel _scoreTitle;

		[SerializeField]
		private UILabel _bigBossScoreTitle;

		[SerializeField]
		private UILabel _scoreLabel;

		[SerializeField]
		private UILabel _messageLabel;

		[SerializeField]
		private UISprite _scrlBg;

		private UIPanel _listPanel;

		/// <summary>
		/// Creates the panel on the list area's game object on first read and caches it.
		/// ResizeListArea reads the cached field, so this getter must be used before it.
		/// </summary>
		public UIPanel listPanel
		{
			get
			{
				if (_listPanel == null)
				{
					_listPanel = WeakAddComponent<UIPanel>(_listArea.gameObject);
				}
				return _listPanel;
			}
		}

		public void SetupAchievementList(int score, List<Network.EventScoreRewardInfo> rewards, bool isAbsoluteList = false,bool isBigBoss=false)
		{
			listPanel.topAnchor.absolute = LIST_TOP_MARGIN;
			listPanel.bottomAnchor.absolute = LIST_MESSAGE_BOTTOM_MARGIN;
			// Anchors are reapplied before ResizeListArea reads the clip region.
			listPanel.ResetAndUpdateAnchors();

			ResizeListArea();

			_SetupScoreInfo(score,isBigBoss);

			_listArea.ListClear();
			_listArea.ScrollEnable = false;
			// The value -1 means no start position; only absolute mode changes it.
			_startIndex = -1;

			// These eight real cells are reused for all the rewards, however many there are.
			var CELL_MAX = 8;

			for (var i=0;i<CELL_MAX;i++) {
				_listArea.CellAdd(AchievementRewardRealCell.Create (_rewardPrefab));
			}

			this._virtualRewards = new List<TalsaRa.ListVirtualCellBase>();
			for (var i=0;i<rewards.Count;i++) {
				this._virtualRewards.Add (new AchievementRewardVirtualCell (i, rewards [i], score,isAbsoluteList));
				// In absolute mode, the start index ends at the last reward whose required score
				// has been reached. With required scores 100, 200 and 300 and a score of 250, it
				// ends at 1.
				if (isAbsoluteList && rewards [i].requiredScore <= score) {
					this._startIndex = i;
				}
			}
			_listArea.SetVirtualCellList (this._virtualRewards);
			_listArea.SortUpdate();
			_listArea.SetInitialize();
		}

		private void _SetupScoreInfo(int score,bool isBigBoss=false)
		{
			this._scrlBg.gameObject.SetActive (true);
			this._scoreLabel.gameObject.SetActive (true);
			this._scoreLabel.text = Localize.Get("home.quest.achievement_score.point" , TalsaRa.Utility.ConvertCommaNumberString(score));
			this._messageLabel.gameObject.SetActive (true);
			if(isBigBoss)
			{
				this._scoreTitle.gameObject.SetActive (false);
				this._bigBossScoreTitle.gameObject.SetActive (true);
				// Big boss mode swaps only the title and the message; the score label is filled
				// the same way in both modes.
				this._messageLabel.text = Localize.Get("home.quest.bigboss.score_reward..message");
			}
			else
			{
				this._scoreTitle.gameObject.SetActive (true);
				this._bigBossScoreTitle.gameObject.SetActive (false);
				this._messageLabel.text = Localize.Get("home.quest.score_reward.message");
			}
		}

		protected void ResizeListArea()
		{

			// The clip region holds centre x and y in its first two parts and width and height in
			// z and w; the rectangle is built from its lower-left corner. A region of (0, 10, 600,
			// 400) gives Rect(-300, -190, 600, 400).
			var baseClipRegion = _listPanel.baseClipRegion;
			var listAreaPosition = new Vector2(baseClipRegion.x, _listPanel.baseClipRegion.y);

			var listAreaSize = new Vector2(_listPanel.baseClipRegion.z, _listPanel.baseClipRegion.w );

			var listAreaRegion = new Rect(-listAreaSize.x * 0.5f + listAreaPosition.x, -listAreaSize.y * 0.5f + listAreaPosition.y, listAreaSize.x, listAreaSize.y);

			_listArea.DragRect = listAreaRegion;
			_listArea.ViewRect = listAreaRegion;
		}

		public void SetupGradeRewardList(GameEnum.QuestStageGrade before, GameEnum.QuestStageGrade after, Network.StageInfo stage, List<Network.EventGradeRewardInfo> rewards)
		{
			_scrlBg.gameObject.SetActive (false);
			_scoreTitle.gameObject.SetActive(false);
			_scoreLabel.gameObject.SetActive(false);
			_bigBossScoreTitle.gameObject.SetActive(false);
			_messageLabel.gameObject.SetActive(false);
			_listArea.centerAlignmentIfFit = true;
			listPanel.topAnchor.absolute = 0;
			listPanel.bottomAnchor.absolute = 0;
			listPanel.ResetAndUpdateAnchors();

			ResizeListArea();

			_listArea.ListClear();
			_listArea.ScrollEnable = false;
			_startIndex = -1;

			var CELL_MAX = 3;

			for (var i=0;i<CELL_MAX;i++)
            {
                AchievementRewardRealCell cell =  AchievementRewardRealCell.Create(_rewardPrefab);
                cell.ChangeLevelFont();
                _listArea.CellAdd(cell);
			}

			this._virtualRewards = new List<TalsaRa.ListVirtualCellBase>();
			for (var i=0;i<rewards.Count;i++)
			{
				// Grade cells receive the before and after grades as ints in place of a score.
				this._virtualRewards.Add (new AchievementRewardVirtualCell (i, rewards [i], (int)before, (int)after));
			}


			_listArea.SetVirtualCellList (this._virtualRewards);
			_listArea.SortUpdate();
			_listArea.SetInitialize();
		}
	}
}
