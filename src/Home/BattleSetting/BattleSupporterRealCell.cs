/*
 * Shows one supporter as a row in a recycled list. Create instantiates the prefab, runs Initialize
 * to build one thumbnail under each skill and sub-card parent widget, and stores up to three
 * callbacks. The list then calls UpdateCellView with a BattleSupporterVirtualCell: widgets are
 * tinted by the main card's attribute, then user details, then the card thumbnails and stats are
 * filled in. A tap on the row or on any card or skill icon goes to OnSelectCell. A long press on a
 * card icon sends its index to OnLongTapCardIcon, with 0 for the main card and 1 and up for sub
 * cards; a long press on a skill icon goes to OnLongTapSkillIcon.
 */
using TalsaRa;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Home.BattleSetting
{
    public class BattleSupporterRealCell : ListRealCellBase, IBattleSettingRealCellBase
    {
        private const float FADE_DURATION = 0.25f;

        [SerializeField] private UIWidget animationBase;
        [SerializeField] private UIWidget skillContainer;
        [SerializeField] private UIWidget userContainer;
        [SerializeField] private UIWidget subContainer;
        [SerializeField] private UILabel userName;
        [SerializeField] private UILabel supportPt;
        [SerializeField] private UILabel levelLabel;
        [SerializeField] private UISprite friendIcon;
        [SerializeField] private UILabel rankLabel;
        /// <summary>
        /// Each label in these three lists gets the same value in SetCardModule, so one stat can
        /// appear in several places.
        /// </summary>
        [SerializeField] private List<UILabel> attackLabel;
        [SerializeField] private List<UILabel> defenseLabel;
        [SerializeField] private List<UILabel> healthLabel;
        [SerializeField] private TextureAssetLoader gradeTexture;
        [SerializeField] private UIWidget CardThumbParent;
        /// <summary>
        /// Initialize creates one skill thumbnail per entry, in this order; entry i shows skill
        /// list entry i + 1.
        /// </summary>
        [SerializeField] private List<UIWidget> skillParents;
        /// <summary>
        /// Entry i shows subCards[i] and reports long-press index i + 1, because index 0 is kept
        /// for the main card.
        /// </summary>
        [SerializeField] private List<UIWidget> subThumbParents;
        [SerializeField] private List<UIWidget> changeColorWidgets;

        /// <summary>
        /// Any of these may be null; each handler checks before invoking, and a null callback makes
        /// that gesture do nothing.
        /// </summary>
        private Action<Network.SupporterInfo> OnSelectCell;
		private Action<Network.SupporterInfo, int> OnLongTapCardIcon;
		private Action<Network.SkillInfo, int, DalnomexThumbnailController> OnLongTapSkillIcon;

        private DalnomexThumbnailController cardThumb;
        /// <summary>
        /// Filled once by Initialize and reused on every update; positions match skillParents and
        /// subThumbParents.
        /// </summary>
        private List<DalnomexThumbnailController> skillIcons = new List<DalnomexThumbnailController>();
        private List<DalnomexThumbnailController> subIcons = new List<DalnomexThumbnailController>();

		public UIWidget animationBaseWidget
		{
			get { return animationBase; }
		}

		public UIWidget skillWidget
		{
			get { return skillContainer; }
		}

		public UIWidget userWidget
		{
			get { return userContainer; }
		}

		public UIWidget subWidget
		{
			get { return subContainer; }
		}

        /// <summary>
        /// BattleSupporterRealCellを作成する
        /// </summary>
        /// <param name="prefab"></param>
        /// <param name="clickCallback"></param>
        /// <param name="longPressCallback"></param>
        /// <param name="showSkillPopup"></param>
        /// <returns></returns>
        public static BattleSupporterRealCell Create(
            BattleSupporterRealCell prefab,
            Action<Network.SupporterInfo> clickCallback,
            Action<Network.SupporterInfo, int> longPressCallback = null,
            Action<Network.SkillInfo, int, DalnomexThumbnailController> showSkillPopup = null)
        {
            BattleSupporterRealCell cell = Instantiate( prefab );
            // Initialize runs before the callbacks are stored; the handlers read the callbacks
            // only when pressed, so this order is enough.
            cell.Initialize();
            cell.OnSelectCell = clickCallback;
            cell.OnLongTapCardIcon = longPressCallback;
            cell.OnLongTapSkillIcon = showSkillPopup;
            return cell;
        }

        public void Initialize()
        {
            // Routes the base list's row tap to _ClickCellAction.
            ClickAction = new Action<ListRealCellBase>(_ClickCellAction);
			// カード詳細表示系
            foreach (UIWidget skillWid in skillParents)
            {
                DalnomexThumbnailController thumb = DalnomexThumbnailController.Create(skillWid.gameObject, skillWid.width);
				// Adding 10 to the parent's depth draws the thumbnail above its parent widget.
				thumb.SetDepthWithRoot(skillWid.depth + 10);
                skillIcons.Add(thumb);
            }

            foreach (UIWidget subWid in subThumbParents)
            {
                DalnomexThumbnailController thumb = DalnomexThumbnailController.Create(subWid.gameObject, subWid.width);
				thumb.SetDepthWithRoot(subWid.depth + 10);
                subIcons.Add(thumb);
            }
        }

        /// <summary>
        /// Cellの内容をセットする
        /// </summary>
        /// <param name="virtualCell"></param>
        protected override void UpdateCellView(ListVirtualCellBase virtualCell)
        {
            BattleSupporterVirtualCell cell = virtualCell as BattleSupporterVirtualCell;
            // A virtual cell of another type leaves the row showing whatever it showed before.
            if (cell == null) return;

            Network.SupporterInfo supporter = cell.suppoter;
            ChangeUIColor(supporter.mainCard.masterCard.attribute);
            SetUserModule(supporter, cell.areaId);
            SetCardModule(supporter);
        }

        /// <summary>
        /// カード関連の情報を詰める
        /// </summary>
        /// <param name="supporter"></param>
        private void SetCardModule(Network.SupporterInfo supporter)
        {
            // アイコン
            UpdateThumb(supporter.mainCard);

            // スキルアイコン
            UpdateSkill(supporter.mainCard);

            // サブカードアイコン
            UpdateSub(supporter.subCards);

            // ステータス更新
            healthLabel.ForEach(label => label.text = supporter.totalParameter.health.ToString());
            attackLabel.ForEach(label => label.text = supporter.totalParameter.attack.ToString());
            defenseLabel.ForEach(label => label.text = supporter.totalParameter.defense.ToString());
        }

        /// <summary>
        /// ユーザーに紐づく情報
        /// </summary>
        /// <param name="supporter"></param>
        /// <param name="areaId"></param>
        private void SetUserModule(Network.SupporterInfo supporter, string areaId)
        {
            userName.text = supporter.user.name;
            levelLabel.text = Localize.Get("home.quest_support.level", supporter.user.rank);

            // With no area id the multiplier stays 1; otherwise the SUPPORT campaign value is
            // used, so a base of 10 with a multiplier of 2 shows "+20".
            int magnification = 1;
            if( !string.IsNullOrEmpty(areaId) )
            {
                magnification = CampaignHelper.GetMagnification(areaId, GameEnum.CampaignType.SUPPORT);
            }

            supportPt.text = string.Format("+{0}", QuestHelper.GetSupportPoint(supporter.type) * magnification);
            // ランク
            rankLabel.text = DalnomexDataManager.GetMaster().GetGradeInfo(supporter.user.gradeId).name;
            gradeTexture.LoadAsset(DalnomexResourceDefine.Image.GetArenaIcon(supporter.user.gradeId), null);

            // ユーザー状態
            string imageName = GameEnumExtend.GetImgName(supporter.user.status);
            // With no image name for the user's status the icon is hidden; otherwise the sprite is
            // set before the icon is enabled.
            if (string.IsNullOrEmpty(imageName))
            {
                friendIcon.enabled = false;
            }
            else
            {
                friendIcon.spriteName = imageName;
                friendIcon.enabled = true;
            }
        }

        private void ChangeUIColor(GameEnum.Attribute attr)
        {
            // Every widget in changeColorWidgets gets the same color for the attribute.
            changeColorWidgets.ForEach(ui => ui.color = GameDefine.ATTRIBUTE_COLOR[attr]);
        }

        private void UpdateSkill(Network.UserCardInfo userCard)
        {
            // Skills and levels are read with the same index, offset by one, so entry 0 of each
            // list is never shown here.
            List<Network.SkillInfo> skills = userCard.masterCard.skills.GetSkillList();
            List<int> levels = userCard.skillLevels.GetList();
            for (int i = 0; i < skillIcons.Count; i++)
            {
                // Each icon is hidden first and shown again only if its skill exists, so a
                // recycled row does not keep an earlier supporter's skills.
                skillIcons[i].gameObject.SetActive(false);
                // idx is declared inside the loop, so each long-press lambda keeps its own index
                // and icon.
                int idx = i + 1;
                if (skills[idx] != null)
                {
                    DalnomexThumbnailController skillIcon = skillIcons[i];
                    skillIcons[i].gameObject.SetActive(true);
                    skillIcons[i].UpdateSkill(skills[idx], levels[idx]);

                    skillIcons[i].button.longPressThresholdTime = GameDefine.SKILL_ICON_LONG_PRESS_TIME;
                    skillIcons[i].button.onLongPress = () => _LongPressSkillAction(skills[idx], levels[idx], skillIcon);
                    // A tap on a skill icon selects the supporter, the same as a row tap.
                    skillIcons[i].button.onClick = _ClickIconAction;
                }
            }
        }

        private void UpdateSub(List<Network.UserCardInfo> subCards)
        {
            // Loops over the icons. Icons beyond subCards.Count are hidden so they do not keep an
            // earlier supporter's cards.
            for (int i = 0; i < subIcons.Count; i++)
            {
                if (i >= subCards.Count || subCards[i] == null)
                {
                    subIcons[i].gameObject.SetActive(false);
                }
                else
                {
                    subIcons[i].gameObject.SetActive(true);
                    subIcons[i].UpdateCard(subCards[i]);

                    int index = i + 1;
                    subIcons[i].button.onLongPress = () => _LongPressCardAction(index);
                    subIcons[i].button.onClick = _ClickIconAction;
                    // Sub-card icons take touches only after the tutorial is cleared; this is
                    // checked again on every update.
                    subIcons[i].button.enabledCollider = DalnomexDataManager.GetUser().IsClearTutorial();
                }
            }
        }

        private void UpdateThumb(Network.UserCardInfo card)
        {
            // The main thumbnail is built on the first update and reused. Its handlers read the
            // virtual cell only when pressed, so they follow the row's current data after
            // recycling.
            if (cardThumb == null)
            {
                cardThumb = DalnomexThumbnailController.Create(CardThumbParent.gameObject, CardThumbParent.width);
				// Depth is 2 above the parent, while skill and sub icons use 10.
				cardThumb.SetDepthWithRoot(CardThumbParent.depth + 2);
                cardThumb.button.onLongPress = () => _LongPressCardAction(0);
                cardThumb.button.onClick = _ClickIconAction;
                cardThumb.button.enabledCollider = DalnomexDataManager.GetUser().IsClearTutorial();
            }

            cardThumb.UpdateCard(card);
        }

        protected void _ClickCellAction(ListRealCellBase cellBase)
        {
            // Reads the virtual cell bound at click time, not the one bound when the handler was
            // set.
            BattleSupporterVirtualCell cell = GetVirtualCell() as BattleSupporterVirtualCell;
            if (OnSelectCell != null)
            {
                OnSelectCell(cell.suppoter);
            }
        }

        protected void _ClickIconAction()
        {
			BattleSupporterVirtualCell cell = GetVirtualCell() as BattleSupporterVirtualCell;
			if( OnSelectCell != null )
			{
				OnSelectCell( cell.suppoter );
			}
        }

        public void _LongPressCardAction(int index)
        {
            BattleSupporterVirtualCell cell = GetVirtualCell() as BattleSupporterVirtualCell;
            if (OnLongTapCardIcon != null)
            {
                OnLongTapCardIcon(cell.suppoter, index);
            }
        }

        /// <summary>
        /// Passes the skill, level and pressed thumbnail through unchanged, so the popup can be
        /// placed at that icon.
        /// </summary>
        public void _LongPressSkillAction(Network.SkillInfo skill, int level, DalnomexThumbnailController thumb)
        {
            if (OnLongTapSkillIcon != null)
            {
                OnLongTapSkillIcon(skill, level, thumb);
            }
        }
    }
}
