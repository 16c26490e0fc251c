/*
 * Shows the supporter-selection tab of the battle settings screen. SetupStart fetches the
 * supporter list only when it is still empty. It then builds a fixed pool of real cells plus one
 * virtual cell per supporter and puts both in the shared list area. GetContentShowSequence or
 * UpdateSupporters later fades the cells in and releases the busy lock. The change button cycles
 * every visible cell through user, skill and sub views, and the update button refetches and
 * rebuilds the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using DG.Tweening;
using UnityEngine;
using CommonTransition = DalnomexCommonAnimation.CommonTransition;

namespace Home.BattleSetting
{
	/// <summary>
	/// Vertical margins in pixels that SetupStart applies to the shared list area while this tab is
	/// active.
	/// </summary>
	public class BattleSelectSupport : BattleSettingContentBase
	{
		protected const int LIST_TOP_MARGIN = 449;
		protected const int LIST_BOTTOM_MARGIN = 230;

		public enum ShowType
		{
			USER,
			SKILL,
			SUB
		}

		[SerializeField]
		BattleSupporterRealCell suppoterPrefab;
		[SerializeField]
		DalnomexButtonBase changeButton;
		[SerializeField]
		DalnomexButtonBase updateButton;
		[SerializeField]
		protected UILabel announceMessage;
		[SerializeField]
		protected UISprite noSupportNoti;
		const int CELL_COUNT = 10; // 一度に表示するセルの数
		protected List<ListVirtualCellBase> virtualSuppoters;

		/// <summary>
		/// The view shown on every real cell; ChangeShowType advances it USER, SKILL, SUB, then
		/// back to USER.
		/// </summary>
		protected ShowType showType { get; private set; }
		bool hasNoSupportBonus;

		public override SelectState selectState { get { return SelectState.SUPPORT; } }
		public override string commonTitle { get { return Localize.Get("ui.header_title.quest_supporter"); } }
		public override string commonHelp { get { return "quest_support"; } }

		protected override void OnStart ()
		{
			changeButton.onClick = OnClickChangeButton;
			updateButton.onClick = OnClickUpdateButton;
		}

		public override IEnumerator SetupStart ()
		{
			// Busy stays set after setup ends; the callback in GetContentShowSequence clears it
			// once the cells have faded in.
			SetBusy (true);

			showType = ShowType.USER;
			Network.AreaInfo area = DalnomexDataManager.GetMaster ().GetAreaInfo(battleSettingDisplay.selectedAreaId);
			Network.StageInfo stage = DalnomexDataManager.GetMaster ().GetStageInfo(battleSettingDisplay.selectedStageId);
			// The bonus needs both conditions: the area multiplier must exceed 1 and the stage
			// must allow it. A multiplier of exactly 1 gives no bonus even if the stage flag is
			// set.
			hasNoSupportBonus = area.noSupportBonus > 1f && stage.hasNoSupportBonus;

			if (announceMessage != null) {
				if (hasNoSupportBonus) {
					announceMessage.text = Localize.Get("home.no_support_bonus.announce");
				} else {
					announceMessage.text = Localize.Get("home.quest_support.announce");
				}
			}
			battleSettingDisplay.SetSupporterCellAction(OnClickDeckMemberCell);

			ListAreaSizeChanger changer = new ListAreaSizeChanger(LIST_TOP_MARGIN, LIST_BOTTOM_MARGIN);
			changer.ApplyTo(listArea);

			// Supporters already held by the display are reused, so re-entering this tab triggers
			// no new fetch.
			if (battleSettingDisplay.supporters.Count == 0) {
				bool supporterLoaded = false;
				battleSettingDisplay.UpdateSupporters (() => {
					supporterLoaded = true;
				});

				// Blocks the coroutine until the display's callback sets the flag. If that
				// callback never fires, setup never finishes.
				yield return new WaitUntil (() => supporterLoaded);
			}

			yield return StartCoroutine (SetSuppoterList (ShowType.USER));
		}

		public override void SetupComplete ()
		{
			if (noSupportNoti != null) {
				noSupportNoti.gameObject.SetActive(hasNoSupportBonus);
			}
		}

		/// <summary>
		/// Leaves busy set and removes the cell click action, so nothing on the outgoing tab reacts
		/// during the transition.
		/// </summary>
		public override void EndTaskStart ()
		{
			SetBusy (true);

			if (noSupportNoti != null) {
				noSupportNoti.gameObject.SetActive(false);
			}

			battleSettingDisplay.SetSupporterCellAction (null);
			battleSettingDisplay.ClearSupporters ();
			listArea.ListClear ();
			battleSettingDisplay.GetNotiController().Hide();
			virtualSuppoters.Clear ();
		}

		/// <summary>
		/// Rebuilds the list from scratch, because every call to SetSupporterCells adds another set
		/// of real cells. Clearing first keeps the list area from holding duplicates.
		/// </summary>
		IEnumerator SetSuppoterList (ShowType showtype = ShowType.USER)
		{
			listArea.ListClear ();
			battleSettingDisplay.GetNotiController().Hide();

			SetSupporterCells (battleSettingDisplay.supporters, showtype);

			listArea.SetVirtualCellList (virtualSuppoters);
			listArea.SortUpdate ();

			// 強制的に二度Setする(スクロールリストバグ対応)
			listArea.SetInitialize ();
			listArea.SetInitialize ();
			yield break;
		}

		/// <summary>
		/// Real cells are a reusable pool of CELL_COUNT views. Virtual cells hold the data, one per
		/// supporter, indexed by position in the list. With 25 supporters, 10 real cells are added
		/// and 25 virtual cells are made.
		/// </summary>
		protected virtual void SetSupporterCells (List<Network.SupporterInfo> supporters, ShowType showtype)
		{
			for (int i = 0; i < CELL_COUNT; i++) {
				BattleSupporterRealCell cell = BattleSupporterRealCell.Create(suppoterPrefab, OnClickHelperCell, LongPressHelper);
				// Only the widget for the current showType is visible. The other two stay at alpha
				// 0, so ChangeShowType can fade between them.
				cell.userWidget.alpha = (showType == ShowType.USER) ? 1 : 0;
				cell.skillWidget.alpha = (showType == ShowType.SKILL) ? 1 : 0;
				cell.subWidget.alpha = (showType == ShowType.SUB) ? 1 : 0;
				listArea.CellAdd (cell);
			}

			this.showType = showType;

			//このタイミングで生成
			virtualSuppoters = new List<ListVirtualCellBase>();
			for (int i = 0; i < supporters.Count; i++) {
				virtualSuppoters.Add(new BattleSupporterVirtualCell(i, supporters[i], battleSettingDisplay.selectedAreaId));
			}
		}

		/// <summary>
		/// Refetches unconditionally, unlike SetupStart, and keeps the current view type when
		/// rebuilding. Busy is released only after the fade-in finishes.
		/// </summary>
		protected virtual IEnumerator UpdateSupporters()
		{
			SetBusy(true);
			bool supporterLoaded = false;
			battleSettingDisplay.UpdateSupporters (() => {
				supporterLoaded = true;
			});

			yield return new WaitUntil (() => supporterLoaded);

			yield return StartCoroutine (SetSuppoterList (this.showType));
			
			Sequence seq = CommonTransition.FadeSlideIn (GetCellWidgets(), false);
			seq.AppendCallback(() => {
				// With no supporters at all, the display's notice for this tab's state is shown in
				// place of an empty list.
				if(virtualSuppoters.Count == 0) {
					battleSettingDisplay.GetNotiController().Show(selectState);
				}
				SetBusy(false);
			});
			yield return seq.Play().WaitForCompletion();
		}

		/// <summary>
		/// Joined tweens run on all cells in parallel. The hide group finishes, then the callback
		/// advances showType, then the show group runs. Starting at SKILL, each cell fades its
		/// skill widget out and its sub widget in, ending at SUB.
		/// </summary>
		protected IEnumerator ChangeShowType()
		{
			SetBusy(true);
			Sequence hideSeq = DOTween.Sequence();
			Sequence showSeq = DOTween.Sequence();

			List<ListRealCellBase> cells = battleSettingDisplay.GetRealCells(true);
			for (int i = 0; i < cells.Count ; i++)
			{
				BattleSupporterRealCell cell = cells[i] as BattleSupporterRealCell;
				if (showType == ShowType.USER) {
					hideSeq.Join(CommonTransition.FadeOut(cell.userWidget));
					showSeq.Join(CommonTransition.FadeIn(cell.skillWidget));
				} else if (showType == ShowType.SKILL) {
					hideSeq.Join(CommonTransition.FadeOut(cell.skillWidget));
					showSeq.Join(CommonTransition.FadeIn(cell.subWidget));
				} else {
					hideSeq.Join(CommonTransition.FadeOut(cell.subWidget));
					showSeq.Join(CommonTransition.FadeIn(cell.userWidget));
				}
			}
			
			hideSeq.AppendCallback(delegate {
				if(showType == ShowType.USER) {
					this.showType = ShowType.SKILL;
				} else if(showType == ShowType.SKILL) {
					this.showType = ShowType.SUB;
				} else{ 
					this.showType = ShowType.USER;
				}
			});

			hideSeq.Append(showSeq);
			yield return hideSeq.Play().WaitForCompletion();
			SetBusy(false);
		}

		public override Sequence GetContentShowSequence ()
		{
			// The panel fades in first, then the cells slide in. Only after both does the callback
			// clear the busy flag that SetupStart set.
			Sequence seq = CommonTransition.FadeIn (panel);
			seq.Append (CommonTransition.FadeSlideIn (GetCellWidgets (), false));
			seq.AppendCallback(() => {
				if(virtualSuppoters.Count == 0) {
					battleSettingDisplay.GetNotiController().Show(selectState);
				}
				SetBusy(false);
			});
			return seq;
		}

		void OnClickChangeButton ()
		{
			if (!IsActionEnabled) return;
			StartCoroutine(ChangeShowType());
		}

		void OnClickUpdateButton ()
		{
			if (!IsActionEnabled) return;
			StartCoroutine(UpdateSupporters());
		}

		/// <summary>
		/// Index 0 or below means the main card, and index k means subCards[k-1]. With two sub
		/// cards, index 3 checks 2 &lt; 2, which fails, so the slot is empty and nothing opens.
		/// </summary>
		void LongPressHelper (Network.SupporterInfo support, int index) {
			Network.UserCardInfo card = null;
			if (index <= 0) {
				// mainCard
				card = support.mainCard;
			} else if (index-1 < support.subCards.Count) {
				// subCard
				card = support.subCards[index-1];
			} else {
				// empty
				return;
			}
			battleSettingDisplay.SelectCardDetail(card, true, ReturnType.SUPPORTER_CARD_DETAIL);
			SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.MOVE);
		}

		void OnClickHelperCell(Network.SupporterInfo support)
		{
			// Locks the tab at once so no second tap can fire while the display handles the
			// selection.
			SetBusy(true);
			battleSettingDisplay.SelectSupporter(support);
			SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);
		}


		/// <summary>
		/// Registered with the display through SetSupporterCellAction in SetupStart. It passes null
		/// to SelectSupporter instead of a supporter.
		/// </summary>
		public void OnClickDeckMemberCell()
		{
			SetBusy(true);
			battleSettingDisplay.SelectSupporter(null);
			SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);
		}
	}
}
