/*
 * Base for each tab content of the battle settings screen. Unity's Awake and Start are forwarded
 * to the OnAwake and OnStart overrides. A tab switch calls SetupStart, SetupComplete, EndTaskStart
 * and EndTaskComplete on the tabs involved, and the show and hide sequences drive the fades. Two
 * flags, busy and locked, together decide whether input is accepted, and every change is pushed to
 * the shared list area and tab list. The list area, list panel, tab list and tutorial controller
 * all come from the owning display.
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
	/// バトル設定画面の各タブコンテンツの基底クラス
	/// </summary>
	public class BattleSettingContentBase : MonoBehaviourExtend
	{
		[SerializeField]
		protected UIPanel _panel;
		public virtual UIPanel panel 
		{
			get { return _panel; }
		}

		[SerializeField]
		protected BattleSettingDisplayBase battleSettingDisplay;

		[SerializeField]
		protected UIWidget container;

		[SerializeField]
		protected UseQuartzWindow confirmWindow;

		// 上タブメニューを表示するか
		public virtual bool enableCommonMenu { get { return true; } }
		// 戻るボタンを表示するか
		public virtual bool enableBackButton { get { return true; } }

		/// <summary>
		/// このコンテンツの状態
		/// </summary>
		public virtual SelectState selectState { get { return SelectState.AREA; } }

		/// <summary>
		/// A null default means the tab supplies no action of its own for the back button.
		/// </summary>
		public virtual Action OnClickBackButton { get { return null; } }

		/// <summary>
		/// このコンテンツのヘッダー表示名
		/// </summary>
		public virtual string commonTitle { get { return string.Empty; } }

		/// <summary>
		/// このコンテンツの遷移ヘルプ画面URL
		/// </summary>
		public virtual string commonHelp { get { return string.Empty; } }

		/// <summary>
		/// このコンテンツに切り替わる前に実行される処理
		/// </summary>
		public virtual Action OnStartAction { get { return null; } }

		/// <summary>
		/// 操作禁止フラグ(独自管理)
		/// </summary>
		public bool busy { get; protected set; }

		/// <summary>
		/// Set from outside through SetContentLock, separate from busy, so a tab's own busy
		/// handling cannot release an outside lock.
		/// </summary>
		public bool locked { get; protected set; }

		/// <summary>
		/// Input is accepted only while neither busy nor locked is set.
		/// </summary>
		protected virtual bool IsActionEnabled { get { return !busy && !locked; } }

		void Awake()
		{
			OnAwake();
		}
		
		void Start ()
		{
			OnStart();
		}

		protected virtual void OnStart () {}
		protected virtual void OnAwake () {}

		/// <summary>
		/// このコンテンツ切り替え時にアルファ0で反映されるので
		/// 切り替え直前の諸々のセットアップが必要ならここに。
		/// </summary>
		public virtual IEnumerator SetupStart()
		{
			yield break;
		}

		public virtual void SetupComplete()
		{
		}

		/// <summary>
		/// 切り替え元のコンテンツ. 次のシーケンス直前に呼ばれるので各終了運動要素をここでも入れておく
		/// </summary>
		public virtual void EndTaskStart()
		{
		}

		/// <summary>
		/// 切り替え元のコンテンツ. 次のシーケンス完全に終わった後に呼ばれるので
		/// アルファ0を設定するのに使う. アルファ0にすると裏で動いているアニメが止まる
		/// </summary>
		public virtual void EndTaskComplete()
		{
		}

		protected virtual void SetBusy(bool isBusy)
		{
			busy = isBusy;
			// Scrolling and the tab list follow the combined flag, not just busy, so clearing busy
			// leaves them disabled while locked.
			listArea.ScrollEnable = IsActionEnabled;
			tabList.SetActionEnabled(IsActionEnabled);
		}

		public virtual void SetContentLock(bool isLocked)
		{
			locked = isLocked;
			listArea.ScrollEnable = IsActionEnabled;
			tabList.SetActionEnabled(IsActionEnabled);
		}

		public void MoveContent(bool center)
		{
			Vector3 pos = Vector3.zero;
			// An off-center panel sits one screen width to the right, at alpha 0 and disabled.
			if (!center) {
				pos.x = ScreenManager.ScreenSize.x;
			}
			panel.transform.localPosition = pos;
			panel.alpha = center ? 1 : 0;
			panel.enabled = center;
		}

		protected ListDragArea listArea
		{
			get { return battleSettingDisplay.listArea; }
		}
		protected UIPanel listPanel
		{
			get { return battleSettingDisplay.listAreaPanel; }
		}

		protected ListDragObject listObject
		{
			get { return battleSettingDisplay.listObject; }
		}

		// 位置補正割合
		protected float CorrectRate(int targetIndex, int maxCellCount, float cellSize, bool isAlignCenter = false)
		{
			// ターゲットが無い場合は0を返す
			if ((maxCellCount <= 0) || (targetIndex <= 0)) {
				return 0;
			}

			// In center mode the target is pushed down by half of the space left in the view after
			// one cell.
			float alignedMargin = (isAlignCenter) ? ((listArea.ViewRect.height - cellSize) / 2f) : 0;
			float edgeStart = listObject.edgeStart;
			float edgeEnd = listObject.edgeEnd;

			// Example with edgeStart 0, edgeEnd 1000, 10 cells of size 100 and target 5: 1000 -
			// 4*100 = 600, giving 0.6. With centering and a view height of 500, the margin is 200,
			// so 1000 - (400 - 200) = 800, giving 0.8.
			float targetValue = Mathf.Clamp((edgeEnd - ((maxCellCount - 1 - targetIndex) * cellSize - alignedMargin)), edgeStart, edgeEnd);
			return Mathf.Clamp01((targetValue - edgeStart) / (edgeEnd - edgeStart));
		}

		/// <summary>
		/// タブリストの状態の一部を変更させたいことがあるので用意
		/// </summary>
		public ScrollListTab tabList {
			get {
				return battleSettingDisplay.scrollTabList;
			}
		}

		protected List<UIWidget> GetCellWidgets()
		{
			return battleSettingDisplay.GetCellWidgets();
		}

		/// <summary>
		/// このコンテンツを表示するシーケンスを返す.
		/// 終了運動の無い場合のデフォルトはフェードインの直線的アニメとなる
		/// </summary>
		public virtual Sequence GetContentShowSequence()
		{
			return CommonTransition.FadeIn (panel);
		}
		
		/// <summary>
		/// このコンテンツを非表示にするシーケンスを返す.
		/// 終了運動の無い場合のデフォルトはフェードアウトの直線的アニメとなる
		/// </summary>
		public virtual Sequence GetContentHideSequence()
		{
			return CommonTransition.FadeOut (panel);
		}

		protected bool IsTutorial {
			get {
				// True until the user's tutorial is marked as cleared.
				return !DalnomexDataManager.GetUser().tutorial.isCleared;
			}
		}
		protected TutorialInfoController TutorialController {
			get {
				return battleSettingDisplay.GetTutorialController();
			}
		}

		/// <summary>
		/// Does nothing by default, so PlayMainTutorial has no effect unless a tab overrides this.
		/// </summary>
		protected virtual IEnumerator PlayMainTutorialCoroutine ()
		{
			yield break;
		}

		/// <summary>
		/// 外から呼ばれるメインチュートリアル再生
		/// </summary>
		public void PlayMainTutorial ()
		{
			StartCoroutine (PlayMainTutorialCoroutine ());
		}

		protected virtual void ShowExpiredStageWindow ()
		{
			DalnomexCommonWindowBase popup = DalnomexCommonWindowBase.CreateCommonWindow (this.gameObject);
			popup.SetTitle (Localize.Get ("home.quest.term_expired.title"));
			popup.SetMessage (Localize.Get("home.quest.term_expired.message"));
			// The window closes before the display returns to the quest top screen.
			popup.AddWindowButton (DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE, delegate () {
				popup.Close ();
				battleSettingDisplay.ReturnToQuestTop ();
			});
			popup.Open ();
		}

		protected virtual void ShowUseKeyConfirmWindow (Network.StageInfo stage)
		{
			// A user without the key item is shown a held quantity of 0 rather than a null.
			Network.UserKeyItemInfo itemInfo = DalnomexDataManager.GetUser().GetUserKeyItem(stage.area.keyItemId);
			if (confirmWindow != null) {
				// Confirming passes control to the display. Cancelling clears busy, which the
				// caller is expected to have set. Without a confirm window nothing opens.
				confirmWindow.OpenWindow (this.gameObject, 
					UseQuartzWindow.MessageType.USE_QUEST_KEY, 
					(itemInfo != null) ? itemInfo.quantity : 0, stage.mode.keyQuantity, stage.area.keyItemId, () => {
						battleSettingDisplay.SelectConfirm ();
					}, () => {
						SetBusy(false);
					});
			}
		}

		/// <summary>
		/// 自身カードの詳細を表示
		/// </summary>
		/// <param name="card">カード</param>
		protected virtual void ShowCardDetail(Network.CardInfo card)
		{
			// Sets busy before handing off, so further taps are ignored until the display or the
			// tab clears it.
			if (!IsActionEnabled) return;
			SetBusy(true);
			battleSettingDisplay.SelectCardDetail(card, battleSettingDisplay.returnType);
		}

		/// <summary>
		/// サポーターデッキのカードの詳細を表示
		/// </summary>
		/// <param name="userCard">カード</param>
		protected virtual void ShowCardDetail(Network.UserCardInfo userCard, bool isSupporter)
		{
			if (!IsActionEnabled) return;
			SetBusy(true);
			battleSettingDisplay.SelectCardDetail(userCard, isSupporter, battleSettingDisplay.returnType);
		}
	}
}
