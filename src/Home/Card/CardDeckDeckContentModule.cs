/*
 * Fills one deck slot's panel: the main card thumbnail, a list of sub-card slot modules, the
 * character face, the health/attack/defense labels and the leader skill block, and tints a set of
 * widgets with the main card's attribute color. Setup with no content, or with content that has no
 * main card, resets everything to placeholder text, the undefined gray and an empty face. Setup
 * with content computes the total and additional parameters through UserDeckHelper and keeps them
 * in fields. ShowParameterAnimation needs those kept values to loop the labels between totals and
 * "+bonus" values. DisableTask unloads the face and destroys the main thumbnail, which SetupCard
 * rebuilds on the next filled setup.
 */
using TalsaRa;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace Home.Card
{
	public class CardDeckDeckContentModule : MonoBehaviour
	{
		[SerializeField]
		private CardDeckDisplay deckDisplay = null;

		[SerializeField]
		private TextureAssetLoader charaTexture = null;

		[SerializeField]
		private UILabel healthLabel = null;

		[SerializeField]
		private UILabel attackLabel = null;

		[SerializeField]
		private UILabel defenseLabel = null;

		[SerializeField]
		private UISprite skillHeadline = null;

		[SerializeField]
		private UIWidget skillThumbBase = null;

		[SerializeField]
		private UILabel skillName = null;

		[SerializeField]
		private UILabel skillDescription = null;

		[SerializeField]
		private UISprite mainCardParent = null;

		[SerializeField]
		private UISprite mainCardIcon = null;

		[SerializeField]
		private GameObject mainCardRoot = null;

		[SerializeField]
		private List<CardDeckDeckMemberModule> subCards = null;

		[SerializeField]
		private List<UIWidget> changeColorWidgets = new List<UIWidget>();

		/// <summary>
		/// Created lazily by the first filled SetupCard and destroyed by DisableTask; null means no
		/// main thumbnail exists yet.
		/// </summary>
		private DalnomexThumbnailController mainCard;

		/// <summary>
		/// Created in Awake only when skillThumbBase is assigned; when it stays null, Setup with
		/// content leaves the skill block untouched.
		/// </summary>
		private DalnomexThumbnailController skillThumb;

		/// <summary>
		/// Holds the looping label sequence; it is non-null only while an animation is running, and
		/// StopParameterAnimation uses that as its flag.
		/// </summary>
		private DG.Tweening.Sequence _seq;

		private readonly Color32 UNDEFINED_ATTRIBUTE_COLOR = new Color32(135, 154, 161, 255);

		/// <summary>
		/// Placeholder text for the three stat labels and for the skill name when there is no card
		/// or no skill.
		/// </summary>
		private readonly string NON_TEXT = "- - -";

		/// <summary>
		/// Set together with additionalParameter by Setup and cleared by the empty Setup; while
		/// either is null, ShowParameterAnimation does nothing.
		/// </summary>
		private Network.ParameterInfo totalParameter;

		private Network.ParameterInfo additionalParameter;

		/// <summary>
		/// The getter reads only the health label, while the setter writes all three labels, so the
		/// three labels stay in step as a single tween target.
		/// </summary>
		public float labelAlpha
		{
			get { return this.healthLabel.alpha; }

			set
			{
				this.healthLabel.alpha = this.defenseLabel.alpha = this.attackLabel.alpha = value;
			}
		}

		private void Awake()
		{
			if (this.skillThumbBase != null)
			{
				// The skill thumbnail is sized to the base widget's width and drawn at depth 5.
				this.skillThumb = DalnomexThumbnailController.Create(this.skillThumbBase.gameObject, this.skillThumbBase.width);
				this.skillThumb.SetDepth(5);
			}
		}

		public void Setup()
		{
			this.SetUIColor(this.UNDEFINED_ATTRIBUTE_COLOR);

			this.healthLabel.text = this.NON_TEXT;
			this.attackLabel.text = this.NON_TEXT;
			this.defenseLabel.text = this.NON_TEXT;

			// Clearing both values keeps a later ShowParameterAnimation from showing numbers left
			// over from the previous card.
			this.totalParameter = this.additionalParameter = null;

			this.SetupCard();
			this.SetupSkill(null, this.UNDEFINED_ATTRIBUTE_COLOR);
			this.charaTexture.LoadAsset(DalnomexResourceDefine.Image.GetEmptyCharacterFace(), null);
		}

		public void Setup(ChangeCardDeckContentDto deckContent, bool isUserCard = true)
		{
			// Null content, or content whose main card is null, falls back to the blank state.
			if (deckContent == null || deckContent.main == null)
			{
				this.Setup();
				return;
			}

			var mainCard = deckContent.main;
			// ATTRIBUTE_COLOR is indexed by the master card's attribute; the same color is passed
			// to the skill headline further down.
			this.SetUIColor(GameDefine.ATTRIBUTE_COLOR[mainCard.masterCard.attribute]);
			// CalcParameter returns a pair: Item1 is the totals shown right away, and Item2 is the
			// additional values that the animation shows as "+N".
			var parameter = UserDeckHelper.CalcParameter(deckContent);
			this.totalParameter = parameter.Item1;
			this.additionalParameter = parameter.Item2;

			this.healthLabel.text = string.Empty + this.totalParameter.health;
			this.attackLabel.text = string.Empty + this.totalParameter.attack;
			this.defenseLabel.text = string.Empty + this.totalParameter.defense;

			this.SetupCard(deckContent, isUserCard);

			this.charaTexture.LoadAsset(DalnomexResourceDefine.Image.GetCharacterFace(mainCard.masterCard.character.assetId), null);

			// The skill block is updated only when the thumbnail, name and description all exist;
			// otherwise the previous skill display stays as it was.
			if (this.skillThumb != null && this.skillName != null && this.skillDescription != null)
			{
				// A null or empty leader skill id shows the placeholder skill, the same as for an
				// empty slot.
				if (string.IsNullOrEmpty(mainCard.masterCard.skills.leader))
				{
					this.SetupSkill(null, this.UNDEFINED_ATTRIBUTE_COLOR);
				}
				else
				{
					var skillObj = DalnomexDataManager.GetMaster().GetSkillInfo(mainCard.masterCard.skills.leader);
					this.SetupSkill(skillObj, GameDefine.ATTRIBUTE_COLOR[mainCard.masterCard.attribute]);
				}
			}
		}

		private void SetupSkill(Network.SkillInfo skill, Color32 c)
		{
			// Returns early only when all four skill widgets are missing.
			if (this.skillHeadline == null && this.skillThumb == null && this.skillName == null && this.skillDescription == null)
			{
				return;
			}
			if (skill == null)
			{
				this.skillHeadline.color = this.UNDEFINED_ATTRIBUTE_COLOR;
				this.skillName.text = Localize.Get("home.card_deck.leader_skill", this.NON_TEXT);
				this.skillDescription.text = string.Empty;
				this.skillThumb.gameObject.SetActive(false);
			}
			else
			{
				this.skillHeadline.color = c;
				this.skillName.text = Localize.Get("home.card_deck.leader_skill", skill.name);
				// The description is cut with TruncateString at 25, with a false flag passed in.
				this.skillDescription.text = CardDisplayUtil.TruncateString(skill.description, 25, false);
				this.skillThumb.UpdateSkill(skill, 0);
				this.skillThumb.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// カードの画像セットアップ
		/// </summary>
		private void SetupCard(ChangeCardDeckContentDto deck = null, bool isUserCard = true)
		{
			// When the slot is empty, the main thumbnail (if there is one) is hidden, the frame
			// and icon are shown, and every sub slot gets Setup(false, null). That shows the sub
			// slots locked with "Lv.??" because no main card is given.
			if (deck == null || deck.main == null)
			{
				if (this.mainCard != null)
				{
					this.mainCard.gameObject.SetActive(false);
				}
				this.mainCardIcon.enabled = true;
				this.mainCardParent.enabled = true;
				foreach (var module in subCards)
				{
					module.Setup(false, null);
				}
			}
			else
			{
				// The thumbnail is created once and then reused by later setups.
				if (this.mainCard == null)
				{
					this.mainCard = DalnomexThumbnailController.Create(this.mainCardRoot, this.mainCardParent.width);
					this.mainCard.SetDepthWithRoot(5);
				}
				this.mainCard.gameObject.SetActive(true);
				this.mainCard.UpdateCard(deck.main);

				if (this.deckDisplay != null)
				{
					this.mainCard.button.longPressThresholdTime = GameDefine.CARD_LONG_PRESS_TIME;
					// Plain assignment replaces any earlier handler, so a long press reports the
					// main card from the latest setup.
					this.mainCard.button.onLongPress = () =>
					{
						this.deckDisplay.LongPressCard(deck.main);
					};
				}

				this.mainCardIcon.enabled = false;
				this.mainCardParent.enabled = false;
				// For the user's own deck, each sub slot's open state comes from isOpenSubcard[i]
				// of the main card's character, so that array needs at least subCards.Count
				// entries. Other decks open every slot and pass isUserCard false.
				if (isUserCard)
				{
					for (int i = 0; i < subCards.Count; i++)
					{
						this.subCards[i].Setup(deck.main.userCharacter.isOpenSubcard[i], deck.GetMember(i), deck.main);
					}
				}
				else
				{
					for (int i = 0; i < subCards.Count; i++)
					{
						this.subCards[i].Setup(true, deck.GetMember(i), deck.main, false);
					}
				}
			}
		}

		public void ShowParameterAnimation()
		{
			// Stopping first ensures only one sequence drives the labels.
			this.StopParameterAnimation();
			if (this.additionalParameter == null || this.totalParameter == null)
			{
				return;
			}
			this.healthLabel.alpha = this.defenseLabel.alpha = this.attackLabel.alpha = 1;
			// One loop lasts 5 seconds: hold the totals 2s, fade out 0.5s, switch to blue "+N"
			// bonus values, fade in 0.5s, hold 1s, fade out 0.5s, restore the gray totals, fade in
			// 0.5s. SetLoops(-1) repeats it until it is killed.
			var seq = DG.Tweening.DOTween.Sequence()
				.AppendInterval(2)
				.Append(DG.Tweening.DOTween.To(() => this.labelAlpha, (a) => this.labelAlpha = a, 0, 0.5f))
				.AppendCallback(() =>
				{
					this.SetLabelColor(DalnomexLabelColor.ColorType.STRONG_BLUE);
					this.healthLabel.text = string.Format("+{0}", this.additionalParameter.health);
					this.attackLabel.text = string.Format("+{0}", this.additionalParameter.attack);
					this.defenseLabel.text = string.Format("+{0}", this.additionalParameter.defense);
				})
				.Append(DG.Tweening.DOTween.To(() => this.labelAlpha, (a) => this.labelAlpha = a, 1, 0.5f))
				.AppendInterval(1)
				.Append(DG.Tweening.DOTween.To(() => this.labelAlpha, (a) => this.labelAlpha = a, 0, 0.5f))
				.AppendCallback(() =>
				{
					this.SetLabelColor(DalnomexLabelColor.ColorType.NORMAL_GRAY_NUM);
					this.healthLabel.text = this.totalParameter.health.ToString();
					this.attackLabel.text = this.totalParameter.attack.ToString();
					this.defenseLabel.text = this.totalParameter.defense.ToString();
				})
				.Append(DG.Tweening.DOTween.To(() => this.labelAlpha, (a) => this.labelAlpha = a, 1, 0.5f))
				.SetLoops(-1);
			_seq = seq;
			_seq.Play();
		}

		public void StopParameterAnimation()
		{
			// Does nothing when no sequence exists; otherwise it kills the sequence and resets the
			// label alpha and color, whatever point the loop had reached.
			if (_seq != null)
			{
				_seq.Kill();
				_seq = null;
				this.labelAlpha = 1;
				this.SetLabelColor(DalnomexLabelColor.ColorType.NORMAL_GRAY_NUM);
			}
		}

		private void SetLabelColor(DalnomexLabelColor.ColorType type)
		{
			DalnomexLabelColor.UpdateLabelColor(this.healthLabel, type, true);
			DalnomexLabelColor.UpdateLabelColor(this.attackLabel, type, true);
			DalnomexLabelColor.UpdateLabelColor(this.defenseLabel, type, true);
		}

		private void SetUIColor(Color32 color)
		{
			// Recolors every widget listed in the inspector, both for the attribute color and for
			// the undefined gray.
			foreach (UIWidget widget in this.changeColorWidgets)
			{
				widget.color = color;
			}
		}

		public void DisableTask()
		{
			// Releases the face texture; the main thumbnail is destroyed and the field nulled so
			// the next filled setup creates a fresh one.
			this.charaTexture.Unload();
			if (this.mainCard != null)
			{
				GameObject.Destroy(this.mainCard.gameObject);
			}
			this.mainCard = null;
		}
	}
}
