/*
 * Shows one skill level row: a tinted base sprite, a level label and a description dimmed to 0.3
 * alpha when enableSkill is false, with the sprite's anchors exposed so a parent can place the
 * row.
 */
using UnityEngine;

namespace Home.Card
{
    public class SkillLevelController : TalsaRa.MonoBehaviourExtend
    {
        private const float ENABLE_ALPHA = 1.0f;
        private const float DISABLE_ALPHA = 0.3f;

        [SerializeField]
        private UISprite baseSprite;

        [SerializeField]
        private UILabel descriptionLabel;

        [SerializeField]
        private UILabel levelLabel;

        public UIRect.AnchorPoint leftAnchor { get { return this.baseSprite.leftAnchor; } }
        public UIRect.AnchorPoint rightAnchor { get { return this.baseSprite.rightAnchor; } }
        public UIRect.AnchorPoint topAnchor { get { return this.baseSprite.topAnchor; } }
        public UIRect.AnchorPoint bottomAnchor { get { return this.baseSprite.bottomAnchor; } }

        /// <summary>
        /// The level text comes from a localized format string with level as its first argument;
        /// only the description is dimmed.
        /// </summary>
        public void Set(int level, string description, Color color, bool enableSkill)
        {
            this.descriptionLabel.text = description;
            this.descriptionLabel.alpha = enableSkill ? ENABLE_ALPHA : DISABLE_ALPHA;
            this.baseSprite.color = color;
            this.levelLabel.text = System.String.Format(Localize.Get("home.card_detail.skill_level"), level);
        }
    }
}
