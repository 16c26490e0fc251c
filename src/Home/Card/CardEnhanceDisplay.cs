/*
 * Runs the card enhancement screen, where the player picks one base card and then feeds it either
 * other owned cards or exp and skill items, with the two material lists on separate tabs. The
 * first card tap sets the base and opens the item tab; later card taps and item cells fill
 * selectCards or selectItems, and SetCardMask recomputes each card thumbnail's overlay and
 * tappability from the base, the deck lists and the running exp and skill totals. The enhance
 * button opens a confirmation window whose OK starts a connection coroutine, which then hands the
 * before and after card and a return parameter to the enhance animation display. That return
 * parameter, or the one built on a long press into card detail, comes back through
 * OnCardEnableStartCoroutine, which rebuilds the base and selections from it. The busy flag, set
 * during tab switches and list builds, blocks card taps, tab changes, item edits and the recommend
 * button until the transition ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Dalnomex.Api;
using GameEnum;
using Network;
using Home.CardDetail;
using TalsaRa;
using static DalnomexCommonAnimation;
using UnityEngine;

namespace Home.Card
{
    /// <summary>合成表示クラス</summary>
    public class CardEnhanceDisplay : CardDisplayBase
    {
        /// <summary>リストアニメーションの長さ</summary>
        const float LIST_ANIMATION_DURATION = 0.5f;

        /// <summary>リアルセルの縛り</summary>
        const int ITEM_REAL_CELL = 10;

        /// <summary>カードの選択上限</summary>
        public const int MAX_MEMBER_SELECT_NUM = 10;

        /// <summary>アイテムの上限</summary>
        public const int MAX_ITEM_SELECT_NUM = 999;

        /// <summary>レアリティ境界値</summary>
        public const int RARITY_BORDER = 3;

        /// <summary>アイテムの選択上限</summary>
        private const int MAX_ITEM_SELECT_TYPE = 5;

        /// <summary>選択済みのアイテム</summary>
        private Dictionary<UserItemInfo, int> selectItems = new Dictionary<UserItemInfo, int>();

        /// <summary>選択済みのカード</summary>
        private List<UserCardInfo> selectCards = new List<UserCardInfo>();

        /// <summary>アイテムのVirtualセルリスト</summary>
        private List<ListVirtualCellBase> itemVirtuals = new List<ListVirtualCellBase>();

        /// <summary>アイテムのReal or 関連オブジェクトをキャストしたリスト</summary>
        private List<EnhanceItemRealCell> itemReals = new List<EnhanceItemRealCell>();

        /// <summary>所持アイテム</summary>
        private List<UserItemInfo> userItems = new List<UserItemInfo>();

        /// <summary>デッキに入っているカード</summary>
        private List<string> deckMainCards = new List<string>();

        /// <summary>強化用デッキに入っているカード</summary>
        private List<string> deckSubCards = new List<string>();

        ///  <summary>アイテム一覧エリア</summary>
        [SerializeField]
        TalsaRa.ListDragArea itemListArea;

        /// <summary>
        /// Drag object of the item list; GetItemRealCells asks it for the real cells currently in
        /// view so the tab-switch fade can animate them.
        /// </summary>
        [SerializeField]
        ListDragObject itemDragObject;

        /// <summary>アイテムリアルセルプレハブ</summary>
        [SerializeField]
        EnhanceItemRealCell itemCellPrefab;

        /// <summary>UIコントローラー</summary>
        [SerializeField]
        CardEnhanceUIController uiController;

        /// <summary>スキルコントローラー</summary>
        [SerializeField]
        CardEnhanceSkillController skillController;

        /// <summary>トップボーダー(アイテム選択用)。する事がない場合透明</summary>
        [SerializeField]
        UISprite itemListTopBorder;

        /// <summary>リストのトップボーダー。する事がない場合透明</summary>
        [SerializeField]
        UISprite listTopBorder;

        /// <summary>リストの下部ボーダー</summary>
        [SerializeField]
        UISprite listBottomBorder;

        /// <summary>キャラタブ</summary>
        [SerializeField]
        CardEnhanceTab memberTab;

        /// <summary>アイテムタブ</summary>
        [SerializeField]
        CardEnhanceTab itemTab;

        ///  <summary>種族リスト</summary>
        [SerializeField]
        GameObject cardListItem;

        ///  <summary>合成ボタン</summary>
        [SerializeField]
        DalnomexButtonBase enhanceButton;

        ///  <summary>おすすめボタン</summary>
        [SerializeField]
        DalnomexButtonBase recommendButton;

        ///  <summary>選択するものがない場合のラベル</summary>
        [SerializeField]
        UILabel nothingLabel;

        /// <summary>ベースカード情報</summary>
        UserCardInfo baseCard = null;

        /// <summary>おすすめカード選択中か</summary>
        bool isRecommendSelect = false;

        /// <summary>
        /// Fetched from the item list area in OnStart; enabled only while the ITEM tab is showing.
        /// </summary>
        UIPanel itemListPanel;
        /// <summary>
        /// Fetched from the card list area in OnStart; enabled only while the MEMBER tab is
        /// showing.
        /// </summary>
        UIPanel cardListPanel;
        
        /// <summary>
        /// Parameter this screen was opened with, or null. It is read to restore a base and
        /// selections, chained into every outgoing return parameter, and used by the back button to
        /// return to where the screen came from.
        /// </summary>
        CardEnhanceParameter cardEnhanceParameter;

        /// <summary>
        /// Selects which material list is active: MEMBER enhances with other cards, ITEM with exp
        /// or skill items.
        /// </summary>
        public enum EnhanceType
        {
            /// <summary>
            /// Card materials, counted through selectCards.
            /// </summary>
            MEMBER,

            /// <summary>
            /// Item materials, counted through selectItems.
            /// </summary>
            ITEM,
        }

        /// <summary>戻り先に上書きしない</summary>
        private static readonly List<HomeSceneManager.DisplayState> IGNORE_OVERRIDE_BACK_STATES
            = new List<HomeSceneManager.DisplayState>
            {
                HomeSceneManager.DisplayState.CARD_ENHANCE_ANIMATION,
                HomeSceneManager.DisplayState.MISSION_EVENT,
            };

        /// <summary>
        /// True once a base card has been chosen.
        /// </summary>
        bool isSetBase { get { return (baseCard != null); } }

        /// <summary>
        /// Changed only at the very end of SwitchTab, so code that runs during a tab transition
        /// still sees the previous type. CalcEnhanceExp, IsReachMaxSkill and GetSelectedQuantity
        /// all branch on it.
        /// </summary>
        public EnhanceType currentEnhanceType { get; private set; }

        /// <summary>
        /// Set only through SetBusy; while true, ClickCard, SelectItem, SelectBaseCard and the tab
        /// handlers do nothing.
        /// </summary>
        public bool busy { get; private set; }

		/// <summary>
		/// Wires the buttons and tabs to this class and caches both list panels, then hides the
		/// screen until it is shown.
		/// </summary>
		public override void OnStart()
        {
            RegisterScene(HomeSceneManager.DisplayState.CARD_ENHANCE);
            enhanceButton.onClick = OnEnhanceButton;
            recommendButton.onClick = OnRecommendButton;
            itemTab.callback = OnClickItemTab;
            memberTab.callback = OnClickMemberTab;

            // listDragArea comes from the base class and holds the card list; its panel is toggled
            // against the item list panel when tabs switch.
            cardListPanel = listDragArea.gameObject.GetComponent<UIPanel>();
            itemListPanel = itemListArea.gameObject.GetComponent<UIPanel>();

            SetActive(false);
        }

        protected override HomeSceneManager.DisplayState GetDisplayState()
        {
            return HomeSceneManager.DisplayState.CARD_ENHANCE;
        }

        /// <summary>
        /// Loads the deck card ids on demand, then masks the card list and shows the empty label
        /// when there are no cards.
        /// </summary>
        protected override void SetCardListTask()
        {
            // The lists are cleared in OnCardDisableComplete, so each showing of the screen
            // reloads them; Item1 holds the main deck ids and Item2 the enhancement deck ids.
            if (deckMainCards == null || deckMainCards.Count == 0)
            {
                var info = CardDisplayUtil.CollectDeckCardIds();
                deckMainCards = info.Item1;
                deckSubCards = info.Item2;
            }

            SetCardMask();

            nothingLabel.text = Localize.Get("home.card_disp.nothing_card");
            nothingLabelRoot.SetActive(virtualCards.Count == 0);
        }

        /// <summary>
        /// Applies the overlay rules to each card thumbnail cell. When update is true, only cells
        /// whose overlay, mask or collider state actually changed are redrawn, which keeps a single
        /// card tap from refreshing the whole list.
        /// </summary>
        void SetCardMask(bool update = false)
        {
            // Both flags depend only on the base and the current selection, not on the cell, so
            // they are computed once per pass rather than per cell.
            bool isReachMaxLevel = IsReachMaxLevel();
            bool isReachmaxSkill = IsReachMaxSkill();
            virtualCards.ForEach(cell => {
                if (cell != null && cell is CardThumbVirtualCell)
                {
                    var virtualCard = cell as CardThumbVirtualCell;
                    var before = virtualCard.overray;
                    var beforeMask = virtualCard.isOverrayMask;
                    var beforeActive = virtualCard.isColliderActive;
                    if (baseCard != null)
                    {
                        SetEnableBaseCardOverray(virtualCard, isReachMaxLevel, isReachmaxSkill);
                    }
                    else
                    {
                        SetDisableBaseCardOverray(virtualCard);
                    }

                    // Compares the values saved before the rules ran with the new ones; a cell is
                    // redrawn only if at least one of the three differs.
                    if (update &&
                        !(before == virtualCard.overray &&
                         beforeMask == virtualCard.isOverrayMask &&
                         beforeActive == virtualCard.isColliderActive
                          )
                        )
                    {
                        listDragArea.UpdateRealCell(cell.Index);
                    }
                }
            });
        }

        /// <summary>
        /// Overlay rules while a base is set, checked in order so the first matching branch wins.
        /// The base itself stays tappable so it can be deselected; end-content, main deck,
        /// enhancement deck and locked cards are masked and untappable; selected cards stay
        /// tappable for deselection. For example, with the base at max level but skills not maxed,
        /// a different card gets a masked untappable NONE, while a copy sharing the base's master
        /// card id gets a tappable SKILL_BONUS.
        /// </summary>
        void SetEnableBaseCardOverray(CardThumbVirtualCell virtualCard, bool maxLevel, bool maxSkill)
        {
            var cardInfo = virtualCard.userCard;
            // Matches by unique user card id, so only the exact base instance lands here, not
            // other copies of the same card.
            if (baseCard.id == cardInfo.id)
            {
                if (deckMainCards.Contains(cardInfo.id))
                {
                    virtualCard.overray = ThumbOverray.POPUP_MAIN_BASE;
                }
                else if (deckSubCards.Contains(cardInfo.id))
                {
                    virtualCard.overray = ThumbOverray.POPUP_SUB_BASE;
                }
                else
                {
                    virtualCard.overray = ThumbOverray.BASE;
                }
                virtualCard.isOverrayMask = true;
                virtualCard.isColliderActive = true;
            }
            else if (cardInfo.masterCard.isEndContentCard)
            {
                virtualCard.overray = ThumbOverray.NONE;
                virtualCard.isOverrayMask = true;
                virtualCard.isColliderActive = false;
            }
            // デッキに入っているカード
            else if (deckMainCards.Contains(cardInfo.id))
            {
                virtualCard.overray = ThumbOverray.POPUP_MAIN;
                virtualCard.isOverrayMask = true;
                virtualCard.isColliderActive = false;
            }
            // 強化用デッキに入っているカード
            else if (deckSubCards.Contains(cardInfo.id))
            {
                virtualCard.overray = ThumbOverray.POPUP_SUB;
                virtualCard.isOverrayMask = true;
                virtualCard.isColliderActive = false;
            }
            else if (cardInfo.locked)
            {
                virtualCard.overray = ThumbOverray.LOCKED;
                virtualCard.isOverrayMask = true;
                virtualCard.isColliderActive = false;
            }
            // 選択しているカード
            else if (selectCards.Exists(selected => cardInfo.id == selected.id))
            {
                // A selected copy of the same master card is marked as a skill bonus only while
                // skill levels can still rise.
                if (!maxSkill && baseCard.masterCard.cardId == cardInfo.masterCard.cardId)
                {
                    virtualCard.overray = ThumbOverray.SELECT_SKILL_BONUS;
                }
                else
                {
                    virtualCard.overray = ThumbOverray.SELECT;
                }
                virtualCard.isOverrayMask = true;
                virtualCard.isColliderActive = true;
            }
            //最大レベルでスキルも全て強化済み
            else if (maxLevel && maxSkill)
            {
                virtualCard.overray = ThumbOverray.NONE;
                virtualCard.isOverrayMask = true;
                virtualCard.isColliderActive = false;
            }
            //同強化用より厳しい条件
            else if (maxLevel && cardInfo.cardId != baseCard.cardId)
            {
                virtualCard.overray = ThumbOverray.NONE;
                virtualCard.isOverrayMask = true;
                virtualCard.isColliderActive = false;
            }
            //スキルレベル上げられるかつ、最大レベルじゃない(両方満たしてちゃ外からここまで来てないから最大所持レベル以下ならここに来る)
            else if(!maxSkill && baseCard.masterCard.cardId == cardInfo.masterCard.cardId)
            {
                // Unmasked and tappable, but with the skill bonus mark so the player can see it
                // also raises skill levels.
                virtualCard.overray = ThumbOverray.SKILL_BONUS;
                virtualCard.isOverrayMask = false;
                virtualCard.isColliderActive = true;
            }
            else
            {
                virtualCard.overray = ThumbOverray.NONE;
                virtualCard.isOverrayMask = false;
                virtualCard.isColliderActive = true;
            }
        }

        /// <summary>
        /// Overlay rules while no base is set: every card is tappable and unmasked so any card can
        /// become the base, and deck cards only show their deck marker.
        /// </summary>
        void SetDisableBaseCardOverray(CardThumbVirtualCell virtualCard)
        {
            var cardInfo = virtualCard.userCard;
            if (deckMainCards.Contains(cardInfo.id))
            {
                virtualCard.overray = ThumbOverray.POPUP_MAIN;
                virtualCard.isOverrayMask = false;
                virtualCard.isColliderActive = true;
            }
            else if (deckSubCards.Contains(cardInfo.id))
            {
                virtualCard.overray = ThumbOverray.POPUP_SUB;
                virtualCard.isOverrayMask = false;
                virtualCard.isColliderActive = true;
            }
            else
            {
                virtualCard.overray = ThumbOverray.NONE;
                virtualCard.isOverrayMask = false;
                virtualCard.isColliderActive = true;
            }
        }

        /// <summary>
        /// Sets up the list sizes, reloads held items and, when an enhance parameter is present or
        /// the enhance animation is being left, restores the base card and its selections before
        /// choosing which tab to show.
        /// </summary>
        protected override IEnumerator OnCardEnableStartCoroutine()
        {
            // 初期化されていない場合に選択しているアイコンが再度初期化されてしまう為
            yield return null;

            // Coming back from the enhance animation is detected by the type of the previous
            // display.
            bool isFromEnhanceAnimation = Parameter.fromDisplayType == typeof(CardEnhancedAnimationDisplay);

            // Bottom edge shared by both list areas: half the screen height plus the bottom
            // border's local y plus a 20 unit margin, e.g. 640 + (-560) + 20 = 100.
            float bottomHeight = ScreenManager.ScreenHalfSize.y + listBottomBorder.transform.localPosition.y + 20f;
            new ListAreaSizeChanger(Mathf.Abs(itemListTopBorder.bottomAnchor.absolute), Mathf.Abs(bottomHeight)).ApplyTo(itemListArea);
            // The card list uses its own top border, offset by 5 from the border anchor before the
            // absolute value is taken.
            new ListAreaSizeChanger(Mathf.Abs(listTopBorder.bottomAnchor.absolute - 5), Mathf.Abs(bottomHeight)).ApplyTo(listDragArea);

            // Starts each showing with empty selections; only CARD_EXP and SKILL_LEVEL items are
            // loaded, since those are the only ones the item tab can list.
            Reset();
            userItems = DalnomexDataManager.GetUser().GetUserItems(new ItemCategory[]
                                                    {
                                                        ItemCategory.CARD_EXP,
                                                        ItemCategory.SKILL_LEVEL
                                                    });

            // Null when no parameter was passed or it has another type.
            cardEnhanceParameter = Parameter.parameter as CardEnhanceParameter;
            // Returning from the animation reuses the baseCard field, which OnCardDisableComplete
            // leaves in place, so the freshly enhanced card can stay selected.
            if (cardEnhanceParameter != null ||
                (isFromEnhanceAnimation && baseCard != null))
            {
                var user = DalnomexDataManager.GetUser();
                UserCardInfo card = null;

                // The card is re-read from user data so level, exp and skill levels reflect any
                // enhancement just made.
                if (isFromEnhanceAnimation)
                {
                    card = user.GetUserCard(baseCard.id);
                }
                else
                {
                    card = user.GetUserCard(cardEnhanceParameter.id);
                }
                // A card that is already at both max level and max skill level cannot be enhanced,
                // so it is not restored as the base and the screen falls back to the unselected
                // state.
                if (card != null && (!card.IsCurrentMaxLevel() || !card.IsMaxSkillLevel()))
                {
                    GetVirtualCards();

                    baseCard = card;
                    uiController.SetBaseUI(baseCard);
                    currentEnhanceType = cardEnhanceParameter.enhanceType;

                    // Saved card materials are restored only when not coming back from the
                    // animation; ids that no longer exist or are now locked are dropped.
                    if (cardEnhanceParameter.selectCardIds != null && !isFromEnhanceAnimation)
                    {
                        foreach (var cardId in cardEnhanceParameter.selectCardIds)
                        {
                            var cardMaterial = user.GetUserCard(cardId);
                            if (cardMaterial == null || cardMaterial.locked)
                                continue;

                            selectCards.Add(cardMaterial);
                        };
                    }
                    // Saved item counts are clamped to what the user now holds, e.g. 5 saved with
                    // 3 held restores 3, and items now held at 0 are dropped rather than stored as
                    // zero.
                    if (cardEnhanceParameter.selectItems != null && !isFromEnhanceAnimation)
                    {
                        foreach (var item in cardEnhanceParameter.selectItems)
                        {
                            var usersItem = user.GetUserItem(item.Key.itemId);
                            if (usersItem == null)
                                continue;

                            if (item.Value > usersItem.quantity)
                            {
                                if (usersItem.quantity != 0)
                                    selectItems.Add(item.Key, usersItem.quantity);
                            }
                            else
                            {
                                selectItems.Add(item.Key, item.Value);
                            }
                        };
                    }

                    // SetUpItem reads baseCard.cardId, so it may only run once a base has been
                    // set, as it is here.
                    yield return StartCoroutine(SetUpItem());
                    // The material preview follows the restored type so its totals match the tab
                    // that will be shown.
                    uiController.SetupTypeUI(currentEnhanceType);

                    if (currentEnhanceType == EnhanceType.ITEM)
                        uiController.SetMaterial(baseCard, selectItems);
                    else
                        uiController.SetMaterial(baseCard, selectCards);
                }
                else
                {
                    // Restoring failed: the card is gone or fully maxed, so the screen opens with
                    // no base on the card tab.
                    baseCard = null;
                    uiController.SetUnSelectUI();

                    currentEnhanceType = EnhanceType.MEMBER;
                    uiController.SetupTypeUI(EnhanceType.ITEM);
                }
            }
            else
            {
                // No parameter and not returning from the animation: the screen opens with no base
                // on the card tab.
                baseCard = null;
                uiController.SetUnSelectUI();

                currentEnhanceType = EnhanceType.MEMBER;
                uiController.SetupTypeUI(EnhanceType.ITEM);
            }

            // With no cards at all, the label's parent is hidden here; OnCardEnableComplete later
            // decides what the empty label shows.
            if (virtualCards == null || virtualCards.Count == 0)
            {
                nothingLabel.transform.parent.gameObject.SetActive(false);
            }

            SetRecommendButtonActive();
            // Tab highlights, panels and list areas all follow currentEnhanceType so that exactly
            // one list is enabled and visible.
            memberTab.SetStatus(currentEnhanceType == EnhanceType.MEMBER);
            itemTab.SetStatus(currentEnhanceType == EnhanceType.ITEM);
            cardListItem.SetActive(currentEnhanceType == EnhanceType.MEMBER);

            cardListPanel.enabled = currentEnhanceType == EnhanceType.MEMBER;
            itemListPanel.enabled = currentEnhanceType == EnhanceType.ITEM;

            listDragArea.gameObject.SetActive(currentEnhanceType == EnhanceType.MEMBER);
            itemListArea.gameObject.SetActive(currentEnhanceType == EnhanceType.ITEM);

        }

        /// <summary>
        /// Shows the empty label for whichever list is active, then locks scrolling on both lists
        /// until the card powerup tutorial popup calls back.
        /// </summary>
        protected override void OnCardEnableComplete()
        {
            nothingLabel.text = Localize.Get("home.card_disp.nothing_card");

            switch (currentEnhanceType)
            {
                case EnhanceType.MEMBER:
                    nothingLabel.text = Localize.Get("home.card_disp.nothing_card");
                    nothingLabelRoot.SetActive(virtualCards.Count == 0);
                    break;

                case EnhanceType.ITEM:
                    nothingLabel.text = Localize.Get("home.card_disp.nothing_item");
                    nothingLabelRoot.SetActive(itemVirtuals.Count == 0);
                    break;
            }

            // Both lists stop scrolling here; the tutorial controller's callback is the only place
            // that turns scrolling back on.
            itemListArea.ScrollEnable =
            listDragArea.ScrollEnable = false;

            manager.popupTutorialController.Show(PopupTutorialType.CARD_POWERUP, () => {
                itemListArea.ScrollEnable =
                listDragArea.ScrollEnable = true;
            });

            // The back button action depends on the restored base and parameter, so it is set only
            // after both are settled.
            SetBackButtonAction();
        }

        /// <summary>
        /// Rebuilds the item list: ITEM_REAL_CELL (10) reusable real cells wired to SelectItem, and
        /// one virtual cell for each held item that can be used on the base. Each virtual cell's
        /// index is the running count, so indexes stay contiguous after items are skipped.
        /// </summary>
        IEnumerator SetUpItem()
        {
            itemListArea.ListClear();
            itemReals.Clear();
            itemVirtuals.Clear();
            // Real cells are the recycled on-screen cells; the number of items shown is set by the
            // virtual list built below.
            for (int i = 0; i < ITEM_REAL_CELL; ++i)
            {
                EnhanceItemRealCell real = EnhanceItemRealCell.Initialize(itemCellPrefab, this, SelectItem);
                itemReals.Add(real);
                itemListArea.CellAdd(real);
            }

            var masters = DalnomexDataManager.GetMaster();
            var cardInfo = masters.GetCardInfo(baseCard.cardId);

            // Items held at 0 or less never appear.
            for (int i = 0; i < userItems.Count; ++i)
            {
                if (userItems[i].quantity <= 0)
                    continue;

                var itemInfo = masters.GetItemInfo(userItems[i].itemId);
                // When the base is an end-content card, items whose effect is flagged excludeEc
                // are left out.
                if (cardInfo.isEndContentCard &&
                    itemInfo.effect.excludeEc)
                    continue;

                if (baseCard != null)
                {
                    // An item is listed only if its effect targets both the base card's id and its
                    // rarity.
                    if (userItems[i].item.effect.IsTargetCard(baseCard.cardId) &&
                        userItems[i].item.effect.IsTargetRarity(baseCard.masterCard.rarity))
                        itemVirtuals.Add(new EnhanceItemVirtualCell(itemVirtuals.Count, userItems[i]));
                }
                else
                {
                    itemVirtuals.Add(new EnhanceItemVirtualCell(itemVirtuals.Count, userItems[i]));
                }
            }

            // After the virtual list is set, the area is sorted and initialised, and its scroll
            // bar is configured and then hidden.
            itemListArea.SetVirtualCellList(itemVirtuals);
            itemListArea.SortUpdate();
            itemListArea.SetInitialize();
            ListAreaSizeChanger.SetScrollBarParameter(itemListArea.ScrollBar);
            itemListArea.ScrollBar.SetHide();
            // Does all its work without waiting, but stays a coroutine so callers can yield it
            // inside their own sequences.
            yield break;
        }

        /// <summary>選択した数を返す</summary>
        public int GetSelectedQuantity()
        {
            // アイテム
            if (currentEnhanceType == EnhanceType.ITEM)
            {
                // Sums the counts of every selected item, e.g. {A: 3, B: 2} gives 5; entries set
                // back to 0 add nothing.
                if (selectItems != null)
                {
                    int total = 0;
                    foreach (var item in selectItems)
                    {
                        total += item.Value;
                    }
                    return total;
                }
            }
            // カード
            else
            {
                if (selectCards != null)
                {
                    // In card mode each selected card counts as one.
                    return selectCards.Count;
                }
            }
            return 0;
        }

        /// <summary>
        /// Count selected for one item, or 0 when it has never been selected.
        /// </summary>
        public int GetSelectedQuantity(UserItemInfo item)
        {
            if (selectItems == null)
                return 0;

            int value = 0;
            selectItems.TryGetValue(item, out value);
            return value;
        }

        /// <summary>
        /// Limits the selection to MAX_ITEM_SELECT_TYPE (5) distinct item types with a positive
        /// count. With 5 types already chosen, an item outside them returns false, while one of the
        /// 5 returns true so its count can still change.
        /// </summary>
        public bool CanSelectItemType(UserItemInfo item)
        {
            if (selectItems == null)
                return true;

            // Entries set back to 0 stay in the dictionary but are not counted as a chosen type.
            int typeCount = 0;
            foreach (var pair in selectItems)
            {
                if (pair.Value > 0)
                    typeCount++;
            }

            // Below the limit any item may be chosen.
            if (typeCount != MAX_ITEM_SELECT_TYPE)
                return true;

            int value = 0;
            selectItems.TryGetValue(item, out value);

            // まだ数を減らせるなら
            return value > 0;
        }

        /// <summary>
        /// Callback from the item real cells; returning false rejects the change. The count is
        /// capped at 999, and an increase is refused when the current selection already reaches max
        /// skill (for skill items) or max level (for exp items); decreases are always accepted.
        /// Because the limit is checked before the new count is stored, the step that first reaches
        /// the cap is allowed even if it overshoots.
        /// </summary>
        bool SelectItem(UserItemInfo item, int afterQuantity)
        {
            if (busy)
                return false;

            // 既存数を取得
            int beforeQuantity = 0;
            selectItems.TryGetValue(item, out beforeQuantity);

            if (afterQuantity > MAX_ITEM_SELECT_NUM)
                afterQuantity = MAX_ITEM_SELECT_NUM;

            // スキルレベル追加かつ既に最大だった場合
            if (item.effect.category == ItemCategory.SKILL_LEVEL && IsReachMaxSkill() && afterQuantity > beforeQuantity)
                return false;

            // レベル経験値追加かつ既に最大だった場合のみ
            if (item.effect.category == ItemCategory.CARD_EXP && IsReachMaxLevel() && afterQuantity > beforeQuantity)
                return false;

            // Zero is stored rather than removed, so the key stays in selectItems with a 0 count.
            selectItems[item] = afterQuantity;

            // 選択総数を取得
            int total = GetSelectedQuantity();

            // With nothing selected the preview falls back to showing the base card alone.
            if (total == 0)
                uiController.SetBaseUI(baseCard);
            else
                uiController.SetMaterial(baseCard, selectItems);

            // Every real cell is refreshed, because one item's change moves the totals and limits
            // that all other cells display.
            foreach (var cell in itemReals)
            {
                cell.ForceUpdateCell();
            }
            return true;
        }

        /// <summary>限界的に現在の強化数ならMAXになるか</summary>
        public bool IsReachMaxLevel()
        {
            // Without a base no level can be reached.
            if (baseCard == null) return false;

            // Adds the exp of every material selected under the current type to the base's exp and
            // looks up the level that total gives for the base's rarity; the result is true when
            // that level is at least the current max level.
            int exp = baseCard.exp + CalcEnhanceExp();
            return CardExpDefine.GetLevel(baseCard.masterCard.rarity,exp) >= baseCard.GetCurrentMaxLevel();
        }

        /// <summary> もう一つ前にいくつ必要だったかを返す </summary>
        public int GetReachMaxLevelNum(UserItemInfo info)
        {
            // Without a base no count is needed.
            if (baseCard == null)
                return 0;

            // itemを抜く
            int currentExp = CalcEnhanceExp();
            // Counts units of this item, on top of the current selection, needed to reach max
            // level; the result is at least 1. For example, with 100 exp per unit and 250 more exp
            // needed, the loop tries 100, 200 and 300 and returns 3.
            int addExp = info.item.effect.exp; // 値
            int num = 1;

            while(CardExpDefine.GetLevel(baseCard.masterCard.rarity, (baseCard.exp + addExp + currentExp)) < baseCard.GetCurrentMaxLevel())
            {
                num++;
                addExp = info.item.effect.exp * num;
            }

            return num;
        }

        private SkillLevelCondition GetSkillCondition()
        {
            // Collects skill totals for the base: only skills with a level above 0 are counted.
            // For example, skill1 at 2 of 5 and skill2 at 1 of 3 with skill3 at 0 give current 3,
            // max 8, count 2 and a remaining level of 5.
            SkillLevelCondition condition = new SkillLevelCondition();

            // 上限総数計算用
            if (baseCard.skillLevels.skill1 > 0)
            {
                condition.totalCurrentLevel += baseCard.skillLevels.skill1;
                condition.totalMaxLevel += baseCard.masterCard.skills.skill1Info.maxLevel;
                condition.skillCount += 1;
            }
            if (baseCard.skillLevels.skill2 > 0)
            {
                condition.totalCurrentLevel += baseCard.skillLevels.skill2;
                condition.totalMaxLevel += baseCard.masterCard.skills.skill2Info.maxLevel;
                condition.skillCount += 1;
            }
            if (baseCard.skillLevels.skill3 > 0)
            {
                condition.totalCurrentLevel += baseCard.skillLevels.skill3;
                condition.totalMaxLevel += baseCard.masterCard.skills.skill3Info.maxLevel;
                condition.skillCount += 1;
            }

            return condition;
        }

        /// <summary>スキルが既に上限かどうか</summary>
        public bool IsReachMaxSkill()
        {
            // Without a base nothing is at its limit.
            if (baseCard == null) return false;

            SkillLevelCondition condition = GetSkillCondition();

            // 最大値なら問題なし
            if (condition.remainLevel <= 0) return true;

            // 残りレベルを越えるアイテムを選出したか
            int total = 0;

            // In card mode each selected card with the base's cardId raises every counted skill
            // once, so it adds skillCount levels. With 5 remaining and a count of 2, the third
            // such card brings the total to 6 and returns true.
            if (currentEnhanceType == EnhanceType.MEMBER)
            {
                if (selectCards == null) return false;
                foreach (var card in selectCards)
                {
                    // IDじゃなくてMasterID
                    if (card.cardId == baseCard.cardId)
                    {
                        total += condition.skillCount;

                        if (total >= condition.remainLevel)
                            return true;
                    }
                }
            }
            else
            {
                // In item mode each selected unit of a skill level item adds one level.
                if (selectItems == null) return false;
                foreach (var item in selectItems)
                {
                    if (item.Value > 0 && item.Key.effect.category == ItemCategory.SKILL_LEVEL)
                    {
                        total += item.Value;
                        if (total >= condition.remainLevel) return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// How many more skill item units are still useful: 0 for a non-skill item, a missing base,
        /// or a selection that already covers the remaining levels. With 5 levels remaining and 2
        /// skill units selected, the result is 3.
        /// </summary>
        public int GetReachMaxSkillNum(UserItemInfo info)
        {
            if (baseCard == null || info.effect.category != ItemCategory.SKILL_LEVEL) return 0;
            SkillLevelCondition condition = GetSkillCondition();

            // itemは選択のみ対象なので現在のをとる
            int total = 0;
            // Counts only what is already in selectItems, including any units of this same item.
            foreach (var item in selectItems)
            {
                if (item.Value > 0 && item.Key.effect.category == ItemCategory.SKILL_LEVEL)
                {
                    total += item.Value;
                    if (total >= condition.remainLevel) return 0;
                }
            }

            return condition.remainLevel - total;
        }

        /// <summary>
        /// Does nothing without a base, or when both selection lists hold entries, then confirms
        /// according to the current tab.
        /// </summary>
        public void OnEnhanceButton()
        {
            if (baseCard == null || (selectCards.Count > 0 && selectItems.Count > 0))
                return;

            switch (currentEnhanceType)
            {
                case EnhanceType.MEMBER:
                    OnEnhanceByCard();
                    break;

                case EnhanceType.ITEM:
                    OnEnhanceByItem();
                    break;
            }
        }

        /// <summary>
        /// Builds the id list from the selected cards and opens a confirmation window; if any
        /// material has rarity of at least RARITY_BORDER (3), the rare-card window with its own OK
        /// button is used instead of the plain one.
        /// </summary>
        private void OnEnhanceByCard()
        {
            // 送信用ID配列を作る
            List<string> ids = new List<string>();
            bool isBigSuccess = false;
            foreach (var card in selectCards)
            {
                ids.Add(card.id);
                if (card.masterCard.rarity >= RARITY_BORDER)
                {
                    isBigSuccess = true;
                }
            }

            // Nothing selected means nothing to send.
            if (ids.Count == 0)
                return;

            DalnomexCommonWindowBase popup = null;

            if (isBigSuccess)
            {
                popup = CardEnhanceRareWindow.Create(gameObject, selectCards, skillController.isSkillUp);
                // The rare window's base sprite transform is where its OK button is placed.
                Transform t = popup.baseSprite.cachedTransform;
                var button = DalnomexWindowButton.CreateWindowButton(popup.gameObject);
                button.SetButtonColor(DalnomexWindowButton.ButtonColor.ORANGE);
                button.playSEType = DalnomexButtonBase.ButtonSEType.OK;
                button.Setup(t, DalnomexWindowButton.ButtonSide.DOUBLE_RIGHT, Localize.Get("ui.popup.ok"), () => {
                    // Buttons are disabled before the coroutine starts, so a second tap cannot
                    // start another request while the window closes.
                    popup.ButtonEnabled = false;
                    StartCoroutine(_OnEnhanceByCard(ids));
                    popup.Close();
                });
                CardEnhanceRareWindow p = popup as CardEnhanceRareWindow;
                p.SetOKButton(button);
            }
            else
            {
                popup = CardEnhanceWindow.Create(gameObject, CardEnhanceDisplay.EnhanceType.MEMBER, selectCards.Count, skillController.isSkillUp);
                popup.AddWindowButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, () => {
                popup.ButtonEnabled = false;
                    StartCoroutine(_OnEnhanceByCard(ids));
                    popup.Close();
                });
            }

            // Both window kinds get the same cancel button, which only closes the window.
            popup.AddWindowButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, () => {
                popup.ButtonEnabled = false;
                popup.Close();
            });
            popup.Open();
        }

        /// <summary>
        /// Sends the card enhancement, sends the player to the title scene on failure, and on
        /// success switches to the enhance animation with the before and after card and a parameter
        /// that leads back here.
        /// </summary>
        private IEnumerator _OnEnhanceByCard(List<string> materials)
        {
            bool isSucessGreat = false;

            // 通信
            var conn = new CardEnhanceByCardConnection(baseCard.id, materials, (dto, dto2) => {
                // In this card path any success type other than SUCCESS counts as a great success.
                isSucessGreat = dto.success_type != CardSuccessType.SUCCESS;
                missionHelper.UpdateCheckedMission(dto2, false);
                return dto != null;
            });
            yield return conn;

            if (!conn.IsSuccess)
            {
                DalnomexErrorUtility.ReturnToTitleScene(null);
                yield break;
            }

            // 最新
            var after = DalnomexDataManager.GetUser().GetUserCard(baseCard.id);

            // 微　妙　
            CardEnhancedAnimationParameter param = new CardEnhancedAnimationParameter(baseCard, after);
            // The return parameter carries the updated card and current scroll position, so
            // OnCardEnableStartCoroutine can select it again on the way back.
            CardEnhanceParameter returnParam = new CardEnhanceParameter(after, ScrollPosition);
            returnParam.AttachReturnParam(cardEnhanceParameter);
            // 戻り先の擬似設定
            if (returnParam.fromState == null &&
                !IGNORE_OVERRIDE_BACK_STATES.Contains(manager.prevState))
            {
                returnParam.fromState = manager.prevState;
            }
            param.isSuccessGreat = isSucessGreat;
            param.returnParameter = returnParam;

            manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.CARD_ENHANCE_ANIMATION, param, null, false);
        }

        /// <summary>
        /// Expands each selected item into one id per unit, e.g. {A: 3, B: 1} gives [A, A, A, B],
        /// then opens the item confirmation window with the total unit count.
        /// </summary>
        private void OnEnhanceByItem()
        {
            // 送信用ID配列を作る
            List<string> ids = new List<string>();
            foreach (var pair in selectItems)
            {
                for (int i = 0; i < pair.Value; ++i)
                    ids.Add(pair.Key.itemId);
            }

            // Entries left at 0 add no ids, so a selection made only of zeros sends nothing.
            if (ids.Count == 0)
                return;

            int selectTotal = 0;
            foreach (var item in selectItems)
            {
                selectTotal += item.Value;
            }
            DalnomexCommonWindowBase popup = CardEnhanceWindow.Create(gameObject, EnhanceType.ITEM, selectTotal, skillController.isSkillUp);
            popup.AddWindowButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, () => {
                popup.ButtonEnabled = false;
                StartCoroutine(_OnEnhanceByItem(ids));
                popup.Close();
            });
            popup.AddWindowButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, () => {
                popup.ButtonEnabled = false;
                popup.Close();
            });
            popup.Open();
        }

        /// <summary>
        /// Item counterpart of _OnEnhanceByCard: same failure handling and animation handoff, but
        /// only the GREAT success type counts as a great success.
        /// </summary>
        private IEnumerator _OnEnhanceByItem(List<string> materials)
        {
            bool isSucessGreat = false;

            // 通信
            var conn = new CardEnhanceByItemConnection(baseCard.id, materials, (dto, dto2) => {
                missionHelper.UpdateCheckedMission(dto2, false);
                isSucessGreat = (dto.success_type == CardSuccessType.GREAT);
                return dto != null;
            });
            yield return conn;

            if (!conn.IsSuccess)
            {
                DalnomexErrorUtility.ReturnToTitleScene(null);
                yield break;
            }

            // 最新
            var after = DalnomexDataManager.GetUser().GetUserCard(baseCard.id);

            // 微　妙　
            CardEnhancedAnimationParameter param = new CardEnhancedAnimationParameter(baseCard, after);
            CardEnhanceParameter returnParam = new CardEnhanceParameter(after, ScrollPosition);
            returnParam.AttachReturnParam(cardEnhanceParameter);
            // Here only CARD_ENHANCE_ANIMATION is kept from becoming the origin, not the whole
            // IGNORE_OVERRIDE_BACK_STATES list used in the card path.
            if(returnParam.fromState == null && 
               manager.prevState != HomeSceneManager.DisplayState.CARD_ENHANCE_ANIMATION)
            {
                returnParam.fromState = manager.prevState;
            }
            param.isSuccessGreat = isSucessGreat;
            param.returnParameter = returnParam;

            manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.CARD_ENHANCE_ANIMATION, param, null, false);
        }

        /// <summary>
        /// The recommend button is usable only with a base set and while not busy; otherwise it is
        /// dimmed to 0.3 alpha and stops taking taps.
        /// </summary>
        void SetRecommendButtonActive()
        {
            bool active = baseCard != null && !busy;
            recommendButton.widget.alpha = active ? 1f : 0.3f;
            recommendButton.enabledCollider = active;
        }

        /// <summary>
        /// Opens the recommend window for the current tab; its OK reads the chosen options and
        /// applies them through OnRecommendCard or OnRecommendItem.
        /// </summary>
        void OnRecommendButton()
        {
            if (baseCard == null)
                return;

            DalnomexCommonWindowBase popup = null;

            if (currentEnhanceType == EnhanceType.MEMBER)
            {
                popup = CardRecommendCardWindow.Create(gameObject);
                popup.AddWindowButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, ()=>{popup.Close();});
                popup.AddWindowButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, () => {
                    var result = (popup as CardRecommendCardWindow).GetStatus();
                    OnRecommendCard(result.Item1, result.Item2, result.Item3);
                    popup.Close();
                });
            }
            else
            {
                popup = CardRecommendItemWindow.Create(gameObject);
                popup.AddWindowButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, ()=>{popup.Close();});
                popup.AddWindowButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, () => {
                    var select = (popup as CardRecommendItemWindow).GetStatus();
                    OnRecommendItem(select);
                    popup.Close();
                });
            }
            popup.Open();
        }

        /// <summary>おすすめカード選択</summary>
        void OnRecommendCard(bool rare1, bool rare2, bool lv1)
        {
            // Set while the recommended cards are clicked in, so ClickCard skips its per-tap
            // sound.
            isRecommendSelect = true;

            // 全部クリアして数えなおす
            Reset();
            uiController.SetMaterial(baseCard, selectCards);

            List<int> rarities = new List<int>();
            // With neither rarity option chosen, rarities 1 to 4 are all allowed; otherwise only
            // the chosen ones.
            if (!rare1 && !rare2)
            {
                rarities = new List<int>{ 1, 2, 3, 4 };
            }
            if (rare1) rarities.Add(1);
            if (rare2) rarities.Add(2);

            // Deck ids may have been cleared when the screen was hidden, so they are reloaded here
            // if empty.
            if (deckMainCards == null || deckMainCards.Count == 0)
            {
                var info = CardDisplayUtil.CollectDeckCardIds();
                deckMainCards = info.Item1;
                deckSubCards = info.Item2;
            }

            // 素材に上限経験値を設定(原則としてそのキャラの上限レベル)
            var minmax = CardExpDefine.GetLevelMinMax(baseCard.masterCard, baseCard.GetCurrentMaxLevel());
            // Exp still needed to reach the lowest exp of the current max level, i.e. the amount
            // that makes the base just reach its cap.
            int need = minmax.Item1 - baseCard.exp;

            List<CardThumbVirtualCell> recommendedCards = new List<CardThumbVirtualCell>();
            List<UserCardInfo> materialCards = new List<UserCardInfo>();
            List<CardThumbVirtualCell> sortedCards = new List<CardThumbVirtualCell>();
            // Skips the base, cards in either deck, locked cards, cards not at level 1 when the
            // Lv1 option is on, and rarities that were not chosen.
            foreach (var cell in virtualCards)
            {
                var card = cell as CardThumbVirtualCell;
                if (baseCard.id == card.userCard.id) continue;                       // ベースカード
                if (deckMainCards.Contains(card.userCard.id)) continue;              // セット自分
                if (deckSubCards.Contains(card.userCard.id)) continue;               // 強化用デッキ
                if (card.userCard.locked) continue;                                  // ロックカード
                if (lv1 && card.userCard.level != 1) continue;                       // Lv1
                if (!rarities.Contains(card.userCard.masterCard.rarity)) continue;   // レア

                sortedCards.Add(card);
            }

            // 経験値は経験値順でソートする
            sortedCards.Sort((l, r) =>
            {
                return r.userCard.sortKey.enhanceExp - l.userCard.sortKey.enhanceExp;
            });

            // 素材カードを入れる
            foreach (var card in sortedCards)
            {
                // Greedy fill: a card is taken only if the running total stays at or below need,
                // and filling stops at MAX_MEMBER_SELECT_NUM (10) cards. With need 1000 and cards
                // worth 600, 500 and 300, it takes 600, skips 500 (1100) and takes 300 (900).
                if (materialCards.Count == MAX_MEMBER_SELECT_NUM)
                    break;

                var temp = new List<UserCardInfo>(materialCards);
                temp.Add(card.userCard);

                if (CalcEnhanceExp(temp) > need)
                    continue;

                materialCards = temp;
                recommendedCards.Add(card);
            }

            // Goes through ClickCard so its own checks still apply; for example an end-content
            // card picked above is rejected there.
            foreach (var card in recommendedCards)
            {
                ClickCard(card);
            }

            // One redraw of changed overlays after all recommended cards are in, before tap sounds
            // are enabled again.
            SetCardMask(true);
            isRecommendSelect = false;
        }

        /// <summary>おすすめアイテム選択</summary>
        void OnRecommendItem(bool higher)
        {
            // アイテムを探す
            List<UserItemInfo> skillItems = new List<UserItemInfo>();
            List<EnhanceItemVirtualCell> cells = new List<EnhanceItemVirtualCell>();

            // スキルを落としてどれだけのアイテムがあるか
            itemVirtuals.ForEach(cell =>
            {
                var item = cell as EnhanceItemVirtualCell;
                if (item.item.item.effect.category == ItemCategory.CARD_EXP)
                {
                    cells.Add(item);
                }
                else if (item.item.item.effect.category == ItemCategory.SKILL_LEVEL)
                {
                    skillItems.Add(item.item);
                }
            });

            // スキル強化用のアイテムを全部除外する
            foreach (var item in skillItems)
            {
                // Setting skill items to 0 through SelectItem also refreshes the preview and the
                // item cells.
                if (selectItems.ContainsKey(item))
                    SelectItem(item, 0);
            }

            // Clears every selection so the recommendation starts from zero exp.
            Reset();

            // 経験値でソートする
            cells.Sort((l,r) => {
                return higher ? 
                    r.item.item.effect.exp - l.item.item.effect.exp :
                    l.item.item.effect.exp - r.item.item.effect.exp;
            });

            // Adds units one at a time, checking max level before each, so the last unit may
            // overshoot. With 100 exp per unit and 250 needed, units 1 and 2 leave it below max,
            // unit 3 reaches it, and the next check stops the loop with 3 selected. Each item is
            // also capped by the quantity held and by 999.
            for(int i = 0; i < cells.Count; ++i)
            {
                if (IsReachMaxLevel()) break;
                var item = cells[i].item;
                for (int j = 0; j < item.quantity; ++j)
                {
                    int currentSelect = 0;
                    selectItems.TryGetValue(item, out currentSelect);
                    if(currentSelect == MAX_ITEM_SELECT_NUM || IsReachMaxLevel())
                        break;

                    currentSelect++;
                    selectItems[item] = currentSelect;
                }
                // Counts were written straight into selectItems, so SelectItem is called with the
                // final count to update the UI; because the stored count already equals it, the
                // max level check there never rejects this call.
                if(selectItems.ContainsKey(item))
                    SelectItem(item, selectItems[item]);
            }
        }

		/// <summary>
		/// Clears deck ids, the card list, UI state, selected cards and item cells when the screen
		/// is hidden; baseCard is left in place for the return from the enhance animation.
		/// </summary>
		protected override void OnCardDisableComplete()
        {
            if (deckMainCards != null) this.deckMainCards.Clear();
            if (deckSubCards != null) this.deckSubCards.Clear();
            listDragArea.ListClear();
            uiController.DisableTask();
            selectCards.Clear();
            itemReals.Clear();
        }

        /// <summary>
        /// True when the id is in either deck.
        /// </summary>
        bool ExistsDeck(string id)
        {
            return deckMainCards.Contains(id) || deckSubCards.Contains(id);
        }

        /// <summary>
        /// Index in selectCards, or -1 when the card is not selected.
        /// </summary>
        int FindSelectCard(string id)
        {
            return selectCards.FindIndex(card => card.id == id);
        }

        /// <summary>
        /// With no base, the tapped card becomes the base and the screen moves to the item tab.
        /// With a base, tapping the base deselects it, tapping a selected card removes it, and any
        /// other card is added as long as fewer than 10 are selected, it is not an end-content
        /// card, and, once max level is reached, it shares the base's character id.
        /// </summary>
        public override void ClickCard(CardThumbVirtualCell cell)
        {
            if (cell == null || busy) return;

            bool isChangeBase = false;

            if (baseCard == null)
            {
                isChangeBase = true;
                baseCard = cell.userCard;
                memberTab.SetStatus(false);
                itemTab.SetStatus(true);
                uiController.SetBaseUI(baseCard);
                // The mask is not redrawn on this path; the switch to the item tab takes over the
                // display.
                StartCoroutine(SwitchTab(EnhanceType.ITEM));
                SetBackButtonAction();
            }
            else
            {
                // ベースカード
                if (baseCard.id == cell.userCard.id)
                {
                    // Tapping the base again clears the base and the whole selection.
                    SelectBaseCard();
                    SetBackButtonAction();
                    return;
                }

                if (FindSelectCard(cell.userCard.id) >= 0)
                {
                    selectCards.RemoveAt(FindSelectCard(cell.userCard.id));
                    uiController.SetMaterial(baseCard, selectCards);
                }
                else
                {
                    //選択上限数超えた
                    if (selectCards.Count >= MAX_MEMBER_SELECT_NUM) return;

                    //カードレベルが上限を超えている、かつベースと違うカード
                    if (IsReachMaxLevel() &&
                        baseCard.masterCard.characterId != cell.userCard.masterCard.characterId)
                        return;

                    //EC DIVA は素材に出来ない
                    if (cell.userCard.masterCard.isEndContentCard)
                        return;

                    selectCards.Add(cell.userCard);
                    uiController.SetMaterial(baseCard, selectCards);
                }
            }

            SetRecommendButtonActive();

            if (!isRecommendSelect)
                SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);

            // A base change is handled by the tab switch, so overlays are only redrawn after
            // material changes.
            if (!isChangeBase)
                SetCardMask(true);
        }

        /// <summary>
        /// Clears the base and both selections; on the item tab it switches back to the card tab,
        /// which redraws overlays itself, otherwise overlays are redrawn here directly.
        /// </summary>
        public void SelectBaseCard()
        {
            if (baseCard == null || busy) return;

            baseCard = null;
            Reset();

            SetRecommendButtonActive();
            SetBackButtonAction();
            if (currentEnhanceType == EnhanceType.ITEM)
            {
                StartCoroutine(SwitchTab(EnhanceType.MEMBER));
            }
            else
            {
                SetCardMask(true);
                uiController.SetupTypeUI(EnhanceType.ITEM);
            }
            uiController.SetUnSelectUI();
            SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);
        }

        /// <summary>
        /// Opens card detail for the long-pressed thumbnail.
        /// </summary>
        public override void LongPressCard(CardThumbVirtualCell cell)
        {
            LongPressCard(cell.userCard);
        }

        /// <summary>
        /// Opens card detail while saving the base, type, both selections and scroll position in a
        /// return parameter, so OnCardEnableStartCoroutine can rebuild this state on the way back.
        /// </summary>
        public void LongPressCard(UserCardInfo cardInfo)
        {
            if (cardInfo != null)
            {
                CardEnhanceParameter param = new CardEnhanceParameter(baseCard, currentEnhanceType, selectItems, selectCards, ScrollPosition);
                ToCardDetailParameter toCardParam = new ToCardDetailParameter(CardDetailModuleParameter.CreateUserCardParam(cardInfo));
                param.AttachReturnParam(cardEnhanceParameter);
                // Same origin rule as the item path: an existing origin is kept, and the enhance
                // animation never becomes one.
                if (param.fromState == null &&
                   manager.prevState != HomeSceneManager.DisplayState.CARD_ENHANCE_ANIMATION)
                {
                    param.fromState = manager.prevState;
                }
                toCardParam.returnParam = param;

                manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.CARD_DETAIL, toCardParam, null, false);
                SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.MOVE);
            }
        }

        /// <summary>
        /// Empties both selection lists; baseCard is not touched.
        /// </summary>
        private void Reset()
        {
            selectCards.Clear();
            selectItems.Clear();
        }

        /// <summary>
        /// Sums the exp each card gives as material, based on its rarity and level.
        /// </summary>
        public int CalcEnhanceExp(List<UserCardInfo> selects)
        {
            int exp = 0;
            foreach (var card in selects)
            {
                exp += CardDisplayUtil.CalcGainEnhanceExp(card.masterCard.rarity, card.level);
            }
            return exp;
        }

        /// <summary>
        /// Sums exp per unit, e.g. {A worth 100: 3} gives 300; entries at 0 add nothing.
        /// </summary>
        public int CalcEnhanceExp(Dictionary<UserItemInfo, int> selects)
        {
            int exp = 0;
            foreach (var item in selects)
            {
                for (int i = 0; i < item.Value; ++i)
                {
                    exp += item.Key.item.effect.exp;
                }
            }
            return exp;
        }

        /// <summary>
        /// Uses only the list for the current type; during a tab switch both lists were just
        /// emptied by Reset, so the result is 0 whichever type it still reads.
        /// </summary>
        public int CalcEnhanceExp()
        {
            int exp = 0;
            switch (currentEnhanceType)
            {
                case EnhanceType.MEMBER:
                    exp = CalcEnhanceExp(selectCards);
                    break;

                case EnhanceType.ITEM:
                    exp = CalcEnhanceExp(selectItems);
                    break;
            }
            return (exp);
        }

        /// <summary>キャラクター一覧タブが押された</summary>
        void OnClickMemberTab()
        {
            if (busy) return;
            SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.CHANGE);
            StartCoroutine(SwitchTab(EnhanceType.MEMBER));
        }

        /// <summary>アイテム一覧タブが押された</summary>
        void OnClickItemTab()
        {
            if (busy) return;
            SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.CHANGE);
            StartCoroutine(SwitchTab(EnhanceType.ITEM));
        }

        /// <summary>
        /// The list area for the given type; GetOtherArea returns the one being left.
        /// </summary>
        TalsaRa.ListDragArea GetTargetArea(EnhanceType type)
        {
            return (type == EnhanceType.ITEM) ? itemListArea : listDragArea;
        }

        TalsaRa.ListDragArea GetOtherArea(EnhanceType type)
        {
            return (type == EnhanceType.ITEM) ? listDragArea : itemListArea;
        }

        /// <summary>
        /// Panel counterparts of the area lookups, used to fade in the target list and disable the
        /// one being left.
        /// </summary>
        UIPanel GetTargetPanel(EnhanceType type)
        {
            return (type == EnhanceType.ITEM) ? itemListPanel : cardListPanel;
        }

        UIPanel GetOtherPanel(EnhanceType type)
        {
            return (type == EnhanceType.ITEM) ? cardListPanel : itemListPanel;
        }

        /// <summary>
        /// Moves between the card and item lists: marks the screen busy, clears both selections,
        /// rebuilds the item list or resets the card cells, swaps which area is active, updates
        /// tabs, overlays and material UI, and fades the new list's visible cells in.
        /// currentEnhanceType changes only after the fade ends, and SetBusy(false) runs just
        /// before, with empty selections, so the enhance button stays disabled.
        /// </summary>
        IEnumerator SwitchTab(EnhanceType type)
        {
            if (type == currentEnhanceType)
                yield break;
            
            SetBusy(true);

            nothingLabelRoot.SetActive(false);

            var targetArea = GetTargetArea(type);
            var currentArea = GetOtherArea(type);
            var targetPanel = GetTargetPanel(type);
            var currentPanel = GetOtherPanel(type);

            // The target panel starts transparent so its cells are not seen before the fade
            // sequence runs.
            targetPanel.alpha = 0.0f;
            targetPanel.enabled = true;

            // Switching tabs always drops both selections, so a card and an item selection never
            // exist together.
            Reset();
            if (type == EnhanceType.ITEM) yield return StartCoroutine(SetUpItem());
            if (type == EnhanceType.MEMBER)
            {
                realCells.ForEach(cell => cell.ResetPositionAndAlpha());
            }

            currentArea.gameObject.SetActive(false);
            targetArea.gameObject.SetActive(true);

            currentPanel.enabled = false;
            // The list being left is moved back to its origin, so it starts from the top the next
            // time it is shown.
            currentArea.transform.localPosition = Vector3.zero;
            targetArea.SortUpdate();
            targetArea.SetInitialize();
            if (type == EnhanceType.MEMBER)
            {
                // The card list drag object is re-initialised at position 0 every time the card
                // tab is entered.
                listDragObject.edgeStart -= 10f;
                listDragObject.Initialize(0f);
                listDragObject.SetDragObjectPosition(0f, false);
            }

            memberTab.SetStatus(type == EnhanceType.MEMBER);
            itemTab.SetStatus(type == EnhanceType.ITEM);
            cardListItem.SetActive(type == EnhanceType.MEMBER);

            if (type == EnhanceType.MEMBER)
            {
                SetCardMask(true);
            }

            // With a base the material preview shows the new tab's selection; without one the
            // controller gets the same ITEM type used in the other unselected paths.
            if (baseCard != null)
            {
                uiController.SetupTypeUI(type);
                if (type == EnhanceType.ITEM)
                    uiController.SetMaterial(baseCard, selectItems);
                else if (type == EnhanceType.MEMBER)
                    uiController.SetMaterial(baseCard, selectCards);

                uiController.SetBaseUI(baseCard);
            }
            else
            {
                uiController.SetupTypeUI(EnhanceType.ITEM);
            }

            if (type == EnhanceType.ITEM && itemVirtuals.Count == 0)
            {
                nothingLabel.text = Localize.Get("home.card_disp.nothing_item");
                // The empty label is centred vertically in the view of the list now shown.
                nothingLabel.transform.localPosition = new Vector3(0f, itemListArea.ViewRect.center.y, 0f);
                nothingLabelRoot.SetActive(true);
            }
            else if (type == EnhanceType.MEMBER && virtualCards.Count == 0)
            {
                nothingLabel.text = Localize.Get("home.card_disp.nothing_card");
                nothingLabel.transform.localPosition = new Vector3(0f, listDragArea.ViewRect.center.y, 0f);
                nothingLabelRoot.SetActive(true);
            }

            // Waits one frame after the areas are swapped before collecting the cell widgets to
            // animate.
            yield return null;

            List<UIWidget> inCells = GetCellWidgets(type);
            DG.Tweening.Sequence inSeq = DalnomexCommonAnimation.CommonTransition.FadeSlideIn(inCells, false);

            targetPanel.alpha = 1f;
            yield return inSeq.Play().WaitForCompletion();

            SetBusy(false);

            currentEnhanceType = type;
        }

        /// <summary>
        /// The card list is being built, so input is blocked until OnCardListComplete.
        /// </summary>
        protected override void OnCardListStart()
        {
            SetBusy(true);
        }

        /// <summary>
        /// Shows the empty label centred in the card list view when there are no cards, then
        /// releases busy.
        /// </summary>
        protected override void OnCardListComplete()
        {
            if (virtualCards.Count == 0)
            {
                nothingLabel.text = Localize.Get("home.card_disp.nothing_card");
                nothingLabel.transform.localPosition = new Vector3(0f, listDragArea.ViewRect.center.y, 0f);
            }
            nothingLabelRoot.SetActive(virtualCards.Count == 0);
            SetBusy(false);
        }

        /// <summary>
        /// Stores the flag, forwards it to both tabs and the recommend button, and recomputes the
        /// enhance button; while busy the recommend button is dimmed regardless of whether a base
        /// is set.
        /// </summary>
        void SetBusy(bool busy)
        {
            this.busy = busy;
            recommendButton.enabled = !busy;
            itemTab.busy =
            memberTab.busy = busy;
            if (busy)
            {
                recommendButton.widget.alpha = 0.3f;
                recommendButton.enabledCollider = false;
            }
            else
            {
                SetRecommendButtonActive();
            }
            SetEnhanceButtonActive();
        }

        /// <summary>
        /// The enhance button is enabled only when not busy, the list is not being set, and the
        /// current tab's selection has at least one entry; an item entry whose count was set back
        /// to 0 still counts as an entry.
        /// </summary>
        void SetEnhanceButtonActive()
        {
            if (busy || isSetList)
            {
                uiController.SetEnhanceButtonActive(false);
                return;
            }

            if (currentEnhanceType == EnhanceType.ITEM &&
                    selectItems.Count > 0)
            {
                uiController.SetEnhanceButtonActive(true);
            }
            else if (currentEnhanceType == EnhanceType.MEMBER &&
                    selectCards.Count > 0)
            {
                uiController.SetEnhanceButtonActive(true);
            }
            else
            {
                uiController.SetEnhanceButtonActive(false);
            }
        }

        /// <summary>
        /// Widgets to fade in after a tab switch: the item list's visible cells or the card list's
        /// real cells.
        /// </summary>
        List<UIWidget> GetCellWidgets(EnhanceType type)
        {
            if (type == EnhanceType.ITEM)
            {
                return GetItemRealCellWidgets();
            }
            else
            {
                return GetRealCellWidgets();
            }
        }

        /// <summary>
        /// Takes the first child widget of each item real cell in view; cells with no children are
        /// skipped.
        /// </summary>
        List<UIWidget> GetItemRealCellWidgets()
        {
            List<UIWidget> widgets = new List<UIWidget>();
            // 参照
            var cells = GetItemRealCells();
            cells.ForEach(cell => {
                if (cell.transform.childCount > 0)
                    widgets.Add(cell.transform.GetChild(0).GetComponent<UIWidget>());
            });
            return widgets;
        }

        /// <summary>
        /// Flattens the drag object's nested in-view cells into one list.
        /// </summary>
        List<ListRealCellBase> GetItemRealCells()
        {
            List<ListRealCellBase> cells = new List<ListRealCellBase>();

            var inView = itemDragObject.GetRealCellsInView();
            foreach (var childRealList in inView)
            {
                foreach (var child in childRealList)
                {
                    cells.Add(child);
                }
            }

            return cells;
        }

        /// <summary>
        /// Back button priority: with a base it clears the base; else with an entry parameter it
        /// returns to that parameter's origin, or the card top, carrying its return parameter; else
        /// coming from an ignored state it goes to the card top; otherwise the override is removed.
        /// </summary>
        void SetBackButtonAction()
        {
            if (baseCard != null)
            {
                manager.ui.backButton.ClickOverrideAction = () => {
                    SelectBaseCard();
                };
            }
            else if (cardEnhanceParameter != null)
            {
                manager.ui.backButton.ClickOverrideAction =
                    () => manager.SwitchDisplayBlack(cardEnhanceParameter.fromState ?? HomeSceneManager.DisplayState.CARD_TOP, cardEnhanceParameter.returnParam, null, false);

            }
            else if(IGNORE_OVERRIDE_BACK_STATES.Contains(manager.prevState))
            {
                manager.ui.backButton.ClickOverrideAction =
                    () => manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.CARD_TOP, null, null, false);
            }
            else
            {
                manager.ui.backButton.ClickOverrideAction = null;
            }
        }

        /// <summary>
        /// Skill totals for the skills the base has above level 0; remainLevel is how many more
        /// levels all of them together can still gain, e.g. max 8 minus current 3 gives 5.
        /// </summary>
        private class SkillLevelCondition
        {
            public int totalMaxLevel { get; set; }

            public int totalCurrentLevel { get; set; }

            public int skillCount { get; set; }

            public int remainLevel { get { return (totalMaxLevel - totalCurrentLevel); } }
        };
    }
}
