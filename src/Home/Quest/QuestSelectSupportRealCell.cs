/*
 * Renders one supporter entry in the quest-select supporter list: the supporter's user details,
 * main card, skills, sub cards and total stats. The cell is reused for many entries. Each time the
 * list hands it a virtual cell, UpdateCellView reads the SupporterInfo and fills the user, card,
 * skill and sub modules. Three containers (user, skill, sub) share one slot, and only one of them
 * is visible at a time. Show cross-fades between them, while UpdateCellView snaps them straight to
 * the mode held by the shared QuestSupportContent. Clicks and long presses on any thumbnail are
 * passed to the callbacks given to Initialize, together with the virtual cell currently shown.
 */
using System;
using TalsaRa;
using Network;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Dalnomex;

namespace Home.Quest
{
    public class QuestSelectSupportRealCell : ListRealCellBase, IQuestRealCellBase
    {
        public UIWidget animationBaseWidget { get { return animationBase; } }

        [SerializeField]
        private UIWidget animationBase;
        [SerializeField]
        private List<UIWidget> changeColorWidgets;
        [SerializeField]
        private UILabel userName;
        [SerializeField]
        private UILabel supportPt;
        [SerializeField]
        private GameObject CardThumbParent;
        [SerializeField]
        private List<GameObject> skillParents;
        [SerializeField]
        private List<GameObject> subThumbParents;
        [SerializeField]
        private UILabel rankLabel;
        [SerializeField]
        private UILabel levelLabel;
        [SerializeField]
        private TextureAssetLoader gradeTexture;
        [SerializeField]
        private List<UILabel> attackLabel;
        [SerializeField]
        private List<UILabel> defenseLabel;
        [SerializeField]
        private List<UILabel> healthLabel;
        [SerializeField]
        private UISprite friendIcon;

        [SerializeField]
        private UIWidget skillContainer;
        [SerializeField]
        private UIWidget userContainer;
        [SerializeField]
        private UIWidget subContainer;


        /// <summary>
        /// Cache for the lookup below, so the parent hierarchy is searched at most once per cell
        /// for as long as a display is found.
        /// </summary>
        private QuestSelectDisplay _questSelectDisplay;

        /// <summary>
        /// Skill popups and the selected area are read from this parent display, so the cell must
        /// sit under a QuestSelectDisplay when it is updated.
        /// </summary>
        public QuestSelectDisplay questSelectDisplay
        {
            get
            {
                if (_questSelectDisplay == null)
                {
                    _questSelectDisplay = FindInParents<QuestSelectDisplay>();
                }

                return _questSelectDisplay;
            }
        }

        /// <summary>
        /// Shared with the owning list. Its showType picks which of the three containers is
        /// visible.
        /// </summary>
        private QuestSupportContent supportContent;

        /// <summary>
        /// Main card thumbnail, created on the first UpdateThumb call and reused from then on.
        /// </summary>
        private DalnomexThumbnailController cardThumb;
        private List<DalnomexThumbnailController> skillIcons = new List<DalnomexThumbnailController>();
        private List<DalnomexThumbnailController> subIcons = new List<DalnomexThumbnailController>();

        private string currentId;

        /// <summary>
        /// Entry currently shown. Every click and long-press handler reads this field when it
        /// fires, so handlers bound once stay correct after the cell is recycled.
        /// </summary>
        private QuestSelectSupportVirtualCell _virtualSupport;

        private System.Action<QuestSelectSupportVirtualCell> _clickCallback;
        private System.Action<QuestSelectSupportVirtualCell, int> _longTapCallback;

        /// <summary>
        /// Routes the base list's whole-cell tap to the same click callback the thumbnails use.
        /// </summary>
        private void Start()
        {
            this.ClickAction = _ClickAction;
        }

        /// <summary>
        /// Guards SetUp so the skill and sub thumbnails are created only once per cell instance.
        /// </summary>
        private bool init = false;
        private void SetUp()
        {
            if(init)
            {
                return;
            }
            // Starts in user mode. UpdateCellView later sets these alphas again from the content's
            // showType.
            this.skillContainer.alpha = 0;
            this.userContainer.alpha = 1;
            this.subContainer.alpha = 0;
            foreach(GameObject obj in skillParents)
            {
                // Depth is animationBase depth plus 10, so the icons draw above the cell
                // background widgets.
                var thumb = DalnomexThumbnailController.Create(obj, DalnomexThumbnailController.ThumbSize.SIZE_S);
                thumb.SetDepthWithRoot(animationBase.depth + 10);
                skillIcons.Add(thumb);
            }
            foreach(GameObject obj in subThumbParents)
            {
                var thumb = DalnomexThumbnailController.Create(obj, DalnomexThumbnailController.ThumbSize.SIZE_S);
                thumb.SetDepthWithRoot(animationBase.depth + 10);
                subIcons.Add(thumb);
            }

            init = true;
        }

        /// <summary>
        /// Factory the list must use. UpdateCellView reads supportContent without a null check, so
        /// a cell created any other way has no content to read.
        /// </summary>
        public static QuestSelectSupportRealCell Initialize(QuestSelectSupportRealCell prefab, QuestSupportContent supportContent,
            Action<QuestSelectSupportVirtualCell> clickCallback, Action<QuestSelectSupportVirtualCell, int> longPressCallback)
        {
            QuestSelectSupportRealCell cell = Instantiate<QuestSelectSupportRealCell>(prefab);
            cell._clickCallback = clickCallback;
            cell._longTapCallback = longPressCallback;

            cell.supportContent = supportContent;

            return cell;
        }

        /// <summary>
        /// SetUp runs lazily here because the thumbnails must exist before UpdateSkill and
        /// UpdateSub index skillIcons and subIcons.
        /// </summary>
        protected override void UpdateCellView(ListVirtualCellBase virtualCell)
        {
            if(!init)
            {
                SetUp();
            }
            // Any other virtual cell type leaves the view untouched.
            _virtualSupport = virtualCell as QuestSelectSupportVirtualCell;

            if (_virtualSupport == null)
            {
                return;
            }

            // Alphas are set instantly, not animated, so a recycled cell matches the list's
            // current mode as soon as it scrolls into view.
            this.userContainer.alpha = supportContent.showType == QuestSupportContent.ShowType.USER ? 1 : 0;
            this.skillContainer.alpha = supportContent.showType == QuestSupportContent.ShowType.SKILL ? 1 : 0;
            this.subContainer.alpha = supportContent.showType == QuestSupportContent.ShowType.SUB ? 1 : 0;

            SupporterInfo supporter = _virtualSupport.suppoter;

            // Widget colours follow the main card's attribute before the modules are filled.
            ChangeUIColor(supporter.mainCard.masterCard.attribute);
            SetUserModule(supporter);
            SetCardModule(supporter);
        }

        /// <summary>
        /// Stats come from totalParameter, the supporter's combined figure, not from the main card
        /// alone. Every label in each list gets the same value.
        /// </summary>
        private void SetCardModule(SupporterInfo supporter)
        {
            UpdateThumb(supporter.mainCard);
            UpdateSkill(supporter.mainCard);
            UpdateSub(supporter.subCards);

            healthLabel.ForEach(label => label.text = supporter.totalParameter.health.ToString());
            attackLabel.ForEach(label => label.text = supporter.totalParameter.attack.ToString());
            defenseLabel.ForEach(label => label.text = supporter.totalParameter.defense.ToString());
        }

        /// <summary>
        /// Fills the user module: name, level text, support-point bonus, grade name and icon, and
        /// the friend marker.
        /// </summary>
        private void SetUserModule(SupporterInfo supporter)
        {
            userName.text = supporter.user.name;
            levelLabel.text = Localize.Get("home.quest_support.level", supporter.user.rank);
            // Campaign multiplier for support points in the area currently selected on the parent
            // display.
            var i = CampaignHelper.GetMagnification(this.questSelectDisplay.selectedData.areaId, GameEnum.CampaignType.SUPPORT);
            // The base point for this supporter type is multiplied by the campaign factor. For
            // example, a base of 10 with a factor of 2 shows "+20".
            supportPt.text = string.Format("+{0}", QuestHelper.GetSupportPoint(supporter.type) * i);
            rankLabel.text =  DalnomexDataManager.GetMaster().GetGradeInfo(supporter.user.gradeId).name;
            gradeTexture.LoadAsset(DalnomexResourceDefine.Image.GetArenaIcon(supporter.user.gradeId));

            // An empty image name means the status has no icon, so the sprite is hidden instead of
            // showing a stale one.
            var frendimgname = supporter.user.status.GetImgName();
            if(string.IsNullOrEmpty(frendimgname))
            {
                this.friendIcon.enabled = false;
            }
            else
            {
                friendIcon.spriteName = frendimgname;
                this.friendIcon.enabled = true;
            }
        }

        private void ChangeUIColor(GameEnum.Attribute attr)
        {
            // Every widget in changeColorWidgets gets the same colour from the ATTRIBUTE_COLOR
            // lookup for this attribute.
            changeColorWidgets.ForEach(ui => ui.color = GameDefine.ATTRIBUTE_COLOR[attr]);
        }

        /// <summary>
        /// Handles the three skill slots the same way. A slot is hidden when the master card, its
        /// skills, or that skill's id is missing. Otherwise the slot shows the skill at the user's
        /// level, and its handlers are bound again.
        /// </summary>
        private void UpdateSkill(UserCardInfo userCard)
        {
            var card = userCard.masterCard;
            // Computed first so that each later check short-circuits before it touches card.skills
            // on a null card.
            var allValueIsExist = card != null && card.skills != null;


            if (allValueIsExist == false || string.IsNullOrEmpty(card.skills.skill1))
            {
                this.skillIcons[0].gameObject.SetActive(false);
            }
            else
            {
                this.skillIcons[0].gameObject.SetActive(true);
                this.skillIcons[0].UpdateSkill(card.skills.skill1Info, userCard.skillLevels.skill1);
                //長押し登録
                this.skillIcons[0].button.longPressThresholdTime = GameDefine.SKILL_ICON_LONG_PRESS_TIME;
                // Assigning (not adding) replaces the handler from the previous entry. The popup
                // then shows this entry's skill and level, anchored to the pressed icon.
                this.skillIcons[0].button.onLongPress = () =>
                {
                    this.questSelectDisplay.skillPopup.Show(card.skills.skill1Info, userCard.skillLevels.skill1, this.skillIcons[0]);
                };
                // A tap on a skill icon acts like a tap on the cell itself.
                this.skillIcons[0].button.onClick = () =>
                {
                    if (_clickCallback != null)
                    {
                        _clickCallback(this._virtualSupport);
                    }
                };
            }
            // Second slot; same rules as the first, using skill2 data.
            if (allValueIsExist == false || string.IsNullOrEmpty(card.skills.skill2))
            {
                this.skillIcons[1].gameObject.SetActive(false);
            }
            else
            {
                this.skillIcons[1].gameObject.SetActive(true);
                this.skillIcons[1].UpdateSkill(card.skills.skill2Info, userCard.skillLevels.skill2);
                //長押し登録
                this.skillIcons[1].button.longPressThresholdTime = GameDefine.SKILL_ICON_LONG_PRESS_TIME;
                this.skillIcons[1].button.onLongPress = () =>
                {
                    this.questSelectDisplay.skillPopup.Show(card.skills.skill2Info, userCard.skillLevels.skill2, this.skillIcons[1]);
                };
                this.skillIcons[1].button.onClick = () =>
                {
                    if (_clickCallback != null)
                    {
                        _clickCallback(this._virtualSupport);
                    }
                };
            }
            // Third slot; same rules, using skill3 data. skillIcons needs at least three entries.
            if (allValueIsExist == false || string.IsNullOrEmpty(card.skills.skill3))
            {
                this.skillIcons[2].gameObject.SetActive(false);
            }
            else
            {
                this.skillIcons[2].gameObject.SetActive(true);
                this.skillIcons[2].UpdateSkill(card.skills.skill3Info, userCard.skillLevels.skill3);
                //長押し登録
                this.skillIcons[2].button.longPressThresholdTime = GameDefine.SKILL_ICON_LONG_PRESS_TIME;
                this.skillIcons[2].button.onLongPress = () =>
                {
                    this.questSelectDisplay.skillPopup.Show(card.skills.skill3Info, userCard.skillLevels.skill3, this.skillIcons[2]);
                };
                this.skillIcons[2].button.onClick = () =>
                {
                    if (_clickCallback != null)
                    {
                        _clickCallback(this._virtualSupport);
                    }
                };
            }
        }

        /// <summary>
        /// Sub card i is drawn in subIcons[i], so subThumbParents must give at least as many icons
        /// as subCards holds. A null entry hides its icon.
        /// </summary>
        private void UpdateSub(List<Network.UserCardInfo> subCards)
        {
            UnityEngine.Debug.Log(subCards.Count);
            for (var i = 0; i < subCards.Count; i++)
            {
                if (subCards[i] == null)
                {
                    this.subIcons[i].gameObject.SetActive(false);
                }
                else
                {
                    this.subIcons[i].gameObject.SetActive(true);
                    this.subIcons[i].UpdateCard(subCards[i]);
                    // Copied per iteration because the lambda would otherwise capture the single
                    // loop variable i and see its final value. Index 0 belongs to the main card,
                    // so sub cards report 1, 2 and so on.
                    var j = i + 1;
                    this.subIcons[i].button.onLongPress = () =>
                    {
                        this._LongPressAction(j);
                    };
                    this.subIcons[i].button.onClick = () =>
                    {
                        if (_clickCallback != null)
                        {
                            _clickCallback(this._virtualSupport);
                        }
                    };
                    // Sub thumbnails take input only once the user has cleared the tutorial.
                    this.subIcons[i].button.enabledCollider = DalnomexDataManager.GetUser().IsClearTutorial();
                }
            }
        }

        /// <summary>
        /// The main thumbnail and its handlers are built only on the first call. The handlers read
        /// _virtualSupport when they fire, so they never need rebinding, and later calls only swap
        /// the card shown.
        /// </summary>
        private void UpdateThumb(UserCardInfo card)
        {
            if (this.cardThumb == null)
            {
                this.cardThumb = DalnomexThumbnailController.Create(this.CardThumbParent, DalnomexThumbnailController.ThumbSize.SIZE_M);
                // Medium thumbnail, resized to 108 and placed at a fixed depth of 10.
                this.cardThumb.SetSize(108);
                this.cardThumb.SetDepth(10);
                this.cardThumb.button.onLongPress = () =>
                {
                    // The main card reports long-press index 0, separate from the 1-based sub card
                    // indices.
                    this._LongPressAction(0);
                };
                this.cardThumb.button.onClick = () =>
                {
                    if (_clickCallback != null)
                    {
                        _clickCallback(this._virtualSupport);
                    }
                };
                // Input is enabled only once the user has cleared the tutorial.
                this.cardThumb.button.enabledCollider = DalnomexDataManager.GetUser().IsClearTutorial();
            }
            this.cardThumb.UpdateCard(card);
        }

        /// <summary>
        /// Public handler assigned to ClickAction in Start. It does nothing when no click callback
        /// was supplied.
        /// </summary>
        public void _ClickAction(ListRealCellBase realCell)
        {
            if (_clickCallback != null)
            {
                _clickCallback(this._virtualSupport);
            }
        }

        /// <summary>
        /// Index 0 means the main card and 1 upward means sub cards. The callback receives the
        /// entry currently displayed.
        /// </summary>
        public void _LongPressAction(int index)
        {
            if (_longTapCallback != null)
            {
                _longTapCallback(this._virtualSupport, index);
            }
        }

        /// <summary>
        /// Running mode-switch animation, kept so a new switch can stop it.
        /// </summary>
        private Sequence _seq;
        /// <summary>
        /// Each branch fades out the container that comes before the target in the order user,
        /// skill, sub and back to user. This assumes the caller steps through the modes in that
        /// order.
        /// </summary>
        public void Show(QuestSupportContent.ShowType type)
        {
            // Stops an unfinished transition so two sequences never fade the same containers at
            // once.
            if(_seq != null)
            {
                _seq.Kill();
            }
            _seq = DOTween.Sequence();
            if(type == QuestSupportContent.ShowType.SKILL)
            {
                _seq.Append(DalnomexCommonAnimation.CommonTransition.FadeOut(this.userContainer));
                _seq.Append(DalnomexCommonAnimation.CommonTransition.FadeIn(this.skillContainer));
            }
            else if(type == QuestSupportContent.ShowType.SUB)
            {
                _seq.Append(DalnomexCommonAnimation.CommonTransition.FadeOut(this.skillContainer));
                _seq.Append(DalnomexCommonAnimation.CommonTransition.FadeIn(this.subContainer));
            }
            else
            {
                _seq.Append(DalnomexCommonAnimation.CommonTransition.FadeOut(this.subContainer));
                _seq.Append(DalnomexCommonAnimation.CommonTransition.FadeIn(this.userContainer));
            }

            _seq.Play();
        }
    }
}
