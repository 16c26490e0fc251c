/*
 * Builds the quest confirmation screen shown before a battle. It scales the fixed and movable UI
 * to the screen height and fills the deck module with four card slots, the fourth taken by a
 * selected supporter. It also shows stamina before and after the stage cost and animates stage
 * attribute icons. SetupStart leaves the screen busy, SetupComplete starts parameter animations
 * and releases it, and EndTaskStart marks it busy again and stops them. The execute button is
 * blocked with a warning when an active end-content mission for this stage or area requires a card
 * that is not the deck's first card; otherwise pressing it either asks about key use or confirms
 * through battleSettingDisplay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Network;
using DG.Tweening;
using TalsaRa;
using Dalnomex.Api;

namespace Home.BattleSetting
{
	public class BattleConfirm : BattleSettingContentBase
	{
		/// <summary>
		/// Reference height of the layout; OnStart divides the screen height by it to get one
		/// uniform scale for both UI roots.
		/// </summary>
		const float BASE_UI_HEIGHT = 1138f;

		[SerializeField]
		protected DalnomexButtonBase executeButton;

		[SerializeField]
		protected DeckModule deckModule;

		[SerializeField]
		protected UILabel teamNumLabel;

		[SerializeField]
		protected UILabel beforeStamina;

		[SerializeField]
		protected UILabel afterStamina;

		[SerializeField]
		protected UILabel reduceStamina;

		[SerializeField]
		protected UISprite stageBase;

		[SerializeField]
		protected UILabel stageName;

		[SerializeField]
		protected UISprite stageAttribute;
		[SerializeField]
		protected UISprite supporterIcon;
		[SerializeField]
		protected UILabel supporterLabel;

		[SerializeField]
		protected UIWidget fixUI;

		[SerializeField]
		protected UIWidget movableUI;

		[SerializeField]
		protected UILabel warnningLabel;

		[SerializeField]
		protected GameObject staminaBase;

		[SerializeField]
		protected List<UIWidget> baseSprites;

		Sequence attrSeq;

		public override SelectState selectState
		{
			get { return SelectState.CONFIRM; }
		}

		public override string commonTitle
		{
			get { return Localize.Get("ui.header_title.quest_confirm"); }
		}

		public override bool enableCommonMenu
		{
			get { return false; }
		}

		protected override void OnStart()
		{
			Vector2 size = TalsaRa.ScreenManager.ScreenSize;
			// For a 750x1334 screen the scale is 1334 / 1138 ≈ 1.172, so both roots grow by that
			// factor.
			float scale = size.y / BASE_UI_HEIGHT;
			Vector3 resizeScale = new Vector3(scale, scale, 1f);
			fixUI.transform.localScale = resizeScale;
			movableUI.transform.localScale = resizeScale;
			// Width in unscaled units that fills the screen after scaling: 750 / 1.172 ≈ 639.8,
			// floored to 639, so the base sprites span the full width at any aspect ratio.
			var w = Mathf.FloorToInt(TalsaRa.ScreenManager.ScreenSize.x / scale);
			baseSprites.ForEach(ui => ui.width = w);

			if (executeButton != null) {
				executeButton.onClick = OnClickExecuteButton;
			}
		}

		public override IEnumerator SetupStart()
		{
			SetBusy(true);

			// 挑戦するデッキ番号を表示
			var deckNum = (int)battleSettingDisplay.selectedUserDeck.GetValueOrDefault(DalnomexDataManager.CurrentUserDeck);
			teamNumLabel.text = Localize.Get("home.quest_deck.team_num", deckNum + 1);

			var currentQuest = DalnomexDataManager.CurrentUserDeck;
			// If no deck is selected, the current user deck is used for the list index. The deck
			// number label above uses the same fallback.
			var userDeck = DalnomexDataManager.GetUser().GetUserDecks().userDecks[battleSettingDisplay.selectedUserDeck.GetValueOrDefault(currentQuest)];
			var suppoter = battleSettingDisplay.selectedSupporter;
			var cards = new List<Tuple<UserCardInfo, ParameterInfo, ParameterInfo>>();
			// Always builds exactly four slots, so the deck module gets a fixed-length list;
			// positions the deck doesn't fill become all-null tuples.
			for (int i = 0; i < 4; i++)
			{
				//4枚目で助っ人が指定されている場合は助っ人のカードを使う
				if (i == 3 && suppoter != null)
				{
					cards.Add(new Tuple<UserCardInfo, ParameterInfo, ParameterInfo>(suppoter.mainCard, suppoter.totalParameter, suppoter.additionalParameter));
				}
				else if (userDeck.cards.Count > i)
				{
					var parameters = UserDeckHelper.CalcParameter(userDeck.cards[i]);
					cards.Add(new Tuple<UserCardInfo, ParameterInfo, ParameterInfo>(userDeck.cards[i].main, parameters.Item1, parameters.Item2));
				}
				else
				{
					cards.Add(new Tuple<UserCardInfo, ParameterInfo, ParameterInfo>(null, null, null));
				}
			}

			var stage = DalnomexDataManager.GetMaster().GetStageInfo(battleSettingDisplay.selectedStageId);
			var stamina = stage.consumptionStamina;

			reduceStamina.text = Localize.Get("home.quest_select.confirm.reduce_stamina", stamina);
			beforeStamina.text = string.Empty + DalnomexDataManager.GetUser().lifeCount;
			afterStamina.text = string.Empty  + (DalnomexDataManager.GetUser().lifeCount - stamina);

			SetupStage(stage);
			stageName.text = stage.name;

			supporterIcon.enabled = supporterLabel.enabled = suppoter != null;
			deckModule.Setup(cards);

			//選択チェック
			var ecData = DalnomexDataManager.GetEndContentData().challengingMission;

			// The && pairs bind before ||, so the card requirement applies when the mission
			// targets this stage's area or this exact stage.
			if (ecData != null)
			{
				//対象の部屋だった場合
				if (ecData.category == GameEnum.EcMissionCategory.STAGE_AREA && ecData.detail.targetId == stage.areaId ||
					ecData.category == GameEnum.EcMissionCategory.STAGE_CLEAR && ecData.detail.targetId == stage.stageId)
				{
					//カードIDが合致しているかチェック
					if (userDeck.cards[0].main.cardId != ecData.detail.subTargetId)
					{
						// The yield break below skips SetExecuteButton(true) at the end, leaving
						// the button blocked with the warning showing.
						SetExecuteButton(false);
						warnningLabel.text = Localize.Get("ec.quest.required_card", DalnomexDataManager.GetMaster().GetCardInfo(ecData.detail.subTargetId).name);
						yield break;
					}
				}
			}

			SetExecuteButton(true);
		}

		/// <summary>
		/// A blocked button is dimmed to 30% alpha and loses its collider, the warning label is
		/// shown and the stamina panel is hidden; active reverses all four.
		/// </summary>
		protected void SetExecuteButton(bool active)
		{
			executeButton.widget.alpha = active ? 1f : 0.3f;
			executeButton.enabledCollider = active;
			warnningLabel.enabled = !active;

			staminaBase.SetActive(active);
		}

		public override void SetupComplete()
		{
			deckModule.StartParameterAnimation();
			SetBusy(false);
		}

		public override void EndTaskStart()
		{
			SetBusy(true);
			deckModule.StopParameterAnimation();

			// attrSeq is only created for stages with attributes, so it can be null here.
			if (attrSeq != null)
			{
				attrSeq.Kill();
			}
		}

		/// <summary>
		/// Starts the attribute icon animation when the stage has attributes, then sizes the name
		/// label to its printed text plus 70 units when the icon is used or 10 otherwise, e.g. a
		/// printed width of 241.3 becomes 242 + 70 = 312.
		/// </summary>
		void SetupStage(StageInfo stage)
		{
			var hasAttr = stage.attributes != null && stage.attributes.Count > 0;

			if (hasAttr)
			{
				attrSeq = QuestHelper.CreateAttrIconAnimation(stageAttribute, stage.attributes);
			}

			stageName.text = stage.name;
			stageName.MakePixelPerfect();
			stageName.width = Mathf.CeilToInt(stageName.printedSize.x);
			stageName.width += hasAttr ? 70 : 10;
		}

		void OnClickExecuteButton()
		{
			// Busy is set before either branch, so the screen takes no more input while the key
			// window or the selection confirmation proceeds.
			SetBusy(true);

			var stage = DalnomexDataManager.GetMaster().GetStageInfo(battleSettingDisplay.selectedStageId);

			// スタミナ以外に鍵消費が必要な場合は確認を取る
			if (stage.mode != null && stage.mode.keyQuantity > 0) {
				ShowUseKeyConfirmWindow(stage);
				return;
			}

			battleSettingDisplay.SelectConfirm();
		}
	}
}
