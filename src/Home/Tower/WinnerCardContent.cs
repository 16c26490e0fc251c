/*
 * Shows one winning deck slot: the main character's face, a tint taken from its attribute, two
 * parameter boxes, the leader skill and a row of thumbnails. Start builds one thumbnail per
 * container once. Setup(slotInfo) fills everything from the slot data and keeps the total box's
 * looping parameter sequence in _paramSeq. ChangeSlotViewMode steps the view mode, and
 * SetSlotViewMode swaps boxes, thumbnails and titles. The hide and show animations fade whichever
 * box the current mode uses, and long presses on card thumbnails go to MoveCardDetail or
 * OpenSkillPopup depending on that mode.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using DG.Tweening;

namespace Home.Tower
{
	public class WinnerCardContent : TalsaRa.MonoBehaviourExtend
	{
		/// <summary>
		/// Grey tint used when the slot is empty; it also goes to the leader skill whenever no
		/// skill is shown.
		/// </summary>
		private readonly Color32 UNDEFINED_ATTRIBUTE_COLOR = new Color32(135, 154, 161, 255);

		/// <summary>
		/// ChangeSlotViewMode passes the current value to Utility.NextEnumValue, so the member
		/// order here is the order the view steps through.
		/// </summary>
		public enum SlotViewMode
		{
			SUBCARD,
			ABILITY,
			SKILL,
		}
		/// <summary>
		/// Written only at the end of SetSlotViewMode; read by the hide/show animations and by
		/// OnLongTapIcon to decide what a box or press means.
		/// </summary>
		private SlotViewMode _currentViewMode;


		[SerializeField]
		private TextureAssetLoader charaTexture;

		[SerializeField]
		private UISprite titleParamBorder;
		[SerializeField]
		private UILabel titleParam;
		[SerializeField]
		private UISprite titleSubParamBorder;
		[SerializeField]
		private UILabel titleSubParam;

		[SerializeField]
		private UIWidget cardBox;
		[SerializeField]
		private UIWidget abilityBox;

		/// <summary>
		/// Thumbnail i in cards lives under cardContainer[i], and index i is passed to
		/// GetSlotCardInfo; index 0 is treated as the main card by SetSubCardIcons and
		/// SetSkillIcons.
		/// </summary>
		[SerializeField]
		private List<UIWidget> cardContainer;
		protected List<DalnomexThumbnailController> cards = new List<DalnomexThumbnailController>();

		[SerializeField]
		private WinnerParameterBox totalParamBox;

		[SerializeField]
		private List<UIWidget> abilityContainer;
		protected List<DalnomexThumbnailController> abilities = new List<DalnomexThumbnailController>();

		[SerializeField]
		private WinnerParameterBox abilityParamBox;

		[SerializeField]
		private WinnerLeaderSkill leaderSkill;

		[SerializeField]
		private List<UIWidget> changeColorWidgets;


		private Network.TowerWinnerDeckSlotInfo _slotInfo;

		/// <summary>
		/// Looping sequence from totalParamBox: paused on every mode change, restarted only for
		/// SUBCARD and SKILL, killed and cleared by StopParamAnimation.
		/// </summary>
		private Sequence _paramSeq;

		/// <summary>
		/// Callbacks set by the owner; each is invoked only when non-null.
		/// </summary>
		public Action<Network.SkillInfo, int, DalnomexThumbnailController> OpenSkillPopup;
		public Action<Network.CardInfo, List<int>, int, int> MoveCardDetail;


		// === Unity Field =============================================================================

		private void Start()
		{
			// Destroys any thumbnails already held so that rebuilding never leaves duplicates in
			// the containers.
			_ClearIconList();

			// Kills any sequence left over before the view is rebuilt.
			StopParamAnimation();

			for (int i = 0; i < cardContainer.Count; ++i)
			{
				// Each thumbnail is parented to its container, sized to the container width and
				// drawn two depths above it.
				var thum = DalnomexThumbnailController.Create(cardContainer[i].gameObject, cardContainer[i].width);
				thum.button.longPressThresholdTime = GameDefine.CARD_LONG_PRESS_TIME;
				thum.SetDepth(cardContainer[i].depth + 2);

				// DalnomexButtonLogicController の都合上、 i をローカル変数化しないとおかしな値になる。
				int thumIdx = i;
				thum.button.onLongPress = () => { OnLongTapIcon(thumIdx); };

				cards.Add(thum);
			}
			for (int i = 0; i < abilityContainer.Count; ++i)
			{
				var thum = DalnomexThumbnailController.Create(abilityContainer[i].gameObject, abilityContainer[i].width);
				// Ability thumbnails get no collider, so only card thumbnails receive long
				// presses.
				thum.button.enabledCollider = false;
				thum.SetDepth(abilityContainer[i].depth + 2);

				abilities.Add(thum);
			}
		}

		private void _ClearIconList()
		{
			for (int i = 0; i < cards.Count; ++i)
			{
				GameObject.Destroy(cards[i].gameObject);
			}
			cards.Clear();

			for (int i = 0; i < abilities.Count; ++i)
			{
				GameObject.Destroy(abilities[i].gameObject);
			}
			abilities.Clear();
		}

		/// <summary>
		/// Empty-slot state: no slot data, empty face, grey tint, "- - -" parameters via null,
		/// every thumbnail hidden and the leader skill placeholder, ending in SUBCARD mode.
		/// </summary>
		public void Setup()
		{
			_slotInfo = null;

			charaTexture.LoadAsset(DalnomexResourceDefine.Image.GetEmptyCharacterFace());
			SetUIColor(UNDEFINED_ATTRIBUTE_COLOR);

			totalParamBox.SetParameter(null);
			abilityParamBox.SetParameter(null);

			SetupCardStatus();

			if (leaderSkill != null)
				leaderSkill.SetupLeaderSkill(null, UNDEFINED_ATTRIBUTE_COLOR);

			SetSlotViewMode(SlotViewMode.SUBCARD);
		}

		/// <summary>
		/// Stops the previous slot's animation and restores cardBox alpha, which
		/// GetHideSlotAnimation may have left at 0; a null slot falls back to the empty Setup().
		/// </summary>
		public void Setup(Network.TowerWinnerDeckSlotInfo slotInfo)
		{
			StopParamAnimation();
			cardBox.alpha = 1;

			if (slotInfo == null)
			{
				Setup();
				return;
			}

			_slotInfo = slotInfo;
			Network.TowerWinnerCardInfo mainCardInfo = _slotInfo.main;

			charaTexture.LoadAsset(DalnomexResourceDefine.Image.GetCharacterFace(mainCardInfo.card.masterCard.character.assetId));
			// The attribute value indexes GameDefine.ATTRIBUTE_COLOR; the same colour tints the
			// leader skill headline below.
			SetUIColor(GameDefine.ATTRIBUTE_COLOR[mainCardInfo.card.masterCard.attribute]);

			totalParamBox.SetParameter(_slotInfo.totalParams, _slotInfo.additionalParams);
			// Only stored here; SetSlotViewMode(SUBCARD) at the end resets the labels and restarts
			// it.
			_paramSeq = totalParamBox.GetParamaterAnimation();

			abilityParamBox.SetParameter(mainCardInfo.abilityParams);

			if (leaderSkill != null)
			{
				// Reset to the placeholder first, then set again from the main card's leader skill
				// id; an empty id keeps the placeholder, otherwise the skill is looked up in
				// master data.
				leaderSkill.SetupLeaderSkill(null, UNDEFINED_ATTRIBUTE_COLOR);

				if (String.IsNullOrEmpty(mainCardInfo.card.masterCard.skills.leader))
				{
					leaderSkill.SetupLeaderSkill(null, UNDEFINED_ATTRIBUTE_COLOR);
				}
				else
				{
					Network.SkillInfo skill = DalnomexDataManager.GetMaster().GetSkillInfo(mainCardInfo.card.masterCard.skills.leader);
					leaderSkill.SetupLeaderSkill(skill, GameDefine.ATTRIBUTE_COLOR[mainCardInfo.card.masterCard.attribute]);
				}
			}

			// Shows card and ability thumbnails for the new slot before the mode setup refills the
			// sub card row.
			SetupCardStatus();

			SetSlotViewMode(SlotViewMode.SUBCARD);
		}

		/// <summary>
		/// Hides every thumbnail, then, when slot data exists, shows thumbnail i only if the slot
		/// returns data for index i; for example a slot with cards at indexes 0 and 2 leaves index
		/// 1 hidden.
		/// </summary>
		private void SetupCardStatus()
		{
			// 念のため、一度クリアしておく。
			for (int i = 0; i < cards.Count; ++i)
			{
				cards[i].gameObject.SetActive(false);
			}
			for (int i = 0; i < abilities.Count; ++i)
			{
				abilities[i].gameObject.SetActive(false);
			}

			if (_slotInfo == null) return;


			for (int i = 0; i < cards.Count; ++i)
			{
				var cardInfo = _slotInfo.GetSlotCardInfo(i);
				if (cardInfo != null)
				{
					cards[i].gameObject.SetActive(true);
					cards[i].UpdateCard(cardInfo.card);
				}
			}

			for (int i = 0; i < abilities.Count; ++i)
			{
				var abilityInfo = _slotInfo.abilities.GetAbilityInfo(i);
				if (abilityInfo != null)
				{
					abilities[i].gameObject.SetActive(true);
					abilities[i].UpdateAbility(abilityInfo);
				}
			}
		}

		/// <summary>
		/// SUBCARD and SKILL share cardBox, so both fade it out; the box not in use is set to alpha
		/// 0 at once instead of being animated, so it stays invisible.
		/// </summary>
		public Sequence GetHideSlotAnimation()
		{
			Sequence slotAnimationSeq = DOTween.Sequence();

			switch (_currentViewMode)
			{
				case SlotViewMode.SUBCARD:
				case SlotViewMode.SKILL:
					slotAnimationSeq = DalnomexCommonAnimation.CommonTransition.FadeOut(cardBox);
					abilityBox.alpha = 0;  // 表示されていないボックスを alpha0 にしておく。
					break;

				case SlotViewMode.ABILITY:
					slotAnimationSeq = DalnomexCommonAnimation.CommonTransition.FadeOut(abilityBox);
					cardBox.alpha = 0;
					break;
			}

			return slotAnimationSeq;
		}

		/// <summary>
		/// Fades in the box that matches the current mode, mirroring GetHideSlotAnimation.
		/// </summary>
		public Sequence GetShowSlotAnimation()
		{
			Sequence slotAnimationSeq = DOTween.Sequence();

			switch (_currentViewMode)
			{
				case SlotViewMode.SUBCARD:
				case SlotViewMode.SKILL:
					slotAnimationSeq = DalnomexCommonAnimation.CommonTransition.FadeIn(cardBox);
					break;

				case SlotViewMode.ABILITY:
					slotAnimationSeq = DalnomexCommonAnimation.CommonTransition.FadeIn(abilityBox);
					break;
			}

			return slotAnimationSeq;
		}

		public void ChangeSlotViewMode()
		{
			// Paused first so a hidden total box does not keep animating; for example SUBCARD to
			// ABILITY leaves it paused, and ABILITY to SKILL restarts it from the beginning.
			if (_paramSeq != null) _paramSeq.Pause();
			SlotViewMode nextMode = Utility.NextEnumValue(_currentViewMode);
			SetSlotViewMode(nextMode);
		}

		/// <summary>
		/// Kill(false) stops the sequence without jumping it to its end state; clearing the field
		/// makes the null checks in Pause and Restart calls skip it.
		/// </summary>
		public void StopParamAnimation()
		{
			if (_paramSeq != null)
			{
				_paramSeq.Kill(false);
				_paramSeq = null;
			}
		}

		/// <summary>
		/// SUBCARD and SKILL show the total parameters with cardBox and differ only in the
		/// thumbnails and sub title; ABILITY shows the ability parameters with abilityBox and
		/// updates only the main title.
		/// </summary>
		private void SetSlotViewMode(SlotViewMode mode)
		{
			switch (mode)
			{
				case SlotViewMode.SUBCARD:
					totalParamBox.gameObject.SetActive(true);
					abilityParamBox.gameObject.SetActive(false);

					cardBox.gameObject.SetActive(true);
					abilityBox.gameObject.SetActive(false);

					SetSubCardIcons();

					if (titleParam != null)		titleParam.text = Localize.Get("home.card_deck.main_member");
					if (titleSubParam != null)	titleSubParam.text = Localize.Get("home.card_deck.sub_member");

					// Labels are returned to base values, full alpha and grey before the loop
					// restarts, so they never stay mid-fade or on the "+" values.
					totalParamBox.ResetParamaterAnimation();
					if (_paramSeq != null) _paramSeq.Restart();
					break;

				case SlotViewMode.ABILITY:
					totalParamBox.gameObject.SetActive(false);
					abilityParamBox.gameObject.SetActive(true);

					cardBox.gameObject.SetActive(false);
					abilityBox.gameObject.SetActive(true);

					if (titleParam != null)	titleParam.text = Localize.Get("common_ability.name");
					break;

				case SlotViewMode.SKILL:
					totalParamBox.gameObject.SetActive(true);
					abilityParamBox.gameObject.SetActive(false);

					cardBox.gameObject.SetActive(true);
					abilityBox.gameObject.SetActive(false);

					SetSkillIcons();

					if (titleParam != null)		titleParam.text = Localize.Get("home.card_deck.main_member");
					if (titleSubParam != null)	titleSubParam.text = Localize.Get("common_parameter.skill");

					totalParamBox.ResetParamaterAnimation();
					if (_paramSeq != null) _paramSeq.Restart();
					break;
			}

			_currentViewMode = mode;
		}

		/// <summary>
		/// Thumbnail 0, the main card, is left as SetupCardStatus set it; indexes from 1 upward
		/// show the slot's sub cards.
		/// </summary>
		private void SetSubCardIcons()
		{
			// メインカードを除いて一度クリアしておく。
			for (int i = 1; i < cards.Count; i++)
			{
				cards[i].gameObject.SetActive(false);
			}
			if (_slotInfo == null) return;


			// メインカードを除いてセット。
			for (int i = 1; i < cards.Count; i++)
			{
				var cardInfo = _slotInfo.GetSlotCardInfo(i);
				if (cardInfo != null)
				{
					cards[i].gameObject.SetActive(true);
					cards[i].UpdateCard(cardInfo.card);
				}
			}
		}

		/// <summary>
		/// Shows the main card's skills at thumbnail indexes 1 to 3, pairing skills[i] with
		/// levels[i]; the fixed loop relies on at least four card thumbnails and four entries in
		/// both lists.
		/// </summary>
		private void SetSkillIcons()
		{
			// 一度、すべてクリアしておく。
			for (int i = 1; i < cards.Count; i++)
			{
				cards[i].gameObject.SetActive(false);
			}
			if (_slotInfo == null) return;


			// スキルデータ取得。
			Network.TowerWinnerCardInfo mainCardInfo = _slotInfo.GetSlotCardInfo(0);
			if (mainCardInfo == null) return;
			var skills = mainCardInfo.card.masterCard.skills.GetSkillList();
			var levels = mainCardInfo.card.skillLevels.GetList();


			// メインカードを除いてセット。
			for (int i = 1; i < 4; i++)
			{
				if (skills[i] != null)
				{
					cards[i].gameObject.SetActive(true);
					cards[i].UpdateSkill(skills[i], levels[i]);
				}
			}
		}

		/// <summary>
		/// Applies the colour to every widget listed in changeColorWidgets.
		/// </summary>
		protected void SetUIColor(Color color)
		{
			foreach (UIWidget widget in changeColorWidgets)
			{
				widget.color = color;
			}
		}


		// === EventListener =============================================================================

		private void OnLongTapIcon(int iconIdx)
		{
			// In SUBCARD a press opens the detail of the card at that index, main card included.
			// In SKILL index 0 opens the main card's detail and indexes 1 to 3 open the skill
			// popup for that skill, level and thumbnail. In ABILITY nothing happens.
			switch (_currentViewMode)
			{
				case SlotViewMode.SUBCARD:
					Network.TowerWinnerCardInfo cardInfo = _slotInfo.GetSlotCardInfo(iconIdx);
					if (cardInfo != null && MoveCardDetail != null)
					{
						List<int> skillLevels = cardInfo.card.skillLevels.GetList();
						MoveCardDetail(cardInfo.card.masterCard, skillLevels, cardInfo.card.level, cardInfo.card.phase);
					}
					break;

				case SlotViewMode.SKILL:
					Network.TowerWinnerCardInfo mainCardInfo = _slotInfo.GetSlotCardInfo(0);
					if (mainCardInfo == null) break;
					var skills = mainCardInfo.card.masterCard.skills.GetSkillList();
					var levels = mainCardInfo.card.skillLevels.GetList();
					if (iconIdx == 0 && MoveCardDetail != null)
					{
						MoveCardDetail(mainCardInfo.card.masterCard, levels, mainCardInfo.card.level, mainCardInfo.card.phase);
					}
					else
					{
						if (OpenSkillPopup != null)	OpenSkillPopup(skills[iconIdx], levels[iconIdx], cards[iconIdx]);
					}
					break;
			}
		}
	}
}
