/*
 * Shows one deck member cell: the card's face, its thumbnail, up to three skill icons, an
 * attribute tint and the health, attack and defense values, or an empty state. Setup with a null
 * card falls back to the empty Setup. Skill thumbnails are made in Start, and the main thumbnail
 * on the first non-empty Setup. Long presses open card details or skill popups through the parent
 * QuestSelectDisplay. ShowParameterAnimation loops between totals and bonuses, and
 * StopParameterAnimation puts the plain totals back.
 */
using UnityEngine;
using System.Collections.Generic;
using Network;
using System;
using TalsaRa;
using DG.Tweening;

namespace Home.Quest
{
public class QuestDeckMemberModule : MonoBehaviourExtend {

	[SerializeField] TextureAssetLoader charaTex;
	[SerializeField] UISprite mainCardEmpty;
	[SerializeField] GameObject mainCardParent;
	DalnomexThumbnailController mainCardThumb;
	/// <summary>
	/// Filled in Start, one entry per skillParents entry; Setup indexes slots 0 to 2, so three
	/// parents are needed.
	/// </summary>
	readonly List<DalnomexThumbnailController> skillThumbs = new List<DalnomexThumbnailController>();
	UserCardInfo _mainCard;
	/// <summary>
	/// Passed to SelectCardDetail so the detail screen knows whether the card is a supporter.
	/// </summary>
	public bool isSupporter = false;

	[SerializeField] List<GameObject> skillParents;
	[SerializeField] UIWidget rootCell;
	public UIWidget widget { get {return rootCell;}}
	[SerializeField] List<UIWidget> changeColorWidget;
	/// <summary>
	/// Tint used when the cell has no card.
	/// </summary>
	readonly UnityEngine.Color32 UNDEFINED_ATTRIBUTE_COLOR = new UnityEngine.Color32(135, 154, 161, 153);
	[SerializeField] UILabel healthLabel;
	[SerializeField] UILabel attackLabel;
	[SerializeField] UILabel defenseLabel;
	readonly string NON_TEXT = "- - -";
	[SerializeField] DalnomexButtonBase button;
	public DalnomexButtonBase cellButton { get{ return button;}}
	public Action callback;

	QuestSelectDisplay _questSelectDisplay;
	/// <summary>
	/// Looked up in the parents once and cached on first access.
	/// </summary>
	public QuestSelectDisplay questSelectDisplay
	{
		get
		{
			if (_questSelectDisplay == null)
			{
				_questSelectDisplay = this.FindInParents<QuestSelectDisplay>();
			}
			return _questSelectDisplay;
		}
	}

	ParameterInfo totalParameter;
	ParameterInfo additionalParameter;
	/// <summary>
	/// Reads only the health label but writes all three, so one tween fades them together.
	/// </summary>
	public float labelAlpha {
		get {
			return healthLabel.alpha;
		}
		set {
			defenseLabel.alpha = attackLabel.alpha = healthLabel.alpha = value;
		}
	}
	Sequence _seq;

	/// <summary>
	/// The button widget starts hidden; _OnClick forwards taps to callback when it is set.
	/// </summary>
	void Start() {
		if (button != null) {
			button.widget.enabled = false;
			button.enabledCollider = false;
			button.onClick = _OnClick;
		}

		foreach (var parent in skillParents) {
			var ctrl = DalnomexThumbnailController.Create(parent, DalnomexThumbnailController.ThumbSize.SIZE_S);
			ctrl.button.enabledCollider = true;
			// Skill icons sit at depth 5, above the main card thumbnail at 3.
			ctrl.SetDepthWithRoot(5);
			skillThumbs.Add(ctrl);
		}
	}

	/// <summary>
	/// Clearing both parameters makes ShowParameterAnimation return early for an empty cell.
	/// </summary>
	public void Setup() {
		charaTex.LoadAsset(DalnomexResourceDefine.Image.GetEmptyCharacterFace(), null);
		mainCardEmpty.enabled = true;
		if (mainCardThumb != null) {
			mainCardThumb.gameObject.SetActive(false);
		}
		foreach (var thumb in skillThumbs) {
			thumb.gameObject.SetActive(false);
		}
		StopParameterAnimation();
		_mainCard = null;
		totalParameter = null;
		additionalParameter = null;
		ChangeColor (null);
		SetParameter (null, null);
	}

	public void Setup(UserCardInfo mainCard, ParameterInfo totalParameter, ParameterInfo additionalParameter) {
		if (mainCard == null) {
			Setup();
			return;
		}
		this.totalParameter = totalParameter;
		this.additionalParameter = additionalParameter;
		var card = mainCard.masterCard;
		charaTex.LoadAsset(DalnomexResourceDefine.Image.GetCharacterFace(card.character.assetId), null);
		mainCardEmpty.enabled = false;

		if (mainCardThumb == null) {
			mainCardThumb = DalnomexThumbnailController.Create(mainCardParent, DalnomexThumbnailController.ThumbSize.SIZE_M);
			mainCardThumb.SetDepthWithRoot(3);
			// Long press on the card is enabled only if the tutorial was cleared when the
			// thumbnail was first created; it is not checked again later.
			mainCardThumb.button.enabledCollider = DalnomexDataManager.GetUser().IsClearTutorial();
			mainCardThumb.button.longPressThresholdTime = GameDefine.CARD_LONG_PRESS_TIME;
			mainCardThumb.button.onLongPress = OnLongPressCard;
		}
		mainCardThumb.gameObject.SetActive(true);
		mainCardThumb.UpdateCard(mainCard);
		_mainCard = mainCard;

		// スキル
		skillThumbs[0].gameObject.SetActive(card.skills.skill1Info != null);
		if (card.skills.skill1Info != null) {
			skillThumbs[0].UpdateSkill(card.skills.skill1Info, mainCard.skillLevels.skill1);
			skillThumbs[0].button.longPressThresholdTime = GameDefine.SKILL_ICON_LONG_PRESS_TIME;
			skillThumbs[0].button.onLongPress = () => {
				questSelectDisplay.skillPopup.Show(card.skills.skill1Info, mainCard.skillLevels.skill1, skillThumbs[0]);
			};
		}

		skillThumbs[1].gameObject.SetActive(card.skills.skill2Info != null);
		if (card.skills.skill2Info != null) {
			skillThumbs[1].UpdateSkill(card.skills.skill2Info, mainCard.skillLevels.skill2);
			skillThumbs[1].button.longPressThresholdTime = GameDefine.SKILL_ICON_LONG_PRESS_TIME;
			skillThumbs[1].button.onLongPress = () => {
				questSelectDisplay.skillPopup.Show(card.skills.skill2Info, mainCard.skillLevels.skill2, skillThumbs[1]);
			};
		}

		skillThumbs[2].gameObject.SetActive(card.skills.skill3Info != null);
		if (card.skills.skill3Info != null) {
			skillThumbs[2].UpdateSkill(card.skills.skill3Info, mainCard.skillLevels.skill3);
			skillThumbs[2].button.longPressThresholdTime = GameDefine.SKILL_ICON_LONG_PRESS_TIME;
			skillThumbs[2].button.onLongPress = () => {
				questSelectDisplay.skillPopup.Show(card.skills.skill3Info, mainCard.skillLevels.skill3, skillThumbs[2]);
			};
		}

		ChangeColor (mainCard);

		SetParameter(totalParameter, additionalParameter);
	}

	public void TransformDeck() {
		if (button != null) { 
			button.widget.enabled = false;
		}
	}

	/// <summary>
	/// Shows the button fully opaque and resets the scale to one.
	/// </summary>
	public void TransformSuppoter(float duration) {
		button.widget.enabled = true;
		button.widget.alpha = 1;
		this.transform.localScale = UnityEngine.Vector3.one;
	}

	/// <summary>
	/// Tells every child widget that its parent changed, which is needed after this cell is moved
	/// to a new parent.
	/// </summary>
	public void ChangeWidgetParents() {
		var widgets = GetComponentsInChildren<UIWidget>();
		foreach (var widget in widgets) {
			widget.ParentHasChanged ();
		}
	}

	void _OnClick() {
		if (callback != null) {
			callback();
		}
	}

	void OnLongPressCard() {
		if (_mainCard != null) {
			// Card details return to the supporter screen or the confirm screen when opened from
			// them, and to the deck screen otherwise.
			ReturnQuestType returnType = ReturnQuestType.DECK;
			if (questSelectDisplay.currentState == SelectState.SUPPORT) {
				// サポーター編成
				returnType = ReturnQuestType.SUPPORTER_CARD_DETAIL;
			} else if (questSelectDisplay.currentState == SelectState.CONFIRM) {
				returnType = ReturnQuestType.CONFIRM;
			}
			questSelectDisplay.SelectCardDetail (_mainCard, isSupporter, returnType);
		}
	}

	/// <summary>
	/// A null total shows dash placeholders. Alpha is reset in case a fade stopped halfway.
	/// </summary>
	void SetParameter(ParameterInfo totalParameter, ParameterInfo additionalParameter) {
		labelAlpha = 1;
		if (totalParameter == null) {
			defenseLabel.text =  attackLabel.text = healthLabel.text = NON_TEXT;
		} else {
			healthLabel.text = totalParameter.health.ToString();
			attackLabel.text = totalParameter.attack.ToString();
			defenseLabel.text = totalParameter.defense.ToString();
		}
	}

	/// <summary>
	/// One loop lasts 5 seconds. It holds the totals for 2 s, then fades out in 0.5 s. It fades in
	/// the blue bonuses, for example +120 health, over 0.5 s and holds them 1 s. It fades out 0.5
	/// s, switches back to gray totals and fades in 0.5 s, repeating forever.
	/// </summary>
	public void ShowParameterAnimation() {
		StopParameterAnimation();

		if (additionalParameter == null || totalParameter == null) return;
		defenseLabel.alpha = attackLabel.alpha = healthLabel.alpha = 1;
		_seq = DOTween.Sequence()
			.AppendInterval(2)
			.Append(DOTween.To(()=> labelAlpha, (a)=> labelAlpha = a, 0, 0.5f))
			.AppendCallback(()=> {
				SetLabelColor(DalnomexLabelColor.ColorType.STRONG_BLUE);
				healthLabel.text = string.Format("+{0}", additionalParameter.health);
				attackLabel.text = string.Format("+{0}", additionalParameter.attack);
				defenseLabel.text = string.Format("+{0}", additionalParameter.defense);
			})
			.Append(DOTween.To (() => labelAlpha, (a) => labelAlpha = a, 1, 0.5f))
			.AppendInterval(1)
			.Append(DOTween.To (() => labelAlpha, (a) => labelAlpha = a, 0, 0.5f))
			.AppendCallback(()=> {
				SetLabelColor(DalnomexLabelColor.ColorType.NORMAL_GRAY_NUM);
				healthLabel.text = totalParameter.health.ToString();
				attackLabel.text = totalParameter.attack.ToString();
				defenseLabel.text = totalParameter.defense.ToString();
			})
			.Append(DOTween.To (() => labelAlpha, (a) => labelAlpha = a, 1, 0.5f))
			.SetLoops(-1);
		_seq.Play ();
	}

	/// <summary>
	/// Alpha and gray color are restored only when a sequence was running.
	/// </summary>
	public void StopParameterAnimation() {
		if (_seq != null) {
			_seq.Kill (false);
			_seq = null;
			labelAlpha = 1;
			SetLabelColor (DalnomexLabelColor.ColorType.NORMAL_GRAY_NUM);
		}
	}

	void SetLabelColor(DalnomexLabelColor.ColorType type) {
		DalnomexLabelColor.UpdateLabelColor(healthLabel, type, true);
		DalnomexLabelColor.UpdateLabelColor(attackLabel, type, true);
		DalnomexLabelColor.UpdateLabelColor(defenseLabel, type, true);
	}

	void ChangeColor(UserCardInfo userCard) {
		var color = UNDEFINED_ATTRIBUTE_COLOR;
		if (userCard != null) {
			// The tint comes from the card's master attribute in GameDefine.ATTRIBUTE_COLOR.
			color = GameDefine.ATTRIBUTE_COLOR[userCard.masterCard.attribute];
		}
		changeColorWidget.ForEach (ui => ui.color = color);
	}
}
}
