/*
 * Confirmation screen shown before a quest starts. Start scales the fixed and movable UI to the
 * screen height and wires the execute button. SetupStart fills the team number, four card slots,
 * the stamina before and after, and the stage name and attribute icon, then enables the execute
 * button unless an end-content mission needs a different leader card. OnTapExecute sets busy and
 * either goes straight to questSelectDisplay.SelectConfirm or, when the stage needs keys, first
 * asks through confirmWindow. EndTaskStart clears busy and stops the card and attribute
 * animations.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

using Network;
using TalsaRa;
using GameEnum;

namespace Home.Quest
{
	public class QuestConfirmContent : QuestSelectContentBase
	{
		//==============================================================================
		// Define.
		//==============================================================================
		/// <summary>基本UIの高さ.</summary>
		private const float BASE_UI_HEIGHT = 1138.0f;
		
		//==============================================================================
		// Inspector fields.
		//==============================================================================
		[SerializeField] private DalnomexButtonBase executeButton;
		[SerializeField] private QuestDeckModule deckModule;
		[SerializeField] private UILabel teamNumLabel;

		[SerializeField] private UILabel beforeStamina;
		[SerializeField] private UILabel afterStamina;
		[SerializeField] private UILabel reduceStamina;

		[SerializeField] private UISprite stageBase;
		[SerializeField] private UILabel stageName;
		[SerializeField] private UISprite stageAttribute;

		[SerializeField] private UISprite supporterIcon;
		[SerializeField] private UILabel supporterLabel;

		[SerializeField] private UIWidget fixUI;
		[SerializeField] private UIWidget movableUI;
		[SerializeField] private UILabel warnningLabel;
		[SerializeField] private GameObject staminaBase;
		[SerializeField] private List<UIWidget> baseSprites;

		/// <summary>
		/// Key-use confirmation; its OK callback continues to SelectConfirm and its cancel callback
		/// clears busy.
		/// </summary>
		[SerializeField] protected UseQuartzWindow confirmWindow;
		
		//==============================================================================
		// Properrty & Field.
		//==============================================================================
		/// <summary>タップされているかどうか.</summary>
		public bool busy { get; private set; }

		public override SelectState selectState { get { return SelectState.CONFIRM; } }

		/// <summary>
		/// Created by SetupStage only for stages with attributes, and killed in EndTaskStart.
		/// </summary>
		private Sequence attrSeq;

		//==============================================================================
		// MonoBehaviour methods.
		//==============================================================================
		private void Start()
		{
			// 画面の解像度毎にスケールを算出
			Vector2 screenSize = ScreenManager.ScreenSize;
			// A 2276-pixel-high screen gives a scale of 2.0.
			float calcScale = screenSize.y / BASE_UI_HEIGHT;
			Vector3 scale = new Vector3(calcScale, calcScale, 1.0f);
			
			// UIにスケールを適用
			fixUI.transform.localScale = scale;
			movableUI.transform.localScale = scale;

			// BG幅
			int width = Mathf.FloorToInt(ScreenManager.ScreenSize.x / calcScale);
			// The width is divided by the scale so the backgrounds span the screen once scaled; a
			// 1080-wide screen at scale 2.0 gives 540.
			baseSprites.ForEach(ui=>{
				ui.width = width;
			});

			// ボタンの登録
			executeButton.onClick = OnTapExecute;

			// 操作許可
			SetBusy(false);
		}
		
		//==============================================================================
		// Inherit methods.
		//==============================================================================
		public override IEnumerator SetupStart()
		{
			// The panel starts fully transparent.
			panel.enabled = true;
			panel.alpha = 0;

			// チーム番号
			int deckNum = (int)(questSelectDisplay.selectedData.selectDeck ?? DalnomexDataManager.CurrentUserDeck);	// 0始まり
			// The deck falls back to the current user deck when none was selected; the index is
			// 0-based, so deck 0 shows as team 1.
			teamNumLabel.text = Localize.Get("home.quest_deck.team_num", deckNum + 1);	// 表示は1始まり

			DeckType currentQuest = DalnomexDataManager.CurrentUserDeck;
			// Uses the same fallback as deckNum, so the label and the cards come from the same
			// deck.
			UserDeckInfo userDeck = DalnomexDataManager.GetUser().GetUserDecks().userDecks[questSelectDisplay.selectedData.selectDeck ?? currentQuest];
			SupporterInfo suppoter = questSelectDisplay.selectedData.suppoter;
			
			// デッキ情報の作成
			List<Tuple<UserCardInfo, ParameterInfo, ParameterInfo>> cards = new List<Tuple<UserCardInfo, ParameterInfo, ParameterInfo>>();
			// Always four entries: slot 3 is the supporter when there is one, deck cards fill the
			// others, and empty slots get all-null tuples.
			for(int i=0; i<4; i++) {
				if (i == 3 && suppoter != null) {
					cards.Add(new Tuple<UserCardInfo,ParameterInfo,ParameterInfo>(suppoter.mainCard, suppoter.totalParameter, suppoter.additionalParameter));
				}else if(userDeck.cards.Count > i) {
					// CalcParameter's two results become the second and third tuple items, in the
					// same layout as the supporter's total and additional parameters.
					Tuple<ParameterInfo, ParameterInfo> parameters = UserDeckHelper.CalcParameter(userDeck.cards[i]);
					cards.Add(new Tuple<UserCardInfo,ParameterInfo,ParameterInfo>(userDeck.cards[i].main, parameters.Item1, parameters.Item2));
				}else {
					cards.Add(new Tuple<UserCardInfo,ParameterInfo,ParameterInfo>(null, null, null));
				}
			}

			// スタミナ情報
			StageInfo stage = DalnomexDataManager.GetMaster().GetStageInfo(questSelectDisplay.selectedData.stageId);
			// Current life minus the stage's cost: 30 life and a cost of 10 show 30 and 20.
			int stamina = stage.consumptionStamina;
			reduceStamina.text = Localize.Get("home.quest_select.confirm.reduce_stamina", stamina);
			beforeStamina.text = string.Empty + DalnomexDataManager.GetUser().lifeCount;
			afterStamina.text = string.Empty + (DalnomexDataManager.GetUser().lifeCount - stamina);
			
			// ステージ情報
			SetupStage(stage);
			// SetupStage has already written and measured this same name.
			stageName.text = stage.name;

			// サポーター
			bool enable = (suppoter != null);
			// The supporter icon and label show only when a supporter was chosen.
			supporterIcon.enabled = enable;
			supporterLabel.enabled = enable;

			// 各カード
			deckModule.Setup(cards);
			
			// 実行出来ないクエストのチェック
			EndContentMissionInfo ecData = DalnomexDataManager.GetEndContentData().challengingMission;
			// A mission that spends stamina in this area or clears this stage needs a specific
			// card in deck slot 0; without it the button is disabled, the required card's name is
			// shown, and setup ends before the button could be enabled.
			if (ecData != null) {
				if( ecData.category == GameEnum.EcMissionCategory.STAMINA_SPEND && ecData.detail.targetId == stage.areaId ||
				   	ecData.category == GameEnum.EcMissionCategory.STAGE_CLEAR && ecData.detail.targetId == stage.stageId ) {
					if (userDeck.cards [0].main.cardId != ecData.detail.subTargetId) {
						SetExecuteButton (false);
						warnningLabel.text = Localize.Get ("ec.quest.required_card", DalnomexDataManager.GetMaster().GetCardInfo (ecData.detail.subTargetId).name);
						yield break;
					}
				}
			}

			SetExecuteButton (true);
		}

		private void SetExecuteButton(bool active)
		{
			// Disabled shows as 30% alpha with the warning visible and the stamina panel hidden;
			// enabled is the reverse.
			executeButton.widget.alpha = (active ? 1.0f : 0.3f);
			executeButton.enabledCollider = active;
			warnningLabel.enabled = ! active;
			staminaBase.SetActive (active);
		}

		private void SetupStage(StageInfo stage){
			// The attribute blink animation and the extra label width are used only when the stage
			// has at least one attribute.
			bool showAttrIcon = (stage.attributes != null && stage.attributes.Count > 0);
			
			if(showAttrIcon){
				attrSeq = QuestHelper.CreateAttrIconAnimation(stageAttribute, stage.attributes);
			}
			
			stageName.text = stage.name;
			stageName.MakePixelPerfect();
			// The label is sized to its printed text, then widened by 70 to fit the attribute icon
			// or by 10 without it.
			stageName.width = Mathf.CeilToInt(stageName.printedSize.x);
			stageName.width += showAttrIcon? 70 : 10;
		}

		private void SetBusy(bool busy)
		{
			this.busy = busy;

			// Only the execute button's collider is toggled; its alpha and the warning label are
			// left as they are.
			if(busy) {
				executeButton.enabledCollider = false;
			}else{
				executeButton.enabledCollider = true;
			}
		}

		public override void SetupComplete()
		{
			// チュートリアルの場合はメロを表示する.
			if(DalnomexDataManager.GetUser().tutorial.isCleared == false){
				// The tutorial prompt is shown only while the tutorial is not cleared.
				PlayMainTutorial();
			}

			//パラメータの変動を演出中の場合は、リスタートする.
			deckModule.StartParameterAnimation();
		}
		
		public override void EndTaskStart()
		{
			// Clears busy so the button responds again if this screen is shown once more.
			SetBusy(false);

			//チュートリアル用メロの消去.
			if(DalnomexDataManager.GetUser().tutorial.isCleared == false){
				TutorialController.CloseController(null);
			}
			
			//パラメータの変動を演出中の場合は、一時停止する.
			deckModule.StopParameterAnimation();

			//種族の明滅を演出中の場合は、一時停止する.
			if(attrSeq != null){
				// Kills the attribute tween without completing it.
				attrSeq.Kill(false);
			}
		}

		private void OnTapExecute()
		{
			// 選択ボタンの停止
			SetBusy(true);

			// 合鍵が必要な場合は確認ウィンドウを表示
			StageInfo stage = DalnomexDataManager.GetMaster().GetStageInfo(questSelectDisplay.selectedData.stageId);
			// A stage that needs keys must be confirmed through the window before continuing.
			if (stage.mode != null && stage.mode.keyQuantity > 0) {
				this.ShowUseKeyConfirmWindow (stage);
				return;
			}

			// 選択情報と一緒に戻る
			questSelectDisplay.SelectConfirm();
		}
		public Vector3 GetSubButtonPosition()
		{
			return executeButton.transform.localPosition;
		}

		protected override IEnumerator PlayMainTutorialCoroutine(){
			// Positions come from the button's local position: the speech bubble sits 280 above it
			// and the arrow is nudged 2 left and 4 up.
			var pos = executeButton.transform.localPosition;
			TutorialController.OpenController(() => {
				TutorialController.OpenSpeak(Localize.Get("tutorial.dalnomex.text.6"),
				                             pos.y + 280,
				                             null,
				                             ()=>{
					TutorialController.SetActiveHighlightOutsideCollider(true);
				});

				TutorialController.OpenHighlight( executeButton.widget.width, executeButton.widget.height,
				                                 new Vector3(pos.x - 2, pos.y + 4, pos.z),
				                                 TutorialHighlight.ArrowType.LARGE,
				                                 TutorialHighlight.ArrowDirection.DOWN);
			});
			yield return 0;
		}

		//==============================================================================
		// protected methods.
		//==============================================================================
		protected virtual void ShowUseKeyConfirmWindow(StageInfo stage)
		{
			// A null item counts as 0 keys held when passed to the window.
			UserKeyItemInfo item = DalnomexDataManager.GetUser().GetUserKeyItem (stage.area.keyItemId);

			if (confirmWindow != null) {
				confirmWindow.OpenWindow(this.gameObject,
					UseQuartzWindow.MessageType.USE_QUEST_KEY,
					item != null ? item.quantity : 0,
					stage.mode.keyQuantity,
					stage.area.keyItemId,
					() => {
						questSelectDisplay.SelectConfirm();
					},
					() => {
						SetBusy(false);
					}
				);
			}
		}
	}
}
