/*
 * Shows the leader skill of a card: its name, description, thumbnail, and a headline tinted with
 * the card's attribute color. With no card, or a card with no leader skill, it shows a dash, an
 * empty description, a grey headline and a hidden thumbnail.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Home.Card
{
    public class CardDeckSelectCardSkill : MonoBehaviour
    {
        [SerializeField]
        private UIWidget skillThumbBase;

        [SerializeField]
        private UILabel skillName;

        [SerializeField]
        private UILabel skillDescription;

        [SerializeField]
        private UISprite skillHeadline;

        private DalnomexThumbnailController skillThumb;

        private readonly Color32 UNDEFINED_ATTRIBUTE_COLOR = new Color32(135, 154, 161, 153);

        private readonly string NON_TEXT = "- - -";

        /// <summary>
        /// The thumbnail is created at the base widget's width and depth 5. Setup relies on it
        /// existing, since both branches use skillThumb.
        /// </summary>
        private void Awake()
        {
            if (this.skillThumbBase != null)
            {
                this.skillThumb = DalnomexThumbnailController.Create(skillThumbBase.gameObject, skillThumbBase.width);
                this.skillThumb.SetDepth(5);
            }
        }

        public void Setup(Network.UserCardInfo card)
        {
            // An empty or null leader id is treated the same as having no card.
            if (card != null &&
                !string.IsNullOrEmpty(card.masterCard.skills.leader))
            {
                // リーダースキルが存在する場合はリーダースキルを表示する
                Network.SkillInfo skill = DalnomexDataManager.GetMaster().GetSkillInfo(card.masterCard.skills.leader);
                this.skillName.text = skill.name;
                this.skillDescription.text = skill.description;
                this.skillThumb.UpdateSkill(skill);
                // カードの属性色に切り替える
                this.skillHeadline.color = GameDefine.ATTRIBUTE_COLOR[card.masterCard.attribute];
                this.skillThumb.gameObject.SetActive(true);
            }
            else
            {
                // カードが選択されていない、もしくはリーダースキルがない場合はなし表示に置き換える
                this.skillName.text = NON_TEXT;
                this.skillDescription.text = string.Empty;
                this.skillHeadline.color = UNDEFINED_ATTRIBUTE_COLOR;
                this.skillThumb.gameObject.SetActive(false);
            }
        }
    }
}
