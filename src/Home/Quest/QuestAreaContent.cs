/*
 * Builds and shows the scrolling list of quest areas the player picks from. SetupStart calls
 * SetupAreaInfo to choose the areas: tutorial areas, the default area type as one list, or a
 * non-default type split into daily-event and gate-event lists behind a two-tab bar. SetAreaList
 * then adds ten real cells, wraps the visible areas in virtual cells and sets the scroll start,
 * and GetListShowSequence fades the cells in. busy stays set from setup or a tab click until that
 * sequence's last callback clears it. isCanTap opens in SetupComplete and gates both area taps and
 * tab clicks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections;
using UnityEngine;
using TalsaRa;
using Network;
using DG.Tweening;
using GameEnum;


namespace Home.Quest
{
	public class QuestAreaContent : QuestSelectContentBase
	{		
		/// <summary>
		/// Ten real cell instances are added on every rebuild, however many areas are listed.
		/// </summary>
		private const int CELL_COUNT = 10;
		/// <summary>
		/// Margins handed to ListAreaSizeChanger; the tab variant's bottom margin is 52 larger (288
		/// against 236) to leave room for the tab bar.
		/// </summary>
		private const int TOP_MARGIN = 205;
		private const int BOTTOM_MARGIN = 236;
		private const int BOTTOM_MARGIN_WITH_TAB = 288;


		[SerializeField] private QuestSelectAreaRealCell areaPrefab;
		[SerializeField] private UISprite topLine;
		[SerializeField] private UISprite bottomLine;
		[SerializeField] private UISprite listBackground;

		/// <summary>
		/// QuestAreaTab reads this flag to drop clicks while a list is being built or animated in.
		/// </summary>
		public bool busy { get; private set; }

		public override SelectState selectState { get { return SelectState.AREA; } }

		/// <summary>
		/// Rebuilt by SetAreaCells on each list build, holding the visible areas in reverse master
		/// order.
		/// </summary>
		protected List<ListVirtualCellBase> virtualAreas;
		/// <summary>
		/// Delay put in front of the show sequence: 0.6 s on first setup, and 0 after SetupComplete
		/// so that tab switches animate at once.
		/// </summary>
		private float cellAnimInterval;

		private ReadOnlyCollection<AreaInfo> _areas;
		private AreaType _currentAreaType;
		private AreaEventDisplayType _currentAreaEventType; 
		private Coroutine slideBannerCoroutine;
		/// <summary>
		/// False until SetupComplete, and false again once an area is chosen; SelectArea and
		/// OnSelectTab both return early while it is false.
		/// </summary>
		private bool isCanTap;

		// 期間限定クエスト(日常 or イベント)
		private bool isDailyQuest;	
		/// <summary>
		/// Filled by SetupAreaInfo so that ChangeAreaList can switch lists without asking master
		/// data again.
		/// </summary>
		private List<AreaInfo> dailyAreas = new List<AreaInfo>();
		private List<AreaInfo> keyAreas = new List<AreaInfo>();
		/// <summary>
		/// 0 selects dailyAreas and 1 selects keyAreas, matching the order the tabs are added in
		/// SetupTabList.
		/// </summary>
		private int currentTab;

		/// <summary>
		/// Must run before SetupStart, which reads both values; a null event type becomes
		/// default(AreaEventDisplayType).
		/// </summary>
		public void SetCurrentType(AreaType currentAreaType, AreaEventDisplayType? currentAreaEventType = null)
		{
			_currentAreaType = currentAreaType;
			_currentAreaEventType = currentAreaEventType.GetValueOrDefault();
		}

		public override IEnumerator SetupStart()
		{
			SetBusy(true);
			panel.enabled = true; panel.alpha = 0f;

			cellAnimInterval = 0.6f;
			SetupAreaInfo();

			// Only the split (non-default, non-tutorial) branch of SetupAreaInfo sets
			// isDailyQuest, so only it gets the tab bar.
			if (isDailyQuest) {
				ListAreaSizeChanger sizeChanger = new ListAreaSizeChanger(TOP_MARGIN, BOTTOM_MARGIN_WITH_TAB);
				sizeChanger.ApplyTo(listArea);
				
				bottomLine.enabled = false;
				bottomLine.topAnchor.absolute = BOTTOM_MARGIN_WITH_TAB - 8;
				SetupTabList();		
			} else {
				ListAreaSizeChanger sizeChanger = new ListAreaSizeChanger(TOP_MARGIN, BOTTOM_MARGIN);
				sizeChanger.ApplyTo(listArea);
				bottomLine.enabled = true;
				bottomLine.topAnchor.absolute = 228;
			}

			topLine.enabled = true;
			listBackground.topAnchor.absolute = topLine.topAnchor.absolute;
			bottomLine.ResetAndUpdateAnchors();
			
			// The list has to be filled before GetListShowSequence collects the cell widgets it
			// animates.
			yield return StartCoroutine(SetAreaList(_areas));

			// アニメーションの開始.
			var showSeq = GetListShowSequence();
			showSeq.Play();

			if(DalnomexDataManager.GetUser().tutorial.isCleared == false){
				TutorialController.HideController();
			}
		}

		public override void SetupComplete()
		{
			// Any show sequence built after this, such as on a tab switch, gets no leading delay.
			cellAnimInterval = 0;
			panel.alpha = 1f;
			
			// チュートリアルの場合は、1行目だけを強調表示.
			if(DalnomexDataManager.GetUser().tutorial.isCleared == false){
				PlayMainTutorial();
			}

			// Taps stay ignored until the entry animation has finished and this point is reached.
			isCanTap = true;
		}

		public override void EndTaskStart()
		{
			if (slideBannerCoroutine != null) {
				StopCoroutine(slideBannerCoroutine);
				slideBannerCoroutine = null;
			}

			if (DalnomexDataManager.GetUser().tutorial.isCleared == false) {
				TutorialController.HideController();
			}

			// The tab list is cleared and hidden on every exit, including when no tabs were set
			// up.
			tabList.ClearTabList();
			tabList.OnTabClick = null;
			tabList.gameObject.SetActive(false);
		}

		private void SetupAreaInfo()
		{
			// Reset on every setup so a previous split mode does not carry over.
			isDailyQuest = false;

			// The tutorial check comes first and overrides any type set through SetCurrentType.
			if(DalnomexDataManager.GetUser().IsClearTutorial() == false){
				// チュートリアルの場合は別のエリアを表示.
				_areas = DalnomexDataManager.GetMaster().GetAreas(AreaType.TUTORIAL);
			}else if(_currentAreaType == default(AreaType)){	
				// The default area type shows all its areas as one list with no tabs.
				_areas = DalnomexDataManager.GetMaster().GetAreas(default(AreaType));
			}else{
				ReadOnlyCollection<AreaInfo> areas = DalnomexDataManager.GetMaster().GetAreas(_currentAreaType);
				dailyAreas.Clear();
				keyAreas.Clear ();
				
				isDailyQuest = true;
				// Daily is checked first, so an area that passes both checks goes only to
				// dailyAreas; areas that pass neither are dropped.
				for (int i = 0; i < areas.Count; ++i) {
					if (areas [i].IsDailyEvent ()) {
						dailyAreas.Add (areas [i]);
					} else if (areas [i].IsDailyGateEvent ()) {
						keyAreas.Add (areas [i]);
					}
				}

				// Any event type other than DAILY shows the key (gate) areas.
				if(_currentAreaEventType == AreaEventDisplayType.DAILY) {
					_areas = dailyAreas.AsReadOnly ();
				} else {
					_areas = keyAreas.AsReadOnly ();
				}
			}
		}

		private IEnumerator SetAreaList(ReadOnlyCollection<AreaInfo> areaInfos)
		{
			SetBusy(true);

			questSelectDisplay.GetNotiController().Hide();
			// Clears the old cells before ten new ones are added, so repeated tab switches do not
			// pile up cells.
			listArea.ListClear();
			
			for (int i = 0;  i < CELL_COUNT; ++i) {
				listArea.CellAdd(QuestSelectAreaRealCell.Initialize(areaPrefab, SelectArea));
			}

			// Index of the virtual cell to scroll toward, or -1 when nothing is challengeable.
			int lastChallengeIndex = SetAreaCells(areaInfos);

			listPanel.alpha = 0f;
			listArea.SetVirtualCellList(virtualAreas);
			listArea.SortUpdate();
			listArea.SetInitialize();

			// 146 matches the height in QuestSelectAreaVirtualCell's CELL_SIZE.
			listArea.SetInitialize(CorrectRate(lastChallengeIndex, virtualAreas.Count, 146f));
			
			// Scrolling stays off until the show sequence's final callback turns it back on.
			listArea.ScrollEnable = false;
			yield break;
		}

		private int SetAreaCells(ReadOnlyCollection<AreaInfo> areaInfos)
		{
			// 見えない領域
			virtualAreas = new List<ListVirtualCellBase>();

			int containAreaIndex = -1;
			int containIndex = 0;

			if (areaInfos != null) {
				// Walks backwards so the last master area comes first: areas A, B, C become
				// virtual cells C(0), B(1), A(2).
				for (int i = areaInfos.Count - 1; 0 <= i; i--) {
					// Areas that cannot be challenged are hidden for EVENT type or when the area
					// hides its lock; otherwise they stay visible as locked entries.
					if ((_currentAreaType == AreaType.EVENT || areaInfos [i].isHideLock) && areaInfos [i].IsChallengeable () == false) {
						continue;
					}

					// Show日常クエスト only if is special stages available
					if ( areaInfos[i].IsDailyEvent() ) {
						List<StageInfo> stages = DalnomexDataManager.GetMaster().GetStages(areaInfos[i].areaId, Difficulty.NORMAL);
						bool exist = stages.Exists(stage => { return DalnomexConditionUtility.CheckCondition(stage.conditions); });
						if(!exist){
							continue;
						}
					}

					// 最後にチャレンジ可能なエリアを含んでいるCell.Indexを設定
					if (containAreaIndex < 0 && areaInfos [i].IsChallengeable ()) {
						containAreaIndex = virtualAreas.Count;
					}

					// containIndex always equals virtualAreas.Count before the add, so each cell's
					// Index is its position in the list.
					virtualAreas.Add (new QuestSelectAreaVirtualCell(containIndex, areaInfos [i]));
					containIndex++;
				}
			}

			return containAreaIndex;
		}

		private void SetBusy(bool busy)
		{
			this.busy = busy;
		}

		public void SelectArea(QuestSelectAreaVirtualCell cell, QuestAreaCellContainer container)
		{
			if (isCanTap == false) {
				return;
			}

			// Tapping a locked area does nothing, except for EVENT areas outside their time or
			// day-of-week window, which show the expired-term popup.
			if (cell.area.IsChallengeable () == false) {
				if (cell.area.type == AreaType.EVENT) {
					if (DalnomexConditionUtility.CheckCondition (cell.area.conditions.time) == false
					   || DalnomexConditionUtility.CheckCondition (cell.area.conditions.day_of_week) == false) {
						this.ShowExpiredStageWindow ();
					}
				}
				return;
			} 

			// Blocks further taps so an area cannot be chosen twice; nothing in this class opens
			// them again until SetupComplete runs.
			isCanTap = false;
			SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);
			questSelectDisplay.SelectArea(cell.area);
		}
		
		private void ShowExpiredStageWindow()
		{
			DalnomexCommonWindowBase popup = DalnomexCommonWindowBase.CreateCommonWindow(gameObject);
			
			popup.SetTitle(Localize.Get("home.quest.term_expired.title"));
			popup.SetMessage(Localize.Get("home.quest.term_expired.message"));
			popup.AddWindowButton(DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE, () => {
				popup.Close();
			});
			popup.Open();
		}
		
		protected override IEnumerator PlayMainTutorialCoroutine()
		{
			// The one-second wait lets the cells finish animating in before the first one is
			// measured.
			yield return new WaitForSeconds(1f);
			
			// 表示したカードを特定する
			List<UIWidget> cells = GetCellWidgets();
			if(cells != null && cells.Count > 0) {
				var cell = cells[0];
				
				var t = TutorialController.Highlight.MaskTransform;
				// Placing the mask at the cell's world position and then reading its local
				// position converts the cell position into the mask's local space.
				t.position = cell.transform.position;
				var maskPos = t.localPosition;
				var arrowPos = new Vector3(maskPos.x, t.localPosition.y - 1, t.localPosition.z);
				
				TutorialController.OpenController(() => {
					// The highlight is the prefab cell's size plus 25 by 20 of padding, with a
					// large arrow pointing up.
					TutorialController.OpenHighlight(
						areaPrefab.rootCell.width + 25, areaPrefab.rootCell.height + 20, arrowPos,
						TutorialHighlight.ArrowType.LARGE,
						TutorialHighlight.ArrowDirection.UP);
					TutorialController.SetActiveHighlightOutsideCollider(true);
				});
			}
		
			yield return 0;
		}
		
		private Sequence GetListShowSequence()
		{
			List<UIWidget> widgets = GetAllCellWidgets();
			
			var seq = DalnomexCommonAnimation.CommonTransition.FadeSlideIn( widgets, false );
			// Skipped when the interval is 0, as it is after SetupComplete.
			if(cellAnimInterval > 0f){
				seq.PrependInterval(cellAnimInterval);
			}
			// Runs after every cell has faded in: shows the empty-list notice if no area is
			// visible, turns scrolling on unless the popup tutorial is up, and clears busy.
			seq.AppendCallback(() => {
				if(virtualAreas.Count == 0){
					questSelectDisplay.GetNotiController().Show(selectState);
				}
				
				if(questSelectDisplay.popupTutorial.isShowing == false){
					listArea.ScrollEnable = true;
				}

				SetBusy(false);
			});
			
			// The panel becomes visible at once, and the cells' own fade-in from FadeSlideIn
			// decides what is seen.
			listPanel.alpha = 1f;
			
			return seq;
		}
		
		private List<UIWidget> GetAllCellWidgets()
		{
			List<UIWidget> result = new List<UIWidget>();
			
			// Real cells that do not implement IQuestRealCellBase contribute no widget and are not
			// animated.
			List<ListRealCellBase> cells = questSelectDisplay.GetRealCells(true);
			
			foreach(ListRealCellBase realCell in cells) {
				var cell = realCell as IQuestRealCellBase;
				
				if(cell != null) {
					result.Add( cell.animationBaseWidget );
				}
			}
			
			return result;
		}

		protected virtual IEnumerator ChangeAreaList()
		{
			listPanel.alpha = 0f;

			// Sets the event type along with the list so it stays in step with the selected tab.
			if (currentTab == 0) {
				_currentAreaEventType = AreaEventDisplayType.DAILY;
				_areas = dailyAreas.AsReadOnly ();
			} else {
				_currentAreaEventType = AreaEventDisplayType.EVENT;
				_areas = keyAreas.AsReadOnly ();
			}

			yield return StartCoroutine (SetAreaList (_areas));

			tabList.SetActiveTab(currentTab);

			listPanel.alpha = 1f;
			var showSeq = GetListShowSequence ();

			// Waits one frame after rebuilding the list before playing the entry animation.
			yield return null;
			yield return showSeq.Play ().WaitForCompletion ();
		}

		protected virtual void SetupTabList()
		{
			tabList.gameObject.SetActive (true);
			tabList.ClearTabList ();
			// Tab 0 is the weekly (daily) list and tab 1 the gate list, matching the currentTab
			// mapping in ChangeAreaList.
			tabList.AddTab(Localize.Get("home.limited_quest.weekly.tab"),	 300);
			tabList.AddTab(Localize.Get("home.limited_quest.gate.tab"), 	300);

			// Enable Enter Key Noti if available in Event
			for (int i = 0; i < keyAreas.Count; i++) {
				if (keyAreas [i].HasChallengeableGateStage(Difficulty.NORMAL)) {
					tabList.SetSimpleNotiActive (1);
					break;
				}
			}

			// Opens on the tab that matches the event type set through SetCurrentType, so DAILY
			// gives tab 0 and anything else gives tab 1.
			currentTab = (_currentAreaEventType == AreaEventDisplayType.DAILY) ? 0 : 1;
			tabList.SetActiveTab(currentTab);
			tabList.OnTabClick = OnSelectTab;
			tabList.SetupListPosition ();
		}

		protected virtual void OnSelectTab (int tabIdx)
		{
			// Clicks before SetupComplete or after an area was chosen are ignored.
			if (isCanTap == false) {
				return;
			}

			// busy stays set until the rebuilt list's show sequence finishes.
			SetBusy (true);
			SoundManager.PlaySE (DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.CHANGE);

			currentTab = tabIdx;
			StartCoroutine(ChangeAreaList());
		}
	}
}
