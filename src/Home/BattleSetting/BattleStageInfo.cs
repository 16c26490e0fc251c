/*
 * Shows the stage-information screen of the battle setup: the chosen stage's name, the player's
 * score and grade, the first deck's leader thumbnail, and a tabbed list of other players' entries
 * that each open their deck. SetupStart runs its steps in a fixed order: it sizes the list area,
 * awaits SetupStageInfo (empty here, for subclasses to load stageScoreInfo), fills the boss and
 * score headers, builds the tabs, sets the battle button and then builds the list for currentTab.
 * stageScoreInfo, currentTab and currentInfoType are shared by these steps. When hasMasteringInfo
 * is true the first tab is the boss view and the ranking tabs move one place right. A tab click
 * rebuilds the list through ChangeRankingList, and the battle button checks availability and
 * stamina before handing the stage to battleSettingDisplay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TalsaRa;
using Network;
using Home.BattleSetting;
using Home.Tower;

namespace Home.BattleSetting
{
	/// <summary>戦闘設定 任意のステージ設定</summary>
	public class BattleStageInfo : BattleSettingContentBase
	{
		/// <summary>
		/// Pixel margins given to ListAreaSizeChanger in SetupStart to size the list area.
		/// </summary>
		protected const int LIST_TOP_MARGIN = 320;
		protected const int LIST_BOTTOM_MARGIN = 288;
		/// <summary>
		/// Count of real cells SetupWinnerInfoCell adds on each ranking rebuild, regardless of how
		/// many entries the lists hold.
		/// </summary>
		protected const int CELL_COUNT = 10; // とりあえず1ページ10人表示

		/// <summary>
		/// Each value is also the index of a ranking tab counted without the boss tab, because
		/// SetWinnerList casts the tab index to this type; the order of members must match the
		/// order of the tabs.
		/// </summary>
		public enum StageInfoType
		{
			RECENT	= 0,
			HISCORE	= 1,
		}

		/// <summary>
		/// Width of each of the three tabs added when hasMasteringInfo; the two ranking-only tabs
		/// use 300 instead.
		/// </summary>
		protected const int TAB_WIDTH = 200;

		[SerializeField] protected BattleWinnerRealCell winnerPrefab;
		[SerializeField] protected UILabel				stageName;
		[SerializeField] protected UISprite				gradeIcon;
		[SerializeField] protected UILabel				noGrade;
		[SerializeField] protected UILabel				stageScore;
		[SerializeField] protected UILabel				userName;
		[SerializeField] protected UIWidget				leaderWidget;
		[SerializeField] protected UISprite				attrBase;
		[SerializeField] protected DalnomexButtonBase		execBtn;

		// ボスエリア用
		[SerializeField] protected UILabel				bossName;
		[SerializeField] protected UISprite				bossAttrIcon;
		[SerializeField] protected UILabel				bossAttrText;
		[SerializeField] protected UIWidget				bossThumb;

		[SerializeField] protected List<UIWidget>		userContent;
		[SerializeField] protected List<UIWidget>		bossContent;

		/// <summary>
		/// Holds the score, grade, boss details and ranking lists for the stage; nothing in this
		/// class assigns it, so it stays null unless a subclass sets it, for example in
		/// SetupStageInfo.
		/// </summary>
		protected TowerStageScoreInfo stageScoreInfo = null;
		/// <summary>
		/// Both thumbnail controllers are created on first use and reused on later setups.
		/// </summary>
		protected DalnomexThumbnailController	enemyThumbCon = null;
		protected DalnomexThumbnailController	leaderThumbCon = null;
		/// <summary>
		/// Cleared and refilled by each SetWinnerList, and read by the show sequences to decide
		/// whether the empty-list notice appears.
		/// </summary>
		protected List<TalsaRa.ListVirtualCellBase> virtualWinners = new List<TalsaRa.ListVirtualCellBase>();
		protected StageInfoType currentInfoType = StageInfoType.RECENT;
		/// <summary>
		/// Index in the tab bar, counting the boss tab when hasMasteringInfo.
		/// </summary>
		protected int				currentTab = 0;

		public override SelectState selectState
		{
			get
			{
				return SelectState.STAGE_INFO;
			}
		}

		public override string commonTitle
		{
			get { return Localize.Get("ui.header_title.tower_info"); }
		}

		/// <summary>
		/// When true, the boss tab is added first and the boss header is filled; a subclass
		/// returning false gets only the two ranking tabs.
		/// </summary>
		protected virtual bool hasMasteringInfo
		{
			get { return true; }
		}

		// --------------------------------------------------------
		// Public Methods
		// --------------------------------------------------------

		#region Public Methods

		protected override void OnStart()
		{
			execBtn.onClick = OnClickBattleBtn;
		}

		/// <summary>タブ選択(初回)</summary>
		public virtual void InitTabIndex()
		{
			// Resets to the first tab, which is the boss tab when hasMasteringInfo and the recent
			// list otherwise.
			currentTab = 0;
			currentInfoType = StageInfoType.RECENT;
		}

		public override IEnumerator SetupStart()
		{
			// Busy stays on until SetupComplete or the end callback of a show sequence turns it
			// off.
			SetBusy (true);

			// リストの表示エリア設定
			(new ListAreaSizeChanger(LIST_TOP_MARGIN, LIST_BOTTOM_MARGIN)).ApplyTo(listArea);

			// Awaited first because the steps after it read stageScoreInfo.
			yield return StartCoroutine(SetupStageInfo());
			SetupMasteringInfo();
			SetupUserScore();
			SetupTabList();
			SetupExecuteButton();
			yield return StartCoroutine(SetWinnerList(currentTab));
		}

		public virtual void SetupExecuteButton()
		{
			// When the stage can't be challenged the button is dimmed to 60% alpha and its
			// collider is turned off; OnClickBattleBtn checks again on click.
			var userStageInfo = DalnomexDataManager.GetUser().GetUserStage(battleSettingDisplay.selectedStageId);

			if( userStageInfo.isChallengeable )
			{
				execBtn.enabledCollider = true;
				execBtn.widget.alpha = 1f;
			}
			else
			{
				execBtn.enabledCollider = false;
				execBtn.widget.alpha = 0.6f;
			}
		}

		public override void SetupComplete()
		{
			SetBusy (false);
		}

		public override void EndTaskStart()
		{
			SetBusy (true);
			// Clears the list, hides the empty notice and removes the tabs and their handler, so
			// the next SetupTabList starts from an empty bar.
			listArea.ListClear();
			battleSettingDisplay.GetNotiController().Hide();
			tabList.ClearTabList();
			tabList.OnTabClick = null;
			tabList.gameObject.SetActive(false);
		}
		#endregion

		// --------------------------------------------------------
		// Protected Methods
		// --------------------------------------------------------

		#region Protected Methods
		protected virtual IEnumerator SetupStageInfo()
		{
			yield break;
		}

		/// <summary>マスタリ情報を表示</summary>
		protected virtual void SetupMasteringInfo()
		{
			// Subclasses without boss info skip the whole boss header.
			if( !hasMasteringInfo )
			{
				return;
			}

			// サムネイルの設定
			if( enemyThumbCon == null )
			{
				// Created only once, sized to the bossThumb widget and drawn at its depth; the
				// collider is off so the thumbnail ignores taps.
				enemyThumbCon = DalnomexThumbnailController.Create( bossThumb.gameObject, bossThumb.width );
				enemyThumbCon.SetDepth( bossThumb.depth );
				enemyThumbCon.button.enabledCollider = false;
			}

			enemyThumbCon.UpdateCardByAssetName(
				DalnomexResourceDefine.Image.GetEnemyCharcterIcon( stageScoreInfo.stageAddInfo.resourceIcon ),
				3 );

			// ボス名
			bossName.text = stageScoreInfo.stageAddInfo.bossName;

			// 属性
			bossAttrIcon.spriteName = GameEnumExtend.GetSmallIconName( stageScoreInfo.stageAddInfo.bossAttr, false );
			// The localisation key is the prefix home.bigboss_attribute. joined with the attribute
			// string of bossAttr.
			bossAttrText.text = Localize.Get( "home.bigboss_attribute." + GameEnumExtend.GetAttributeString( stageScoreInfo.stageAddInfo.bossAttr ) );
		}

		/// <summary>ユーザースコアの表示</summary>
		protected virtual void SetupUserScore()
		{
			var stageId = battleSettingDisplay.selectedStageId;
			var stageInfo = DalnomexDataManager.GetMaster().GetStageInfo( stageId );

			stageName.text = stageInfo.name;
			stageName.MakePixelPerfect();

			// 所属階のランク・スコア情報の更新
			// 最高階でない場合はnull
			if( stageScoreInfo != null )
			{
				// Comma-formatted score used by the big boss and default headings; the tower case
				// below formats the score value directly.
				var scoreStr = Localize.Get("tower.score.value", TalsaRa.Utility.ConvertCommaNumberString( stageScoreInfo.score ));

				// 状態に応じて見出しを切り替える（ステージ進捗はステージクエストなので除外すること）
				switch( stageInfo.questType )
				{
				case GameEnum.StageQuestType.TOWER:
				case GameEnum.StageQuestType.TOWER_BB:
					stageScore.text = Localize.Get("tower.stage_score.label") + " " + Localize.Get("tower.score.value", stageScoreInfo.score );
					break;

				case GameEnum.StageQuestType.BIG_BOSS:
					stageScore.text = Localize.Get("home.bigboss.result_popup.damage") + " " + scoreStr;
					break;

				case GameEnum.StageQuestType.EVENT:
				case GameEnum.StageQuestType.EC:
				default:
					stageScore.text = Localize.Get("home.quest_result.score_result.label") + " " + scoreStr;
					break;
				}
				stageScore.MakePixelPerfect();

				// A zero score together with a zero grade is shown as no record: the no-grade
				// label replaces the grade icon.
				if( stageScoreInfo.score == 0 && (int)stageScoreInfo.grade == 0 )
				{
					gradeIcon.gameObject.SetActive( false );
					noGrade.gameObject.SetActive( true );
				}
				else
				{
					noGrade.gameObject.SetActive( false );
					gradeIcon.gameObject.SetActive( true );
					gradeIcon.spriteName = GameEnumExtend.GetSpriteName( stageScoreInfo.grade );
				}

			}
			// The name and leader card are set even when stageScoreInfo is null, since they sit
			// outside the check above.
			userName.text = DalnomexDataManager.GetUser().name;
			userName.MakePixelPerfect();

			// カードの更新
			var leaderInfo = DalnomexDataManager.GetUser().GetUserDecks().GetFirstDeckLeaderInfo();
			if( leaderThumbCon == null )
			{
				// Created once at medium size, resized to 80 and placed one depth above
				// leaderWidget so it draws on top; taps are disabled.
				leaderThumbCon = DalnomexThumbnailController.Create( leaderWidget.gameObject, DalnomexThumbnailController.ThumbSize.SIZE_M );
				leaderThumbCon.SetDepth( leaderWidget.depth + 1 );
				leaderThumbCon.SetSize( 80 );
				leaderThumbCon.button.enabledCollider = false;
			}
			leaderThumbCon.UpdateCard( leaderInfo );
		}

		/// <summary>タブ設定</summary>
		protected virtual void SetupTabList()
		{
			tabList.gameObject.SetActive( true );
			tabList.ClearTabList();
			if( hasMasteringInfo )
			{
				tabList.AddTab( Localize.Get("home.bigboss_info.boss_tab.label"), TAB_WIDTH );
				tabList.AddTab( Localize.Get("home.bigboss_info.ranking_tab.label"), TAB_WIDTH );
				tabList.AddTab( Localize.Get("home.bigboss_info.clear_tab.label"), TAB_WIDTH );
			}
			else
			{
				// 登頂状況
				tabList.AddTab( Localize.Get("tower.floor_info.tab.recent.label"), 300 );

				// ハイスコア
				tabList.AddTab( Localize.Get("tower.floor_info.tab.hiscore.label"), 300 );
			}
			// Highlights currentTab, which keeps its value between setups unless InitTabIndex
			// resets it.
			tabList.SetActiveTab( currentTab );

			// This handler is removed again in EndTaskStart.
			tabList.OnTabClick = OnSelectTab;
			tabList.SetupListPosition();
		}
		
		/// <summary>リスト設定</summary>
		protected virtual IEnumerator SetWinnerList( int activeTab )
		{
			listArea.ListClear();
			battleSettingDisplay.GetNotiController().Hide();
			virtualWinners.Clear();

			// Tab 0 is the boss view only when hasMasteringInfo; every other tab is a ranking
			// list.
			if( hasMasteringInfo && activeTab == 0 )
			{
				// boss情報
				SetupEnemyInfoCell();
				ChangeHeaderInfo(true);
			}
			else
			{
				// With the boss tab, tab 1 gives RECENT (0) and tab 2 gives HISCORE (1); without
				// it, tab 0 gives RECENT and tab 1 gives HISCORE.
				var tabIdx = (hasMasteringInfo) ? activeTab - 1 : activeTab;
				
				currentInfoType = ( StageInfoType )( tabIdx );
				SetupWinnerInfoCell();
				ChangeHeaderInfo(false);
			}
			// The virtual list is handed to the list area only after the cell builders above have
			// filled it.
			listArea.SetVirtualCellList( virtualWinners );
			listArea.SortUpdate();

			listArea.SetInitialize();

			listArea.SetInitialize();

			yield break;
		}

		/// <summary>BOSS情報更新</summary>
		protected virtual void SetupEnemyInfoCell()
		{
		}

		/// <summary>順位一覧情報更新</summary>
		protected virtual void SetupWinnerInfoCell()
		{
			// Real cells are added before the null check, so the list has its ten cells even when
			// there is no score data.
			for( var i = 0; i < CELL_COUNT; i++ )
			{
				listArea.CellAdd( BattleWinnerRealCell.Create( winnerPrefab, OnClickTeamBtn ) );
			}

			var stageInfo = DalnomexDataManager.GetMaster().GetStageInfo( battleSettingDisplay.selectedStageId );
			// Without score info virtualWinners stays empty, so the show sequence displays the
			// empty-list notice.
			if( stageScoreInfo == null )
			{
				return;
			}
			// HISCORE reads topList and any other type reads latestList; each entry is given its
			// position in the source list.
			if( currentInfoType == StageInfoType.HISCORE )
			{
				// stageScoreInfo is null below the highest floor, as in SetupUserScore; the
				// list then stays empty.
				var cur = stageScoreInfo.topList;
				for( int i = 0; i < cur.Count; i++ )
				{
					virtualWinners.Add((new BattleWinnerVirtualCell( i, cur[i], stageInfo ,false) ) );
				}
			}
			else
			{
				var cur = stageScoreInfo.latestList;
				for( int i = 0; i < cur.Count; i++ )
				{
					virtualWinners.Add((new BattleWinnerVirtualCell( i, cur[i], stageInfo, false ) ) );
				}
			}
		}
		
		/// <summary>選択中デッキ情報の背景色を更新</summary>
		protected virtual void ChangeHeaderInfo( bool isMasteringInfo )
		{
			var isBossInfo = true;

			// User header widgets show on ranking tabs and boss widgets on the boss tab.
			for( var i = 0; i < userContent.Count; i++ )
			{
				userContent[i].gameObject.SetActive( !isMasteringInfo );
			}

			for( var i = 0; i < bossContent.Count; i++ )
			{
				bossContent[i].gameObject.SetActive( isMasteringInfo == isBossInfo );
			}

			// 属性基本色設定
			if( isMasteringInfo )
			{
				// The base colour comes from the boss attribute on the boss tab and from the
				// leader of the player's first deck otherwise.
				attrBase.color = GameDefine.ATTRIBUTE_COLOR[ stageScoreInfo.stageAddInfo.bossAttr ];
			}
			else
			{
				var leaderInfo = DalnomexDataManager.GetUser().GetUserDecks().GetFirstDeckLeaderInfo();
				attrBase.color = GameDefine.ATTRIBUTE_COLOR[ leaderInfo.masterCard.attribute ];
			}
		}

		#endregion

		// --------------------------------------------------------
		// Event Listner
		// --------------------------------------------------------

		#region Event Listner

		public void SetCurrentType( StageInfoType currentInfoType )
		{
			this.currentInfoType = currentInfoType;
		}

		protected virtual IEnumerator ChangeRankingList()
		{
			// The list stays hidden while it is rebuilt and is made visible just before its
			// slide-in plays.
			listPanel.alpha = 0;

			// リストの更新
			yield return StartCoroutine(SetWinnerList(currentTab));
			tabList.SetActiveTab(currentTab);

			// Built after the rebuild so it animates the new cells; its end callback clears busy.
			Sequence showSeq = GetListShowSequence();
			listPanel.alpha = 1;
			yield return showSeq.Play().WaitForCompletion(); 
		}


		public override DG.Tweening.Sequence GetContentShowSequence()
		{
			// The panel fades in, then the cells slide in; the closing callback shows the empty
			// notice when there are no entries and clears busy.
			Sequence seq = DalnomexCommonAnimation.CommonTransition.FadeIn( panel );
			seq.Append( DalnomexCommonAnimation.CommonTransition.FadeSlideIn( GetCellWidgets(), false ) );
			seq.AppendCallback( delegate {
				if( virtualWinners.Count == 0 )
				{
					battleSettingDisplay.GetNotiController().Show(selectState);
				}
				SetBusy (false);

			});

			return seq;
		}

		/// <summary>
		/// リスト要素のアニメーション再生
		/// </summary>
		protected DG.Tweening.Sequence GetListShowSequence()
		{
			Sequence seq = DalnomexCommonAnimation.CommonTransition.FadeSlideIn( GetCellWidgets(), false );
			seq.AppendCallback( delegate {
				if( virtualWinners.Count == 0 )
				{
					battleSettingDisplay.GetNotiController().Show(selectState);
				}
				SetBusy (false);
			});

			return seq;
		}

		protected void OnClickBattleBtn() 
		{
			if( !IsActionEnabled ) return;
			var stageId = battleSettingDisplay.selectedStageId;
			var userStageInfo = DalnomexDataManager.GetUser().GetUserStage(stageId);
			var stageInfo = DalnomexDataManager.GetMaster().GetStageInfo(stageId);
			var areaInfo = stageInfo.area;

			// A stage that can't be challenged opens the expired window only for tower areas whose
			// time or weekday condition fails; every other case returns silently.
			if( !userStageInfo.isChallengeable )
			{
				//　時限式の塔対応。
				//　エリアも日付条件があり、期限切れの場合
				if( areaInfo.type == GameEnum.AreaType.TOWER )
				{
					if( !DalnomexConditionUtility.CheckCondition(stageInfo.conditions.time) || !DalnomexConditionUtility.CheckCondition(stageInfo.conditions.day_of_week) )
					{
						//期限切れウィンドウ
						ShowExpiredStageWindow();
					}
				}
				return;
			}

			// The same expiry check is repeated on the area's own conditions.
			if( !areaInfo.IsChallengeable() )
			{
				//　エリア時間制限を見ていない対応
				if( areaInfo.type == GameEnum.AreaType.TOWER )
				{
					if( !DalnomexConditionUtility.CheckCondition(areaInfo.conditions.time) || !DalnomexConditionUtility.CheckCondition(areaInfo.conditions.day_of_week) )
					{
						//期限切れウィンドウ
						ShowExpiredStageWindow();
					}
				}
				return;
			}

			var needStamina = stageInfo.consumptionStamina;
			// Too little stamina opens a stamina-short window with a single close button instead
			// of starting the battle.
			if( needStamina > DalnomexDataManager.GetUser().lifeCount ) 
			{
				// ウィンドウを生成
				var window = Home.Quest.QuestShortStaminaWindow.Create( gameObject, needStamina );
				window.AddWindowButton( DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE, window.Close );

				// 開く
				window.Open() ;
				return;
			}
			
			// Busy is set before handing off, and the stage always starts at NORMAL difficulty.
			SetBusy( true );
			SoundManager.PlaySE( DalnomexResourceDefine.SE.Common.GROUP_NAME , DalnomexResourceDefine.SE.Common.OK );
			battleSettingDisplay.SelectStage( stageInfo.stageId, GameEnum.Difficulty.NORMAL );
		}
		
		/// <summary>チーム挑戦ボタン</summary>
		protected void OnClickTeamBtn( BattleWinnerVirtualCell vCell ) 
		{
			if( !IsActionEnabled ) return;
			SetBusy( true );
			// The tapped entry is wrapped with currentInfoType, recent or high score, in a
			// WinnerDeckParam.
			battleSettingDisplay.SelectWinnerDeck( new WinnerDeckParam( vCell.winner, currentInfoType ) );
		}
		
		/// <summary>タブ選択</summary>
		/// <param name="tabIdx">Tab index.</param>
		protected virtual void OnSelectTab( int tabIdx )
		{
			if( !IsActionEnabled ) return;

			SetBusy( true );
			SoundManager.PlaySE( DalnomexResourceDefine.SE.Common.GROUP_NAME , DalnomexResourceDefine.SE.Common.CHANGE );
			// Stored before the rebuild, since ChangeRankingList reads currentTab.
			currentTab = tabIdx;
			StartCoroutine( ChangeRankingList() );
		}
		
		#endregion
	}
}
