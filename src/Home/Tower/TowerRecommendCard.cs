/*
 * Shows one recommended card in the tower floor info: its thumbnail, name, attribute-coloured
 * headline, skill icons and a resist line. Create clones a prefab and calls Setup with a card id.
 * Long presses on the thumbnail and on the skills go to callbacks from the caller.
 * SetVerticalAnchor stacks cards by tying the container to a parent transform at a pixel offset.
 */
using System;
using Network;
using UnityEngine;
using TalsaRa;

namespace Home.Tower
{
    public class TowerRecommendCard : MonoBehaviourExtend
    {
        private const int MIN_HEIGHT = 150;
        
        [SerializeField]
        private UIWidget container = null;
        [SerializeField]
        private UILabel cardName = null;
        [SerializeField]
        private UIWidget cardThumb = null;
        [SerializeField]
        private Home.Gacha.SkillIconGroup skills = null;
        [SerializeField]
        private UISprite headlineBase = null;
        [SerializeField]
        private UISprite topLine = null;
        [SerializeField]
        protected UILabel resist = null;

        protected CardInfo _cardInfo = null;
        protected Action<CardInfo> OnCardIconLongpress = null;

        /// <summary>
        /// Reads the container's current height. SetVerticalAnchor relies on this to keep the
        /// height unchanged when it anchors the card.
        /// </summary>
        public int Height
        {
            get { return container.height; }
        }

        public static TowerRecommendCard Create(TowerRecommendCard prefab, string cardId, Action<CardInfo> onCardLongpress = null, Action<Gacha.SkillInfoButton> onSkillLongpress = null)
        {
            var b = Instantiate<TowerRecommendCard>(prefab);
            b.Setup(cardId, onCardLongpress, onSkillLongpress);

            return b;
        }

        public void Setup(string cardId, Action<CardInfo> onCardLongpress = null, Action<Gacha.SkillInfoButton> onSkillLongpress = null)
        {
            var cardInfo = DalnomexDataManager.GetMaster().GetCardInfo(cardId);
            // An unknown card id returns early. The prefab's widgets stay as they were and no
            // long-press handler is set.
            if (cardInfo == null)
                return;
            _cardInfo = cardInfo;
            OnCardIconLongpress = onCardLongpress;

            DalnomexThumbnailController con = DalnomexThumbnailController.Create(cardThumb.gameObject, cardThumb.width);
            // Sets the thumbnail's depth two above the placeholder widget.
            con.SetDepthWithRoot(cardThumb.depth + 2);
            con.UpdateCard(cardInfo);

            con.button.longPressThresholdTime = GameDefine.CARD_LONG_PRESS_TIME;
            // The thumbnail's long press goes to _CardLongpressAction, which passes on the card
            // stored in _cardInfo.
            con.button.onLongPress = _CardLongpressAction;

            headlineBase.color = GameDefine.ATTRIBUTE_COLOR[cardInfo.attribute];
            // Alpha is set after color, so the headline keeps the attribute's hue at 0.6 opacity.
            headlineBase.alpha = 0.6f;

            cardName.text = cardInfo.name;

            skills.OnSkillLongpress = onSkillLongpress;
            skills.SetupSkillIcons(cardInfo);

            string inherenceNames = string.Empty;
            // Inherence ids that are not found are skipped. Each name that is found is added with
            // a leading space. For example, two found names "A" and "B" give the localized prefix
            // followed by " A B".
            for (int i = 0; i < cardInfo.inherences.Count; i++)
            {
                var iStone = DalnomexDataManager.GetMaster().GetInherence(cardInfo.inherences[i].id);
                if (iStone != null)
                    inherenceNames = inherenceNames + " " + iStone.name;
            }
            resist.text = Localize.Get("tower.floor_info.recommend.resist") + inherenceNames;
        }

        public void SetVerticalAnchor(Transform trans, int pos)
        {
            // Example: pos 200 with Height 150 sets the top 200 below the top of trans and the
            // bottom 350 below it.
            float siz = pos * -1;
            container.topAnchor.Set(trans, 1f, siz);
            container.bottomAnchor.Set(trans, 1f, siz - Height);
        }

        public void HideTopLine()
        {
            topLine.gameObject.SetActive(false);
        }

        private void _CardLongpressAction()
        {
            if (OnCardIconLongpress != null)
                OnCardIconLongpress(_cardInfo);
        }
    }
}
