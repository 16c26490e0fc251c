/*
 * Shows one skill's name, description, charge and per-level rows in a vertical scroll view,
 * switching skills with a fade. Setup fades the panel out over 0.2 seconds, rebuilds the contents
 * in UpdateSkillInfo, waits 0.2 seconds and fades back in; busy drops further Setup calls until
 * the sequence ends. UpdateSkillInfo sizes the description, places the charge line under it,
 * destroys the previous level rows, creates one row per level above 1, then resizes the container
 * and collider to fit.
 */
using System;
using System.Collections.Generic;

using TalsaRa;

using UnityEngine;
using DG.Tweening;

using Home.Card;
using Network;

namespace Home.CardDetail
{
    public class CardDetailSkillScrollView : MonoBehaviourExtend
    {
        /// <summary>
        /// Joined with the lower-cased level-up description to form a localization key.
        /// </summary>
        private static readonly string SKILL_LEVEL_DESCRIPTION_PREFIX = "home.card_detail.skill_level_description.";

        private const float SKILL_LEVEL_X = 0.0f;
        /// <summary>
        /// Row i's top sits at -(4 + 32 * i) from the holder's top and its bottom 8 units above the
        /// next row's top; row 0 spans -4 to -28 and row 1 spans -36 to -60.
        /// </summary>
        private const float SKILL_LEVEL_BASE_Y = 4.0f;
        private const float SKILL_LEVEL_ADD_Y = 32.0f;

        /// <summary>
        /// Tint for level rows not reached; its alpha is overwritten to 0.6 in
        /// GetSkillLevelSpriteColor.
        /// </summary>
        private readonly Color32 UNDEFINED_ATTRIBUTE_COLOR = new Color32(135, 154, 161, 255);

        [SerializeField]
        private UIScrollBar scrollBar;

        [SerializeField]
        private UISprite scrollBarForeground;

        [SerializeField]
        private UIPanel scrollViewPanel;

        [SerializeField]
        private UIScrollView scrollView;

        [SerializeField]
        private BoxCollider scrollViewCollider;

        [SerializeField]
        private SkillLevelController skillLevelPrefab;

        [SerializeField]
        private UIWidget skillLevelHolder;

        [SerializeField]
        private UIWidget skillInformationContainer;

        [SerializeField]
        private UILabel skillDescription;

        [SerializeField]
        private UILabel skillCharge;

        [SerializeField]
        private UILabel skillNameLabel;

        /// <summary>
        /// True while a Setup fade runs; calls made meanwhile are dropped, not queued.
        /// </summary>
        private bool busy;

        /// <summary>
        /// Level rows from the previous skill, destroyed before new ones are made.
        /// </summary>
        private List<GameObject> createdSkillText =new List<GameObject>();

        private CardInfo card;

        /// <summary>
        /// A null skillInfo is ignored; skillLevel -1 marks every level row as reached.
        /// </summary>
        public void Setup(CardInfo card, SkillInfo skillInfo, int skillLevel = -1)
        {
            if (busy || skillInfo == null) return;

            this.card = card;

            busy = true;

            var seq = DOTween.Sequence();

            seq.Append(DOTween.To(() => { return scrollViewPanel.alpha; }, (float a) => { scrollViewPanel.alpha = a; }, 0f, 0.2f));

            // Content is swapped while the panel is fully transparent.
            seq.AppendCallback(() => UpdateSkillInfo(skillInfo, skillLevel));

            seq.AppendInterval(0.2f);

            seq.Append(DOTween.To(() => { return scrollViewPanel.alpha; }, (float a) => { scrollViewPanel.alpha = a; }, 1f, 0.2f));

            seq.AppendCallback(() => busy = false);

            seq.Play();
        }

        private void UpdateSkillInfo(SkillInfo skillInfo, int skillLevel = -1)
        {
            skillNameLabel.text = skillInfo.name;
            skillDescription.text = skillInfo.description;

            skillDescription.MakePixelPerfect();

            // The label height is set to the printed text height, and the bottom anchor is placed
            // that far plus 5 below the top so the label keeps that height.
            skillDescription.height = (int)skillDescription.printedSize.y;

            skillDescription.bottomAnchor.absolute = skillDescription.topAnchor.absolute - skillDescription.height - 5;

            skillDescription.rightAnchor.absolute = skillDescription.leftAnchor.absolute = 0;

            // 設定するとアンカーが更新
            skillCharge.ResetAndUpdateAnchors();

            var level = skillLevel;
            // Number of rows, one per level above 1; e.g. maxLevel 5 gives 4 rows for levels 2 to
            // 5.
            var iLevel = skillInfo.maxLevel - 1;
            // Charge comes from the entry for the given level; level 1 and -1 both read entry 0,
            // and level 3 reads entry 2.
            var charge = skillInfo.skillLevelList[Mathf.Max(0, level - 1)].cooldown;

            // スキルチャージ
            skillCharge.enabled = charge > 0;

            if (skillCharge.enabled)
            {
                skillCharge.text = String.Format(
                    Localize.Get("home.card_detail.skill_charge"), charge);

                var pos = skillDescription.transform.localPosition;
                pos.y -= skillDescription.height;
                skillCharge.transform.localPosition = pos;
            }

            // スキルレベルUI表示
            this.RemoveCreatedSkillText();

            // スキルチャージ表示時はスキルレベル表示をチャージ表示の下に配置する
            if (skillCharge.enabled)
            {
                skillLevelHolder.topAnchor.Set(skillCharge.transform, 0.0f, 0.0f);
            }
            else
            {
                // Without a charge line, the holder takes over the charge label's own top anchor,
                // so the rows sit where the charge would be.
                skillLevelHolder.topAnchor.Set(skillCharge.topAnchor.target, skillCharge.topAnchor.relative, skillCharge.topAnchor.absolute);
            }

            skillLevelHolder.ResetAndUpdateAnchors();

            var i = 0;
            for (i = 0; i < iLevel; ++i)
            {
                // Row i shows level i + 2 and counts as reached when skillLevel is at least i + 2
                // or no level was given; e.g. skillLevel 3 enables levels 2 and 3 only.
                var enableSkill = skillLevel < 0 || skillLevel >= (i + 2);

                // Entry i + 1 holds level i + 2's data, since entry 0 is level 1.
                var skillLevelData = skillInfo.skillLevelList[i + 1];

                var text = Instantiate(skillLevelPrefab);

                text.MoveParentWithLocalTransform(skillLevelHolder.gameObject);

                text.Set(i + 2, Localize.Get(SKILL_LEVEL_DESCRIPTION_PREFIX + skillLevelData.levelUpDescription.ToString().ToLower()), GetSkillLevelSpriteColor(enableSkill), enableSkill);

                this.SetSkillLevel(text, i);

                this.createdSkillText.Add(text.gameObject);
            }

            this.skillLevelHolder.MakePixelPerfect();

            //説明の高さ + レベルの高さ + チャージの高さ
            this.skillInformationContainer.height = this.skillLevelHolder.height + this.skillDescription.height + (this.skillCharge.enabled ? this.skillCharge.height : 0);

            // The collider height follows the content height computed above.
            this.scrollViewCollider.size = new Vector3(this.scrollViewCollider.size.x, this.skillInformationContainer.height, 0);

            this.scrollView.movement = UIScrollView.Movement.Vertical;
            this.scrollView.verticalScrollBar = this.scrollBar;

            this.scrollBarForeground.ResetAndUpdateAnchors();
            // The bar is reset to 0 for each new skill.
            this.scrollBar.value = 0;

            this.scrollViewPanel.ResetAndUpdateAnchors();
        }

        /// <summary>
        /// Reached rows use the card's attribute color and the others the fixed color; both get 0.6
        /// alpha.
        /// </summary>
        private Color GetSkillLevelSpriteColor(bool active)
        {
            Color color = this.UNDEFINED_ATTRIBUTE_COLOR;

            if (active)
            {
                color = GameDefine.ATTRIBUTE_COLOR[this.card.attribute];
            }

            color.a = 0.6f;

            return color;
        }

        private void SetSkillLevel(SkillLevelController text, int index)
        {
            text.leftAnchor.Set(this.skillLevelHolder.transform, SKILL_LEVEL_X, 0);
            text.rightAnchor.Set(this.skillLevelHolder.transform, SKILL_LEVEL_X, 60);
            text.topAnchor.Set(this.skillLevelHolder.transform, 1.0f, (SKILL_LEVEL_BASE_Y + index * SKILL_LEVEL_ADD_Y) * -1);
            text.bottomAnchor.Set(this.skillLevelHolder.transform, 1.0f, (SKILL_LEVEL_BASE_Y + index * SKILL_LEVEL_ADD_Y + SKILL_LEVEL_ADD_Y - 8) * -1);
        }

        private void RemoveCreatedSkillText()
        {
            for (var i = 0; i < this.createdSkillText.Count; ++i)
            {
                Destroy(createdSkillText[i]);
            }

            this.createdSkillText.Clear();
        }
    }
}
