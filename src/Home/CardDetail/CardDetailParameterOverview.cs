/*
 * Fills the card detail overview panel with level, remaining experience, experience gauge,
 * limit-break icons and weapon. Setup runs five independent steps that all read the same
 * CardDetailModuleParameter, and its type decides which widgets show. ALBUM and CARD_INFO views
 * show a single max level and a grayed limit-break area. Other types show current and max level,
 * and only USER also shows experience and the gauge. Level caps come from
 * GameDefine.MAX_CARD_LEVEL, indexed by rarity and then phase.
 */
using System;
using UnityEngine;
using TalsaRa;
using Network;

namespace Home.CardDetail
{
	public class CardDetailParameterOverview : MonoBehaviourExtend
	{
		[SerializeField]
		private UILabel userCurrentLevel;
		[SerializeField]
		private UILabel userMaxLevel;
		[SerializeField]
		private UILabel albumMaxText;
		[SerializeField]
		private UILabel albumMaxLevel;
		[SerializeField]
		private UILabel expRemainLabel;
		[SerializeField]
		private UILabel expLabel;
		[SerializeField]
		private UIWidget gaugeContainer;
		[SerializeField]
		private UIWidget gauge;
		[SerializeField]
		private UILabel limitBreakNonText;
		[SerializeField]
		private UISprite limitBreakBase;
		[SerializeField]
		private UISprite limitBreakIcon1;
		[SerializeField]
		private UISprite limitBreakIcon2;
		[SerializeField]
		private UISprite weaponIcon;
		[SerializeField]
		private UILabel weaponLabel;

		/// <summary>
		/// Gray tint for the limit-break base in album and card info views.
		/// </summary>
		private readonly Color32 UNDEFINED_ATTRIBUTE_COLOR = new Color32(135, 154, 161, 255);

		private readonly string LBICON_ACTIVE = "ico_limitbreak_num_active";
		private readonly string LBICON_INACTIVE = "ico_limitbreak_num_inactive";

		public void Setup(CardDetailModuleParameter cardParameter)
		{
			SetupLevel(cardParameter);
			SetupExp(cardParameter);
			SetupExpGauge(cardParameter);
			SetupLimitBreak(cardParameter);
			SetupWeapon(cardParameter);
		}

		private void SetupLevel(CardDetailModuleParameter cardParameter)
		{
			var attr = cardParameter.card.attribute;
			// Black stays as the fallback for any attribute not matched in the switch.
			DalnomexLabelColor.ColorType colorType = DalnomexLabelColor.ColorType.ATTRIBUTE_BLACK;

			switch(attr)
			{
				case GameEnum.Attribute.BLUE:
					colorType = DalnomexLabelColor.ColorType.ATTRIBUTE_BLUE;
					break;
				case GameEnum.Attribute.GREEN:
					colorType = DalnomexLabelColor.ColorType.ATTRIBUTE_GREEN;
					break;
				case GameEnum.Attribute.WHITE:
					colorType = DalnomexLabelColor.ColorType.ATTRIBUTE_WHITE;
					break;
				case GameEnum.Attribute.RED:
					colorType = DalnomexLabelColor.ColorType.ATTRIBUTE_RED;
					break;
			}

			// Album and card info use the cap at the card's highest phase, so the level shown is
			// the most the card can ever reach.
			if (cardParameter.type == CardDetailModuleType.ALBUM || cardParameter.type == CardDetailModuleType.CARD_INFO)
			{
				albumMaxLevel.text = Localize.Get("home.card_detail.level.other1",
				GameDefine.MAX_CARD_LEVEL[cardParameter.card.rarity][_GetMaxPhase(cardParameter.card.cardId)]);
				DalnomexLabelColor.UpdateLabelColor(albumMaxLevel, colorType, true);
				DalnomexLabelColor.UpdateLabelColor(albumMaxText, colorType, true);
			}
			else
			{
				userCurrentLevel.text = Localize.Get("home.card_detail.level.other1", cardParameter.level);
				userMaxLevel.text = Localize.Get("home.card_detail.level.other2",
					GameDefine.MAX_CARD_LEVEL[cardParameter.card.rarity][cardParameter.phase]);
				DalnomexLabelColor.UpdateLabelColor(userMaxLevel, colorType, true);
				DalnomexLabelColor.UpdateLabelColor(userCurrentLevel, colorType, true);
				userCurrentLevel.MakePixelPerfect();
				// The current level label is resized first so the max label's anchors can follow
				// its new width.
				userMaxLevel.ResetAndUpdateAnchors();
			}
			// Both pairs use the same type test as the branch above, so exactly one pair of level
			// labels is visible.
			userCurrentLevel.enabled = userMaxLevel.enabled = (cardParameter.type != CardDetailModuleType.ALBUM && cardParameter.type != CardDetailModuleType.CARD_INFO);
			albumMaxText.enabled = albumMaxLevel.enabled = (cardParameter.type == CardDetailModuleType.ALBUM || cardParameter.type == CardDetailModuleType.CARD_INFO);
		}

		/// <summary>
		/// Returns the phase of the card's evolution record, or 2 when the card has none.
		/// </summary>
		private int _GetMaxPhase(string cardId)
		{
			var evolutionInfo = DalnomexDataManager.GetMaster().GetCardEvolutionByCardId(cardId);
			if (evolutionInfo != null)
			{
				return evolutionInfo.phase;
			}
			else
			{
				return 2;
			}
		}

		private void SetupExp(CardDetailModuleParameter cardParameter)
		{
			// ユーザが持っているカードでなければ非表示
			if (cardParameter.type != CardDetailModuleType.USER)
			{
				expRemainLabel.enabled = expLabel.enabled = false;
				return;
			}

			// Stays 0 when the card is at its phase cap.
			int refreshValue = 0;
			// Cap for the card's present phase, used to tell whether it can still level up.
			int maxLvCurPhase = GameDefine.MAX_CARD_LEVEL[cardParameter.card.rarity][cardParameter.phase];

			// At the phase's level cap the remaining experience stays 0.
			if (maxLvCurPhase != cardParameter.level)
			{
				// Only the second item, the level's upper experience bound, is used below.
				var expPair = CardExpDefine.GetLevelMinMax(cardParameter.card.rarity, cardParameter.level);
				// Remaining experience is the level's upper bound minus current experience, e.g.
				// 1200 - 950 shows 250.
				refreshValue = (expPair.Item2 - cardParameter.exp);
			}

			expLabel.text = refreshValue.ToString();

			// The number label is resized to its text first so the remaining label's anchors
			// follow its new width.
			expLabel.MakePixelPerfect();
			expRemainLabel.ResetAndUpdateAnchors();

			expRemainLabel.enabled = expLabel.enabled = true;
		}

		private void SetupExpGauge(CardDetailModuleParameter cardParameter)
		{
			// Hides the gauge for cards the player does not own.
			if (cardParameter.type != CardDetailModuleType.USER)
			{
				gauge.enabled = false;
				return;
			}

			// A full gauge (1) is shown when the card is at the level cap for its phase.
			float value = 1f;
			int maxLvCurPhase = GameDefine.MAX_CARD_LEVEL[cardParameter.card.rarity][cardParameter.phase];

			if (maxLvCurPhase != cardParameter.level)
			{
				// Progress within the current level, which is scaled by the container width below,
				// so 0.5 fills half.
				value = CardExpDefine.GetLevelProgress(cardParameter.card.rarity, cardParameter.exp);
			}

			// Rounds to whole units, e.g. width 200 at 0.02 gives 4, which the check below hides.
			int size = Mathf.RoundToInt(value * gaugeContainer.width);

			// Fills narrower than 6 units are hidden instead of drawn as a sliver.
			if (size < 6)
			{
				gauge.enabled = false;
				return;
			}

			// The right edge is pulled in by the unfilled width, e.g. width 200 at 0.4 gives 80
			// and an offset of -120.
			gauge.rightAnchor.absolute = (-(gaugeContainer.width - Mathf.Clamp(size, 6, gaugeContainer.width)));

			gauge.enabled = true;
		}

		private void SetupLimitBreak(CardDetailModuleParameter cardParameter)
		{
			// 図鑑/カード情報から来ていたら色を変えて非表示
			if (cardParameter.type == CardDetailModuleType.ALBUM || cardParameter.type == CardDetailModuleType.CARD_INFO)
			{
				// Limit break has no meaning outside owned cards, so the icons are hidden and the
				// "none" text shows instead.
				limitBreakBase.color = UNDEFINED_ATTRIBUTE_COLOR;
				limitBreakIcon1.enabled = limitBreakIcon2.enabled = false;
				limitBreakNonText.enabled = true;
			}
			else
			{
				limitBreakBase.color = Color.white;
				// Phase 0 lights no icons, phase 1 lights the first, and phase 2 or more lights
				// both.
				limitBreakIcon1.spriteName = cardParameter.phase <= 0 ? LBICON_INACTIVE : LBICON_ACTIVE;
				limitBreakIcon2.spriteName = cardParameter.phase <= 1 ? LBICON_INACTIVE : LBICON_ACTIVE;
				// Both icons show for any phase, and only their sprites tell active from inactive.
				limitBreakIcon1.enabled = limitBreakIcon2.enabled = true;
				limitBreakNonText.enabled = false;
			}
		}

		private void SetupWeapon(CardDetailModuleParameter cardParameter)
		{
			// Weapon data comes from the card's character, so the icon and the localized name
			// share one weapon type.
			var weaponType = cardParameter.card.character.weaponType;
			weaponIcon.spriteName = weaponType.GetIconNameS();
			weaponLabel.text = Localize.Get(weaponType.GetLocalizeBase());
		}
	}
}
