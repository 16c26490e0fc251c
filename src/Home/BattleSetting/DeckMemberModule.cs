/*
 * Drives one deck slot cell: it shows a card's face, thumbnail, up to three skill icons, attribute
 * colour and HP/attack/defense labels, or an empty state when there is no card. Start builds one
 * small skill thumbnail per skillParents entry, and Setup with a card indexes them 0 to 2, so it
 * needs Start to have run and at least three entries. The parameter fields set by Setup feed both
 * SetParameter and the looping DOTween sequence built in ShowParameterAnimation, whose callbacks
 * read those fields each loop. Long-pressing the card thumbnail asks the parent
 * BattleSettingDisplayBase to open card detail, with a return target chosen from that display's
 * current state.
 */
using DG.Tweening;
using Network;
using System;
using System.Collections.Generic;
using UnityEngine;
using TalsaRa;

namespace Home.BattleSetting
{
    /// <summary>
	/// 使用カードのやつ
	/// </summary>
    public class DeckMemberModule : MonoBehaviourExtend
    {
		/// <summary>カードテクスチャ表示</summary>
		[SerializeField] private TextureAssetLoader charaTex = null;
		/// <summary>カード未設定時画像 </summary>
		[SerializeField] private UISprite mainCardEmpty = null;
		/// <summary>カードサムネ親 </summary>
		[SerializeField] private GameObject mainCardParent = null;
        /// <summary>カードサムネイル </summary>
        private DalnomexThumbnailController mainCardThumb = null;
		/// <summary>現在セットしているカード</summary>
		private Network.UserCardInfo _mainCard = null;
		/// <summary>属性毎の色変数</summary>
		private readonly Color32 UNDEFINED_ATTRIBUTE_COLOR = new Color32(135, 154, 161, 153);
        /// <summary>サポーターかどうか</summary>
        public bool isSupporter = false;
		/// <summary>スキルアイコン表示制御</summary>
		[SerializeField] private List<GameObject> skillParents = null;
		/// <summary>Widget</summary>
		[SerializeField] private UIWidget rootCell = null;
		/// <summary>
		/// Widgets recoloured by ChangeColor: the card's attribute colour, or the semi-transparent
		/// gray UNDEFINED_ATTRIBUTE_COLOR (alpha 153) when there is no card.
		/// </summary>
		[SerializeField] private List<UIWidget> changeColorWidget = null;
		/// <summary>パラメータ HP</summary>
		[SerializeField] private UILabel healthLabel = null;
		/// <summary>パラメータ 攻撃力</summary>
		[SerializeField] private UILabel attackLabel = null;
		/// <summary>パラメータ 防御力</summary>
		[SerializeField] private UILabel defenseLabel = null;
		/// <summary>
		/// Optional; Start hides it and routes clicks to _OnClick, TransformDeck hides it again,
		/// and TransformSuppoter makes it visible and clickable.
		/// </summary>
		[SerializeField] private DalnomexButtonBase button = null;
		/// <summary>スキル</summary>
		private List<DalnomexThumbnailController> skillThumbs = new List<DalnomexThumbnailController>();
        /// <summary>デフォルトで設定するコールバック</summary>
        public Action callback = null;

        /// <summary>
        /// Cache for rootDisplay, filled on first access.
        /// </summary>
        BattleSettingDisplayBase _battleSelectDisplay = null;

        /// <summary>
        /// Placeholder written into all three parameter labels when totalParameter is null.
        /// </summary>
        readonly string NON_TEXT = "- - -";
		/// <summary>Widget</summary>
		public UIWidget widget
		{
			get { return rootCell; }
        }
        /// <summary>ボタン</summary>
        public DalnomexButtonBase cellButton
        {
            get { return button; }
        }

        /// <summary>
        /// Searches the parents on first use and caches the result; if no display is found it stays
        /// null and the search repeats on the next access.
        /// </summary>
        public BattleSettingDisplayBase rootDisplay
        {
            get {
                if (_battleSelectDisplay == null)
                {
                    _battleSelectDisplay = FindInParents<BattleSettingDisplayBase>();
                }
                return _battleSelectDisplay;
            }
        }

        /// <summary>
        /// The getter reads only the health label, but the setter writes all three, so a tween on
        /// this property fades the three labels together.
        /// </summary>
        public float labelAlpha
        {
            get { return healthLabel.alpha; }
            set
            {
                healthLabel.alpha = defenseLabel.alpha = attackLabel.alpha = value;
            }
        }

        /// <summary>
        /// Totals are shown normally; the additional values are shown as "+n" during the parameter
        /// animation. Setup() clears both.
        /// </summary>
        Network.ParameterInfo totalParameter = null;
        Network.ParameterInfo additionalParameter = null;
		/// <summary>準備完了時に呼ばれる</summary>
		private void Start()
		{
			// The button starts hidden and without a collider; it only becomes usable through
			// TransformSuppoter.
			if (button != null)
			{
				button.widget.enabled = false;
                button.enabledCollider = false;
                button.onClick = _OnClick;
			}

			// Thumbnails are added in skillParents order, which is the order Setup uses for
			// skill1, skill2 and skill3.
			foreach (var skillParent in skillParents)
			{
				var control = DalnomexThumbnailController.Create(skillParent, DalnomexThumbnailController.ThumbSize.SIZE_S);
                control.button.enabledCollider = true;
                control.SetDepth(5);
				skillThumbs.Add(control);
			}
		}
		/// <summary>設定されていない状態に更新</summary>
		public void Setup()
		{
			// Resets the cell to the empty state; Setup with a null card also ends up here.
			charaTex.LoadAsset(DalnomexResourceDefine.Image.GetEmptyCharacterFace());
			mainCardEmpty.enabled = true;
			if (mainCardThumb != null)
			{
				mainCardThumb.gameObject.SetActive(false);
			}

			foreach (var thumb in skillThumbs)
			{
				thumb.gameObject.SetActive(false);
			}
			// Stops the loop before the parameters are cleared, because the loop's callbacks read
			// totalParameter and additionalParameter.
			StopParameterAnimation();
			_mainCard = null;
            totalParameter = null;
            additionalParameter = null;
            // A null card selects the undefined gray colour.
            ChangeColor(null);
            // With totalParameter now null, this writes the placeholder into every label.
            SetParameter();
        }

        /// <summary>
        /// カード情報設定を行います
        /// </summary>
        /// <param name="mainCard"></param>
        public void Setup(UserCardInfo mainCard, ParameterInfo totalParameter, ParameterInfo additionalParameter)
        {
            // A null card is treated exactly like the empty state, and the passed parameters are
            // ignored.
            if (mainCard == null)
            {
                Setup();
                return;
            }

            this.totalParameter = totalParameter;
            this.additionalParameter = additionalParameter;
			var card = mainCard.masterCard;
			charaTex.LoadAsset(DalnomexResourceDefine.Image.GetCharacterFace(card.character.assetId));
			mainCardEmpty.enabled = false;



			// サムネイル生成を行います
			if (mainCardThumb == null)
			{
				// Created only on the first Setup with a card; later calls reuse it and only
				// update the card.
				mainCardThumb = DalnomexThumbnailController.Create(mainCardParent, DalnomexThumbnailController.ThumbSize.SIZE_M);
				mainCardThumb.SetDepth(3);
				// Long-press on the card works only if the tutorial was cleared, and this is
				// decided only once, when the thumbnail is first created.
				mainCardThumb.button.enabledCollider = DalnomexDataManager.GetUser().IsClearTutorial();
				mainCardThumb.button.longPressThresholdTime = GameDefine.CARD_LONG_PRESS_TIME;
				mainCardThumb.button.onLongPress = OnLongPressCard;
			}
			// Brings the thumbnail back if Setup() hid it earlier.
			mainCardThumb.gameObject.SetActive(true);
			mainCardThumb.UpdateCard(mainCard);
			_mainCard = mainCard;

			// スキルを更新
			skillThumbs[0].gameObject.SetActive(card.skills.skill1Info != null);
			// Each skill icon is shown only when its skill info exists. The long-press handler is
			// reassigned on every Setup, so the popup shows this call's card and skill level.
			if (card.skills.skill1Info != null)
			{
				skillThumbs[0].UpdateSkill(card.skills.skill1Info, mainCard.skillLevels.skill1);
				skillThumbs[0].button.longPressThresholdTime = GameDefine.SKILL_ICON_LONG_PRESS_TIME;
				skillThumbs[0].button.onLongPress = () =>
				{
					// スキルポップの表示
					rootDisplay.skillPopup.Show(card.skills.skill1Info, mainCard.skillLevels.skill1, skillThumbs[0]);
				};
			}
			skillThumbs[1].gameObject.SetActive(card.skills.skill2Info != null);
			if (card.skills.skill2Info != null)
			{
				skillThumbs[1].UpdateSkill(card.skills.skill2Info, mainCard.skillLevels.skill2);
				skillThumbs[1].button.longPressThresholdTime = GameDefine.SKILL_ICON_LONG_PRESS_TIME;
				skillThumbs[1].button.onLongPress = () =>
				{
					// スキルポップの表示
					rootDisplay.skillPopup.Show(card.skills.skill2Info, mainCard.skillLevels.skill2, skillThumbs[1]);
				};
			}
			skillThumbs[2].gameObject.SetActive(card.skills.skill3Info != null);
			if (card.skills.skill3Info != null)
			{
				skillThumbs[2].UpdateSkill(card.skills.skill3Info, mainCard.skillLevels.skill3);
				skillThumbs[2].button.longPressThresholdTime = GameDefine.SKILL_ICON_LONG_PRESS_TIME;
				skillThumbs[2].button.onLongPress = () =>
				{
					// スキルポップの表示
					rootDisplay.skillPopup.Show(card.skills.skill3Info, mainCard.skillLevels.skill3, skillThumbs[2]);
				};
			}
			// 表示の色を変える
			ChangeColor(mainCard);

            // Does not stop a loop that is already running; such a loop keeps going and picks up
            // the new parameters, because its callbacks read the fields.
            SetParameter();
        }

        /// <summary>
        /// デッキの表示に変更
        /// </summary>
        public void TransformDeck()
		{
			// Hides the button completely: widget disabled, alpha 0 and no collider.
			if (button != null)
			{
				button.widget.enabled = false;
                button.widget.alpha = 0f;
				button.enabledCollider = false;
			}
		}
		/// <summary>
		/// サポーター解放表示に変更
		/// </summary>
		public void TransformSuppoter()
		{
			// Shows the button at full alpha and enables its collider, so clicks reach callback
			// through _OnClick.
			button.widget.enabled = true;
            button.widget.alpha = 1f;
            button.enabledCollider = true;
		}

        /// <summary>セルが移動したときにカードが正しくクリッピングされるように
        /// 親が変わったという情報を、NGUIに伝討する</summary>
        public void ChangeWidgetParents()
        {
            // 対象の孫までを対象にする
            var widgets = GetComponentsInChildren<UIWidget>();
            // Tells every UIWidget on this object and its children that its parent changed, so
            // clipping is recalculated after the cell has been moved.
            foreach (var widget in widgets)
            {
                widget.ParentHasChanged();
            }
        }

        /// <summary>ボタン押し込み時に発生する内容</summary>
        private void _OnClick()
        {
            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// Does nothing when no card is set. SUPPORT maps to SUPPORTER_CARD_DETAIL and CONFIRM to
        /// CONFIRM; DECK and any other state fall back to DECK.
        /// </summary>
        void OnLongPressCard()
        {
            if (_mainCard != null)
            {
                ReturnType returnType = ReturnType.DECK;

                switch (rootDisplay.currentState)
                {
                case SelectState.SUPPORT:
                    returnType = ReturnType.SUPPORTER_CARD_DETAIL;
                    break;
                case SelectState.CONFIRM:
                    returnType = ReturnType.CONFIRM;
                    break;
                case SelectState.DECK:
                    returnType = ReturnType.DECK;
                    break;
                }

                rootDisplay.SelectCardDetail(_mainCard, isSupporter, returnType);
            }
        }

        /// <summary>
        /// Resets the label alpha first, so labels left half-faded by a stopped animation become
        /// fully visible again.
        /// </summary>
        void SetParameter()
        {
            labelAlpha = 1f;


            if (totalParameter == null)
            {
                healthLabel.text = defenseLabel.text = attackLabel.text = NON_TEXT;
                return;
            }

            healthLabel.text = totalParameter.health.ToString();
            attackLabel.text = totalParameter.attack.ToString();
            defenseLabel.text = totalParameter.defense.ToString();
        }

        /// <summary>
        /// Always stops any previous loop first, then starts a new one only when both totals and
        /// bonuses are present.
        /// </summary>
        public void ShowParameterAnimation()
        {
            StopParameterAnimation();

            if (additionalParameter == null || totalParameter == null)
            {
                return;
            }

            // Labels start fully visible and show the totals for the first hold.
            healthLabel.alpha = attackLabel.alpha = defenseLabel.alpha = 1f;

            var seq = DOTween.Sequence();


            // One loop lasts 5 seconds: hold 2s, fade out 0.5s, switch to blue "+bonus" text
            // (health bonus 120 shows "+120"), fade in 0.5s, hold 1s, fade out 0.5s, switch back
            // to gray totals, then fade in 0.5s. SetLoops(-1) repeats it forever until it is
            // killed.
            seq.AppendInterval(2f)
                .Append(DOTween.To(() => labelAlpha, a => labelAlpha = a, 0f, 0.5f))
                .AppendCallback(() =>
                {
                    SetLabelColor(DalnomexLabelColor.ColorType.STRONG_BLUE);
                    healthLabel.text = string.Format("+{0}", additionalParameter.health);
                    attackLabel.text = string.Format("+{0}", additionalParameter.attack);
                    defenseLabel.text = string.Format("+{0}", additionalParameter.defense);
                })
                .Append(DOTween.To(() => labelAlpha, a => labelAlpha = a, 1f, 0.5f))
                .AppendInterval(1f)
                .Append(DOTween.To(() => labelAlpha, a => labelAlpha = a, 0f, 0.5f))
                .AppendCallback(() =>
                {
                    SetLabelColor(DalnomexLabelColor.ColorType.NORMAL_GRAY_NUM);
                    healthLabel.text = totalParameter.health.ToString();
                    attackLabel.text = totalParameter.attack.ToString();
                    defenseLabel.text = totalParameter.defense.ToString();
                })
                .Append(DOTween.To(() => labelAlpha, a => labelAlpha = a, 1f, 0.5f))
                .SetLoops(-1);

            _seq = seq;
            _seq.Play();
        }

        /// <summary>
        /// Null whenever no parameter loop is running.
        /// </summary>
        private Sequence _seq;
        /// <summary>
        /// Alpha and gray colour are reset only when a loop existed; the label texts are left as
        /// they were at the moment of the kill.
        /// </summary>
        public void StopParameterAnimation()
        {
            if (_seq != null)
            {
                _seq.Kill();
                _seq = null;
                labelAlpha = 1;
                SetLabelColor(DalnomexLabelColor.ColorType.NORMAL_GRAY_NUM);
            }
        }

        /// <summary>
        /// Applies the same colour type to all three parameter labels.
        /// </summary>
        void SetLabelColor(DalnomexLabelColor.ColorType type)
        {
            DalnomexLabelColor.UpdateLabelColor(healthLabel, type, true);
            DalnomexLabelColor.UpdateLabelColor(attackLabel, type, true);
            DalnomexLabelColor.UpdateLabelColor(defenseLabel, type, true);
        }

        /// <summary>
        /// 属性ごとにUIの色を変更します
        /// </summary>
        private void ChangeColor(UserCardInfo userCard)
        {
            // Uses the card's attribute as the index into GameDefine.ATTRIBUTE_COLOR.
            Color32 color = UNDEFINED_ATTRIBUTE_COLOR;


            if (userCard != null)
            {
                color = GameDefine.ATTRIBUTE_COLOR[userCard.masterCard.attribute];
            }

            changeColorWidget.ForEach(ui => ui.color = color);
        }
    }
}
