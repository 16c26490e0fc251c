/*
 * Drives one deck slot on the card deck edit screen: it shows the slot's main card, up to three
 * sub cards, the combined stats, the leader skill, the weapon icon and the character portrait.
 * Setup stores the deck and slot index and then runs the SetupX helpers, and each of them reads
 * the same slot through userDeck and index. Taps, long presses and the ability button are passed
 * on to the shared CardDeckSelectCardDisplay, which does the actual editing. The main thumbnail is
 * built in Awake, and sub-card callbacks are wired in Start.
 */
using DG.Tweening;
using Network;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Home.Card
{
    public class CardDeckSelectCardUI : MonoBehaviour
    {
        /// <summary>
        /// Absolute bottom-anchor offsets for the parameter panel: the leader layout uses the lower
        /// value to make room for the skill module.
        /// </summary>
        const int SKILL_ACTIVE_BOTTOM = -244;
        const int SKILL_INACTIVE_BOTTOM = -187;

        [SerializeField] CardDeckSelectCardDisplay display;

        [SerializeField] TextureAssetLoader charaTexture;
        [SerializeField] UISprite mainCardParent;
        [SerializeField] UISprite mainCardIcon;
        [SerializeField] GameObject mainCardRoot;

        // Card class
        DalnomexThumbnailController mainCard;
        [SerializeField] UIWidget mainSelectFrame;

        [SerializeField] List<CardDeckCardMemberModule> subCards;

        [SerializeField] UIWidget parameterModule;

        //Skill Module
        [SerializeField] GameObject skillModule;
        [SerializeField] CardDeckSelectCardSkill skillController;

        // Parameter Module
        [SerializeField] CardDeckSelectCardParameter health;
        [SerializeField] CardDeckSelectCardParameter attack;
        [SerializeField] CardDeckSelectCardParameter defense;
        [SerializeField] CardDeckSelectCardParameter speed;
        [SerializeField] CardDeckSelectCardParameter agility;
        [SerializeField] CardDeckSelectCardParameter accuracy;
        [SerializeField] CardDeckSelectCardParameter criticalRate;

        [SerializeField] UISprite weaponSprite;
        [SerializeField] UILabel weaponBonus;

        // リーダー判定
        [SerializeField] UISprite leaderIcon;
        [SerializeField] UILabel leaderNoti;

        // カード所有数
        [SerializeField] UILabel haveMemberLabel;
        [SerializeField] DalnomexButtonBase abilityButton;

        // 背景カラーを変えるwigdgetの配列
        [SerializeField] List<UIWidget> changeColorWidgets = new List<UIWidget>();
        /// <summary>
        /// Grey tint applied to the color widgets when the slot has no main card, in place of an
        /// attribute color.
        /// </summary>
        private readonly Color UNDEFINED_ATTRIBUTE_COLOR = new Color32(135, 154, 161, 153);

        // キャラクター情報
        [SerializeField] UILabel characterName;
        [SerializeField] UILabel characterEnName;

        /// <summary>
        /// UV rects for the portrait: the leader layout starts the crop at y 0.1 instead of 0.3,
        /// shifting the visible face.
        /// </summary>
        private readonly Rect SKILL_ACTIVE_CHARA_RECT = new Rect(0f, 0.1f, 1f, 1f);
        private readonly Rect SKILL_INACTIVE_CHARA_RECT = new Rect(0f, 0.3f, 1f, 1f);
        /// <summary>
        /// Starting scale for the pop-in tween when a different main card is placed from the list.
        /// </summary>
        private readonly Vector3 ANIMATION_SCALE = new Vector3(1.4f, 1.4f, 1.4f);
        private ChangeCardDeckDto userDeck;
        private int index;
        /// <summary>
        /// Id of the main card shown last time, so SetupCard animates only when the card actually
        /// changes; null while the slot is empty.
        /// </summary>
        private string mainCardId;

        private CurrentEditCard currentEdit;

        [SerializeField] DalnomexUISwapAnim _swapAnimModule;

        /// <summary>
        /// リーダーかどうか
        /// </summary>
        public bool isLeader
        {
            // Slot 0 is the leader slot and is the only one that shows the skill module and leader
            // marks.
            get { return index == 0; }
        }

        private void Awake()
        {
            // The thumbnail is created at runtime, taking the placeholder sprite's position and
            // width, so SetupCard can show or hide it.
            mainCard = DalnomexThumbnailController.Create(mainCardRoot, DalnomexThumbnailController.ThumbSize.SIZE_L);
            mainCard.transform.localPosition = mainCardParent.transform.localPosition;
            mainCard.SetSize(mainCardParent.width);
            mainCard.SetDepth(3);
            mainCard.button.onClick = OnTapMainMember;

            mainCard.button.longPressThresholdTime = GameDefine.CARD_LONG_PRESS_TIME;
            mainCard.button.onLongPress = OnLongPressAction;
        }

        private void Start()
        {
            // Assumes at least three sub-card modules in the list; each gets its own handler so
            // the display knows which sub slot was tapped.
            subCards[0].callback = OnTapSub1Member;
            subCards[1].callback = OnTapSub2Member;
            subCards[2].callback = OnTapSub3Member;

            // Sub long presses go straight to the display, while the main card goes through
            // OnLongPressAction, which skips empty slots.
            subCards[0].longPressCallback = subCards[1].longPressCallback = subCards[2].longPressCallback = display.LongPressCard;

            abilityButton.onClick = OnTapAbilityButton;
            // Shows the sub weapon bonus as a rounded percentage, e.g. a bonus of 0.1 gives 0.1 *
            // 100 = 10 and the text "+10%".
            weaponBonus.text = string.Format("+{0}%", Mathf.RoundToInt(GameDefine.DECK_SUB_WEAPON_BONUS * 100));
        }

        public IEnumerator Setup(ChangeCardDeckDto dto, int index, bool isTapList = false)
        {
            // Deck and index must be stored first, because every helper below reads
            // userDeck.GetMember(index) or userDeck.cards[index].
            userDeck = dto;
            this.index = index;

            // Resets the swap animation before SetupParameter decides whether to play it again.
            _swapAnimModule.Init();

            ChangeCardDeckContentDto main = userDeck.GetMember(index);

            SetMemberFrame();
            SetupCard(isTapList);
            SetupParameter();
            SetupCharacterTexture();
            SetupSkill();
            SetupWeaponIcon();

            // カード所持数
            haveMemberLabel.text = "" + DalnomexDataManager.GetUser().GetUserCardsCount() + "/" + DalnomexDataManager.GetUser().cardLimit;

            // Names and the ability button are active only when the slot holds a main card;
            // otherwise the button's collider is turned off.
            if (main != null && main.main != null)
            {
                characterName.text = main.main.masterCard.character.name.ja;
                characterEnName.text = main.main.masterCard.character.name.en;
                abilityButton.enabledCollider = true;
                characterName.enabled = true;
                characterEnName.enabled = true;
            }
            else
            {
                abilityButton.enabledCollider = false;
                characterName.enabled = false;
                characterEnName.enabled = false;
            }
                

            // No yield happens before this, so the whole setup runs during the coroutine's first
            // step.
            yield break;
        }

        private void SetupWeaponIcon()
        {
            ChangeCardDeckContentDto dto = userDeck.GetMember(index);

            if (dto != null && dto.main != null)
            {
                weaponSprite.spriteName = dto.main.masterCard.character.weaponType.GetIconNameS();
                weaponSprite.enabled = true;
            }
            else weaponSprite.enabled = false;
        }

        private void SetupSkill()
        {
            ChangeCardDeckContentDto dto = userDeck.GetMember(index);

            // リーダーだったら画像をずらす
            if (isLeader)
            {
                // The leader layout shows the skill for the main card, or passes null to the skill
                // controller when the slot is empty.
                charaTexture.texture.uvRect = SKILL_ACTIVE_CHARA_RECT;
                skillModule.SetActive(true);
                parameterModule.bottomAnchor.absolute = SKILL_ACTIVE_BOTTOM;
                skillController.Setup(dto == null ? null : dto.main);
            }
            else
            {
                parameterModule.bottomAnchor.absolute = SKILL_INACTIVE_BOTTOM;
                charaTexture.texture.uvRect = SKILL_INACTIVE_CHARA_RECT;
                skillModule.SetActive(false);
            }

            // Leader icon and notice follow isLeader in both branches.
            leaderIcon.enabled = leaderNoti.enabled = isLeader;

            
        }

        private void SetupCharacterTexture()
        {
            ChangeCardDeckContentDto dto = userDeck.GetMember(index);
            // Starts from the empty-face image and switches to the character's face only when a
            // main card is set.
            string path = DalnomexResourceDefine.Image.GetEmptyCharacterFace();
            if (dto.main != null)
            {
                path = DalnomexResourceDefine.Image.GetCharacterFace(dto.main.masterCard.character.assetId);
            }

            charaTexture.LoadAsset(path);
        }

        private void SetupCard(bool isTapList = false)
        {
            ChangeCardDeckContentDto dto = userDeck.GetMember(index);
            // An empty slot hides the thumbnail, shows the placeholder sprite and icon, and clears
            // every sub module, since subs need a main card.
            if (dto == null || dto.main == null)
            {
                mainCardId = null;
                if (mainCard != null) mainCard.gameObject.SetActive(false);
                mainCardParent.enabled = mainCardIcon.enabled = true;
                // 空だったらサブも空
                foreach (CardDeckCardMemberModule module in subCards)
                {
                    module.Setup(false, null);
                }

                return;
            }
            else
            {
                mainCard.gameObject.SetActive(true);
                mainCard.UpdateCard(dto.main);
                mainCardParent.enabled = mainCardIcon.enabled = false;

                // Pop animation plays only for list taps that put in a different card: scale 1.4
                // shrinks to 1 with an InQuad ease.
                if (isTapList && dto.main.id != mainCardId)
                {
                    mainCard.transform.localScale = ANIMATION_SCALE;
                    mainCard.transform.DOScale(1f, DalnomexCommonAnimation.SHORT_DURATION).SetEase(Ease.InQuad);
                }
            }

            for (int i = 0; i < subCards.Count; i++)
            {
                // Each sub slot receives whether the main card's character has unlocked it, the
                // sub member at that position, and the main card.
                subCards[i].Setup(dto.main.userCharacter.isOpenSubcard[i], dto.GetMember(i), dto.main, isTapList);
            }

            // Recorded last so the comparison above uses the previous card's id.
            mainCardId = dto.main.id;
        }

        private void SetupParameter()
        {
            // Reads cards[index] directly rather than through GetMember like the other helpers.
            ChangeCardDeckContentDto dto = userDeck.cards[index];

            if (dto.main == null)
            {
                SetUIColor(UNDEFINED_ATTRIBUTE_COLOR);

                _swapAnimModule.Init();

                health.Init();
                attack.Init();
                defense.Init();
                speed.Init();
                accuracy.Init();
                agility.Init();
                criticalRate.Init();
            }
            else
            {
                // Widget tint comes from the main card's attribute via GameDefine.ATTRIBUTE_COLOR.
                SetUIColor(GameDefine.ATTRIBUTE_COLOR[dto.main.masterCard.attribute]);

                ParameterInfo totalParam = dto.CalcTotalParameter();
                ParameterInfo mainParam = dto.main.GetParameter();

                // When subs change any of the compared stats, the swap animation plays; otherwise
                // it stays in its reset state.
                if (HasAdditionalParam(totalParam, mainParam))
                {
                    _swapAnimModule.PlayAnim(false);
                }
                else
                {
                    _swapAnimModule.Init();
                }

                // Each parameter row gets the deck total and the main card's own value.
                health.Setup(totalParam.health, mainParam.health);
                attack.Setup(totalParam.attack, mainParam.attack);
                defense.Setup(totalParam.defense, mainParam.defense);
                speed.Setup(totalParam.speed, mainParam.speed);
                agility.Setup(totalParam.agility, mainParam.agility);
                accuracy.Setup(totalParam.accuracy, mainParam.accuracy);
                criticalRate.Setup(totalParam.criticalRate, mainParam.criticalRate);
            }
        }

        private bool HasAdditionalParam(ParameterInfo total, ParameterInfo main)
        {
            // Only speed, agility, accuracy and critical rate are compared; differences in health,
            // attack or defense don't count.
            return total.speed != main.speed
                || total.agility != main.agility
                || total.accuracy != main.accuracy
                || total.criticalRate != main.criticalRate;
        }

        private void SetUIColor(Color c)
        {
            foreach (UIWidget widget in changeColorWidgets)
            {
                widget.color = c;
            }
        }

        private void UnSelectMember()
        {
            mainSelectFrame.gameObject.SetActive(false);
            foreach (CardDeckCardMemberModule module in subCards)
            {
                module.SetFrameActive(false);
            }
        }
        
        private void SetMemberFrame()
        {
            // Clears every frame first so at most one frame is highlighted afterwards.
            UnSelectMember();

            ChangeCardDeckContentDto dto = userDeck.GetMember(index);

            if (dto.main == null)
            {
                // An empty slot highlights the main frame, since a main card must be picked first.
                mainSelectFrame.gameObject.SetActive(true);
                return;
            }
            UserCardInfo main = dto.main;

            for (int i = 0; i < subCards.Count; i++)
            {
                // Highlights the first sub slot at or past the number of filled subs that is
                // unlocked, e.g. with one sub filled and slot 1 locked, slot 2 is chosen.
                if (dto.sub.Count <= i && main.userCharacter.isOpenSubcard[i])
                {
                    subCards[i].SetFrameActive(true);
                    return;
                }
            }
        }
        
        public void DisableTask()
        {
            // Stops the parameter swap animation, for callers disabling this slot.
            _swapAnimModule.KillAnim();
        }

        private void OnTapMainMember()
        {
            display.OnTapSelectedCard(CurrentEditCard.MAIN);
        }

        private void OnTapSub1Member()
        {
            display.OnTapSelectedCard(CurrentEditCard.SUB1);
        }

        private void OnTapSub2Member()
        {
            display.OnTapSelectedCard(CurrentEditCard.SUB2);
        }

        private void OnTapSub3Member()
        {
            display.OnTapSelectedCard(CurrentEditCard.SUB3);
        }

        public void OnTapAbilityButton()
        {
            // Runs the display's ability-button coroutine on this component.
            StartCoroutine(display.OnTapAbilityButton());
        }

        private void OnLongPressAction()
        {
            var dto = userDeck.GetMember(index);
            // Long press does nothing for an empty slot.
            if (dto != null && dto.main != null)
            {
                display.LongPressCard(dto.main);
            }
        }
    }
}
