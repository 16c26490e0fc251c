/*
 * Drives the card picker for one slot of a deck. Setup stores the deck and slot index, sizes the
 * list area from two anchors, then builds a filtered and sorted virtual list of the user's cards
 * on top of a pool of reusable real cells. Tapping a list card takes it out of the slot or adds it
 * after validation; a card that is already another slot's main swaps the two slots. After each
 * edit, SetCardMask recomputes every virtual cell's overlay, mask and collider, and the header UI
 * is set up again. The busy flag blocks the sort and order buttons from the start of a list
 * rebuild until its slide-in animation ends.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TalsaRa;

using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace Home.Card
{
    public class CardDeckSelectCardDisplay : MonoBehaviour
    {
        [SerializeField]
        private CardThumbRealCell cellPrefab;

        [SerializeField]
        private CardDeckDisplay display;

        [SerializeField]
        private CardDeckSelectCardUI uiController;

        [SerializeField]
        private UIPanel _panel;

        [SerializeField]
        protected ListDragArea listDragArea;

        [SerializeField]
        protected ListDragObject listDragObject;

        [SerializeField]
        protected CardSortBtn cardSortBtn;

        [SerializeField]
        private UIWidget topAnchor;

        [SerializeField]
        private UIWidget bottomAnchor;

        [SerializeField]
        private GameObject notingNoti;

        /// <summary>
        /// Real cells are instantiated only once per list; DisableTask resets this so the next
        /// SetCardList creates them again.
        /// </summary>
        private bool _initializeRealCell = false;

        private ReadOnlyCollection<Network.UserCardInfo> userCards;

        private List<ListVirtualCellBase> virtualCards;

        private ChangeCardDeckDto userDeck;

        /// <summary>
        /// Set at the start of SetCardList and cleared only by the slide-in sequence's callback, so
        /// sort and order taps are ignored while a rebuild is running.
        /// </summary>
        private bool busy;

        /// <summary>
        /// Kept so PlaySlideInAnim can replay the last slide-in built by SetCardList.
        /// </summary>
        private Sequence _seq;

        /// <summary>
        /// メインカードの ID とキャラ ID との辞書
        /// </summary>
        private Dictionary<string, string> cardCharaDic = new Dictionary<string, string>();

        /// <summary>
        /// Passed to CalcRealCellCount as the cell-pool size, and also added as a pixel offset to
        /// the bottom margin in Setup.
        /// </summary>
        private const int CELL_COUNT = 20;

        public UIPanel panel
        {
            get
            {
                return this._panel;
            }
        }

        public int index { get; private set; }

        /// <summary>
        /// Reads the drag object's current position, or 0 if the area or its drag object is
        /// missing; OnOrderButton uses it to rebuild without losing the scroll.
        /// </summary>
        public float scrollPosition {
            get {
                // ドラッグ中のスクロールの値を返却
                if (listDragArea != null && listDragArea.DragObject != null)
                    return this.listDragArea.DragObject.GetDragObjectPosition();
                return 0;
            }
        }

        /// <summary>
        /// The order matters: userDeck and index must be stored before SetCardList, because
        /// SetCardMask reads the current slot from them.
        /// </summary>
        public IEnumerator Setup(ChangeCardDeckDto userDeck, int index, float initialScrollPosition = 0)
        {
            this.SetCardSortBtn();

            this.userDeck = userDeck;
            this.index = index;
            yield return StartCoroutine(this.uiController.Setup(userDeck, index));

            // Distance from the top of the screen to the top anchor. For example, a half height of
            // 640 and an anchor y of 400 give 240, so the top margin is 260.
            float t = ScreenManager.ScreenHalfSize.y - this.topAnchor.transform.localPosition.y;
            ListAreaSizeChanger c0 = new ListAreaSizeChanger(Mathf.Abs(t + 20f), Mathf.Abs(this.bottomAnchor.topAnchor.absolute + CELL_COUNT), 29f, 29f);
            c0.SetClipMargin(35f).ApplyTo(this.listDragArea);

            // カードリストを展開
            yield return StartCoroutine(this.SetCardList(initialScrollPosition, false));
        }

        /// <summary>
        /// Returns false and shows an error popup if the compacted deck has no leader; the caller
        /// should stay on this screen in that case.
        /// </summary>
        public bool BackToDeck()
        {
            this.userDeck.Compact();

            if (!this.userDeck.HasLeader())
            {
                // リーダーが未設定の場合は警告
                var popup = DalnomexCommonWindowBase.CreateCommonWindow(this.gameObject);
                popup.SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S);
                popup.SetTitle(Localize.Get("error_fatal.title"));
                popup.SetMessage(Localize.Get("card.deck.leader_not_found"));
                popup.AddWindowButton(DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE, () => popup.Close());
                popup.Open();
                return false;
            }

            this.display.ChangeToDeckDisplay(this.userDeck);
            this.uiController.DisableTask();
            return true;
        }

        /// <summary>
        /// Empties the list and forgets the cached cards, so the next SetCardList rebuilds from
        /// scratch.
        /// </summary>
        public void DisableTask()
        {
            this.listDragArea.ListClear();
            this._initializeRealCell = false;
            this.userCards = null;
            if (this.virtualCards != null)
                this.virtualCards.Clear();

            this.uiController.DisableTask();
        }

        /// <summary>
        /// リストのカードをタップした際のコールバック
        /// </summary>
        /// <param name="cell"></param>
        private void OnTapListCard(CardThumbVirtualCell cell)
        {
            // The edit is made on a clone so that prevDeck can be put back if validation rejects
            // the card.
            var prevDeck = this.userDeck.GetMember(this.index);
            var workDeck = prevDeck.CreateClone();

            var usercard = cell.userCard;
            bool isVoice = false;

            // メインかサブに含まれているかチェック
            // 含まれている場合は外す（全部外す）。
            bool isTake = false;
            // Taking off the main also takes off all subs, since they belong to that main.
            if (workDeck.main != null && workDeck.main.id == usercard.id)
            {
                // メインが外されたのでサブも外す
                workDeck.main = null;
                workDeck.sub.Clear();
                isTake = true;
            }
            else
            {
                var len = workDeck.sub.Count;
                // Only the first sub with a matching id is removed.
                for (int i = 0; i < len; ++i)
                {
                    if (workDeck.sub[i] != null && workDeck.sub[i].id == usercard.id)
                    {
                        workDeck.sub.RemoveAt(i);
                        isTake = true;
                        break;
                    }
                }
            }

            // カード付け外し体裁
            this.userDeck.cards[this.index] = workDeck;

            // When nothing was taken off, the card is being added. workDeck is already stored in
            // the slot, so validation sees the current slot, and later changes to workDeck appear
            // in the deck.
            if (!isTake)
            {
                // デッキに装着する
                var result = this.SetDeckValidation(usercard, workDeck.main == null);

                // If the slot has no main, the card becomes the main; otherwise it is appended as
                // a sub, and its character's voice plays.
                if (result.result)
                {
                    // 適正な場合は陣形に編成する
                    isVoice = true;
                    if (workDeck.main == null)
                    {
                        workDeck.main = usercard;
                    }
                    else
                    {
                        workDeck.sub.Add(usercard);
                    }
                    this.display.PlayVoice(usercard.masterCard.characterId);
                }
                else if (result.error == ValidationError.DECK_MAIN)
                {
                    // DECK_MAIN means the card is another slot's main. That slot is found and
                    // swapped with this one; if none is found, removeDeckIdx stays at this.index.
                    var removeDeckIdx = this.index;
                    for (int i = 0; i < this.userDeck.cards.Count; ++i)
                    {
                        var cardDeck = this.userDeck.GetMember(i);
                        if (cardDeck == null) continue;
                        if (cardDeck.main == null) continue;
                        if (cardDeck.main.id == usercard.id)
                        {
                            removeDeckIdx = i;
                            break;
                        }
                    }

                    // メインが編成済みのため、入れ替えを行う
                    this.userDeck.ChangeMember(this.index, removeDeckIdx);
                }
                else
                {
                    // 不正じゃあ、しょうがねぇなぁ・・・。
                    this.userDeck.cards[this.index] = prevDeck;
                    // On any other error the original slot is restored and nothing is marked
                    // changed, refreshed or played.
                    return;
                }
            }

            // Compacting after every path, including a removal, keeps the slot's lists tidy before
            // the change flag and the mask refresh.
            workDeck.Compact();
            // 変更する
            this.userDeck.isChanged = true;

            // マスクと上部テロップの更新
            this.SetCardMask(true);
            // Passing isVoice tells the header whether a card was just equipped.
            this.StartCoroutine(this.uiController.Setup(userDeck, this.index, isVoice));

            // SEを再生（決定）
            TalsaRa.SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);
        }

        /// <summary>
        /// 選択されているメニューのカードをタップ
        /// </summary>
        /// <param name="type"></param>
        public void OnTapSelectedCard(CurrentEditCard type)
        {
            // SUB1 to SUB3 remove sub positions 0 to 2, so the slot must hold at least that many
            // subs. Removing MAIN also clears every sub.
            var card = this.userDeck.GetMember(this.index);

            switch (type)
            {
                case CurrentEditCard.MAIN:
                    card.main = null;
                    card.sub.Clear();
                    break;

                case CurrentEditCard.SUB1:
                    card.sub.RemoveAt(0);
                    break;

                case CurrentEditCard.SUB2:
                    card.sub.RemoveAt(1);
                    break;

                case CurrentEditCard.SUB3:
                    card.sub.RemoveAt(2);
                    break;
            }

            // Removeしてるだけで情報の更新押してないのでデータ更新
            card.Compact();
            this.userDeck.isChanged = true;
            this.userDeck.cards[this.index] = card;

            // マスクと上部テロップの更新
            this.SetCardMask(true);
            this.StartCoroutine(this.uiController.Setup(userDeck, this.index));

            // SEを再生（決定）
            TalsaRa.SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);
        }

        /// <summary>
        /// Cells with no card are ignored.
        /// </summary>
        public void LongPressCard(CardThumbVirtualCell cell)
        {
            if (cell.userCard != null)
                this.LongPressCard(cell.userCard);
        }

        /// <summary>
        /// The save is started without waiting. The detail screen gets the card looked up again by
        /// id from the user data, plus a return parameter that leads back to the CARD view at this
        /// slot.
        /// </summary>
        public void LongPressCard(Network.UserCardInfo userCard)
        {
            if (userCard == null) return;

            this.StartCoroutine(this.display.SaveDeck(this.userDeck));
            var param = new ToCardDetailParameter(Home.CardDetail.CardDetailModuleParameter.CreateUserCardParam(DalnomexDataManager.GetUser().GetUserCard(userCard.id)));
            var returnParam = this.display.GetChangeParameter(CardDeckDisplay.ViewType.CARD, this.index);
            param.returnParam = returnParam;
            this.display.GetHomeSceneManager().SwitchDisplayBlack(HomeSceneManager.DisplayState.CARD_DETAIL, param);
        }

        /// <summary>
        /// デッキの編成が適切かチェックして、適切なら即時反映させる
        /// </summary>
        /// <param name="userCard"></param>
        /// <param name="setToMain"></param>
        /// <returns></returns>
        private DeckValidationResult SetDeckValidation(Network.UserCardInfo userCard, bool setToMain)
        {
            return DeckHelper.SetDeckValidation(this.userDeck, this.index, userCard, setToMain);
        }

        /// <summary>
        /// Waits for the save to finish before leaving. The current slot must have a main, because
        /// its character is passed to the ability screen.
        /// </summary>
        public IEnumerator OnTapAbilityButton()
        {
            yield return StartCoroutine(this.display.SaveDeck(this.userDeck));

            var param = new AbilityCharacterParameter();
            var userchara = this.userDeck.GetMember(this.index).main;
            param.UserCharacterInfo = userchara.userCharacter;
            param.fromState = HomeSceneManager.DisplayState.CARD_DECK;
            var returnParameter = this.display.GetChangeParameter(CardDeckDisplay.ViewType.CARD, this.index);
            param.returnParam = returnParameter;
            this.display.GetHomeSceneManager().SwitchDisplayBlack(HomeSceneManager.DisplayState.ABILITY_TOP, param);
        }

        /// <summary>
        /// 所持カードの一覧を表示する
        /// </summary>
        /// <param name="scrollPosition"></param>
        /// <returns></returns>
        private IEnumerator SetCardList(float scrollPosition = 0, bool force = false)
        {
            // Rebuilds the list. It takes a fresh card snapshot and applies the stored sort, sets
            // masks, creates real cells if needed, feeds the virtual cells, lays out the scroll
            // bar, then plays the slide-in.
            busy = true;

            if (this.cardSortBtn != null)
            {
                this.cardSortBtn.onClickSort = this.OnSortButton;
                this.cardSortBtn.onClickOrder = this.OnOrderButton;
            }

            this.userCards = CardDisplayUtil.GetUserCards();
            // Cards are filtered and sorted by the stored sort parameter before virtual cells are
            // made, so the list order follows the sort button.
            this.virtualCards = CardDisplayUtil.CreateVirtualCells(CardDisplayUtil.FilterAndSortCards(userCards, this.GetCardSortParameter()));
            // カードリスト表示のタスクを作る
            this.SetCardListTask();

            // force is used after a sort-type change; an order toggle or a plain Setup reuses the
            // existing cells.
            if (!_initializeRealCell || force)
            {
                _initializeRealCell = true;

                this.listDragArea.ListClear();
                // The pool size is derived from the number of cards and CELL_COUNT, not one real
                // cell per card.
                int _cellCount = CardDisplayUtil.CalcRealCellCount(this.virtualCards.Count, CELL_COUNT);
                for (int i = 0; i < _cellCount; ++i)
                {
                    var cell = Instantiate(cellPrefab);
                    cell.SetUp(
                        HomeSceneManager.DisplayState.CARD_DECK,
                        this.OnTapListCard,
                        this.LongPressCard);
                    this.listDragArea.CellAdd(cell);
                }
            }

            // Copied into a new list of the base type before being handed to the drag area.
            List<ListVirtualCellBase> inputCells = new List<ListVirtualCellBase>();
            foreach (var cell in this.virtualCards)
                inputCells.Add(cell);
            this.listDragArea.SetVirtualCellList(inputCells);

            // The drag area is sorted before it is initialised, so the starting scroll position
            // applies to the new order.
            this.listDragArea.SortUpdate();
            this.listDragArea.SetInitialize(scrollPosition);

            // The bar's anchors are zeroed and refreshed so its full height is known. One frame is
            // then yielded for layout before the base position is read. For example, a height of
            // 400 and a y of -50 give scrollYPos -40 and a base position of 160.
            if (this.listDragArea.ScrollBar != null)
            {
                // ドラッグエリアがクリップされる前に、
                // スクロールバーが想定しているエリアのサイズが必要
                this.listDragArea.ScrollBar.scrollBarBack.topAnchor.absolute = this.listDragArea.ScrollBar.scrollBarBack.bottomAnchor.absolute = 0;
                this.listDragArea.ScrollBar.scrollBarBack.ResetAndUpdateAnchors(); // レイアウトの更新
                this.listDragArea.ScrollBar.scrollBaseLength = this.listDragArea.ScrollBar.scrollBarBack.height;

                yield return null; // レイアウトのウエイトを入れる
                float scrollYPos = 10.0f + this.listDragArea.ScrollBar.scrollBarBack.transform.localPosition.y;
                this.listDragArea.ScrollBar.scrollBasePos = this.listDragArea.ScrollBar.scrollBarBack.height / 2 + scrollYPos;
            }

            // One more frame so the real cells are laid out before their widgets are collected for
            // the animation.
            yield return null;

            // スライドイン
            this._seq = DalnomexCommonAnimation.CommonTransition.FadeSlideIn(GetRealCellWidgets());
            // Scrolling and the sort buttons come back only once the slide-in has finished.
            this._seq.AppendCallback(() =>
            {
                busy = false;
                listDragObject.scrollEnable = true;
            });
            this._seq.Play();

            // The empty-list notice shows only when the filter leaves no cards.
            notingNoti.SetActive(virtualCards.Count == 0);
        }

        public void PlaySlideInAnim()
        {
            if (_seq != null)
                _seq.Play();
        }

        /// <summary>
        /// Uses the first child of each real cell in view as the animated widget; cells with no
        /// children are skipped.
        /// </summary>
        public List<UIWidget> GetRealCellWidgets()
        {
            List<UIWidget> list = new List<UIWidget>();
            List<ListRealCellBase> realCells = this.GetRealCells();
            realCells.ForEach(cell => {
                if (cell.transform.childCount > 0)
                {
                    list.Add(cell.transform.GetChild(0).GetComponent<UIWidget>());
                }
            });

            return list;
        }

        /// <summary>
        /// Gives every pooled cell when allCells is true; otherwise the in-view columns are
        /// flattened into one list.
        /// </summary>
        public List<ListRealCellBase> GetRealCells(bool allCells = false)
        {
            List<ListRealCellBase> widgets = new List<ListRealCellBase>();

            if (allCells)
            {
                ReadOnlyCollection<ListRealCellBase> roc = this.listDragObject.GetRealCellsAll();
                foreach (var c in roc)
                {
                    widgets.Add(c);
                }
            }
            else
            {
                List<List<ListRealCellBase>> cols = this.listDragObject.GetRealCellsInView();
                foreach (var col in cols)
                {
                    foreach (var cell in col)
                    {
                        widgets.Add(cell);
                    }
                }
            }
            return widgets;
        }

        /// <summary>
        /// The first pass sets masks without pushing them to real cells, because the list is
        /// populated right after.
        /// </summary>
        private void SetCardListTask()
        {
            this.SetCardMask(false);
        }

        /// <summary>
        /// Item1 of the collected ids is checked as deck mains and Item2 as deck subs. With
        /// isUpdate, only cells whose overlay, mask or collider actually changed are redrawn.
        /// </summary>
        private void SetCardMask(bool isUpdate)
        {
            var deckMembers = DeckHelper.CollectDeckCardIds(this.userDeck);

            var member = this.userDeck.GetMember(this.index);

            // 現在編集中のデッキのメインとサブ
            Network.UserCardInfo currentMain = null;
            var currentSubs = new List<string>();
            bool fullSubCards = false;
            if (member != null)
            {
                if (member.main != null)
                {
                    currentMain = member.main;
                    // Full when the main's character capacity equals the sub count. For example,
                    // with a capacity of 3 and 3 subs, any card that is not already in the slot is
                    // masked and cannot be tapped.
                    fullSubCards = (member.main.userCharacter.GetSubCardCapacity() == member.sub.Count);
                }

                foreach (var sub in member.sub)
                {
                    if (sub != null) currentSubs.Add(sub.id);
                }
            }

            this.virtualCards.ForEach((cell) =>
            {
                if (cell != null && cell is CardThumbVirtualCell)
                {
                    var cardCell = cell as CardThumbVirtualCell;
                    var prevOverray = cardCell.overray;
                    var prevIsOverrayMask = cardCell.isOverrayMask;
                    var prevActive = cardCell.isColliderActive;

                    this.SetCardOverray(cardCell, currentMain, currentSubs, deckMembers.Item1, deckMembers.Item2, fullSubCards);

                    // マスク更新の場合は、表示を更新する
                    if (isUpdate && (
                        prevOverray != cardCell.overray
                        || prevIsOverrayMask != cardCell.isOverrayMask
                        || prevActive != cardCell.isColliderActive))
                    {
                        this.listDragArea.UpdateRealCell(cell.Index);
                    }
                }
            });
        }

        /// <summary>
        /// The checks run in priority order: this slot's main, this slot's subs, any deck's main,
        /// then the same-character, deck-sub and weapon checks. Cards in this slot or in a deck's
        /// main stay tappable.
        /// </summary>
        private void SetCardOverray(CardThumbVirtualCell virtualCard, Network.UserCardInfo main, List<string> subs, List<string> deckMains, List<string> deckSubs, bool fullSubCards)
        {
            var userCard = virtualCard.userCard;

            //点滅するかのチェック
            if (main != null && main.id == userCard.id)
            {
                //メインに入っているカードには選択マークを表示
                virtualCard.overray = ThumbOverray.POPUP_MAIN;
                virtualCard.isOverrayMask = true;
                virtualCard.isColliderActive = true;
            }
            else if (subs.Contains(userCard.id))
            {
                //サブに入っているカードには選択マークを表示
                virtualCard.overray = ThumbOverray.POPUP_SUB;
                virtualCard.isOverrayMask = true;
                virtualCard.isColliderActive = true;
            }
            else if (deckMains.Contains(userCard.id))
            {
                //デッキのメインに入っているカードは編成中表示
                virtualCard.overray = ThumbOverray.USING;
                virtualCard.isOverrayMask = false;
                virtualCard.isColliderActive = true;
            }
            else
            {
                // デッキのメインに入っているキャラクター I/D ？
                bool isDeckMainChara = false;
                // The same-character block applies only while this slot has no main. Character ids
                // of main cards are cached in cardCharaDic to avoid repeated lookups.
                if (main == null)
                {
                    deckMains.ForEach(mainId =>
                    {
                        // ForEach cannot break, so this return skips the remaining mains once a
                        // match is found.
                        if (isDeckMainChara) return;

                        string charaId = null;
                        if (!this.cardCharaDic.TryGetValue(mainId, out charaId))
                        {
                            // キャッシュがなければ
                            charaId = DalnomexDataManager.GetUser().GetUserCard(mainId).masterCard.characterId;
                            this.cardCharaDic[mainId] = charaId;
                        }

                        if (charaId == userCard.masterCard.characterId)
                        {
                            isDeckMainChara = true;
                        }
                    });
                }

                if (isDeckMainChara)
                {
                    //デッキのメインに同一のキャラクターが入っている場合は選択不可
                    virtualCard.overray = ThumbOverray.NONE;
                    virtualCard.isOverrayMask = true;
                    virtualCard.isColliderActive = false;
                }
                else if (deckSubs.Contains(userCard.id))
                {
                    //デッキのサブに入っているカードは選択不可
                    virtualCard.overray = ThumbOverray.NONE;
                    virtualCard.isOverrayMask = true;
                    virtualCard.isColliderActive = false;
                }
                else if (main != null && main.masterCard.character.weaponType == userCard.masterCard.character.weaponType)
                {
                    //強調表示する（属性までではボーナスはないはずだが、シンプル一覧表示でそうなっているので同一武器だけ）
                    virtualCard.overray = ThumbOverray.WEAPON_BONUS;
                    virtualCard.isOverrayMask = fullSubCards;
                    virtualCard.isColliderActive = !fullSubCards;
                }
                else
                {
                    virtualCard.overray = ThumbOverray.NONE;
                    virtualCard.isOverrayMask = fullSubCards;
                    virtualCard.isColliderActive = !fullSubCards;
                }
            }
        }

        /// <summary>
        /// Falls back to rarity, descending, when nothing is stored. The stored object is returned
        /// itself, and OnOrderButton changes it in place.
        /// </summary>
        private CardSortParameter GetCardSortParameter()
        {
            var sortParameter = DalnomexDataManager.GetCardSortParameter(HomeSceneManager.DisplayState.CARD_DECK);
            if (sortParameter == null)
            {
                sortParameter = new CardSortParameter();
                sortParameter.cardSortType = CardSortParameter.CardSortType.RARE;
                sortParameter.sortOrder = CardSortParameter.SortOrder.DESC;
            }
            return sortParameter;
        }

        private void SetCardSortBtn()
        {
            this.cardSortBtn.UpdateContent(GetCardSortParameter());
        }

        private void SetCardSortBtn(CardSortParameter param)
        {
            this.cardSortBtn.UpdateContent(param);
        }

        /// <summary>ソートレイアウトボタン押下処理</summary>
        public void OnSortButton()
        {
            // Scrolling is paused while the sort window is open and resumed when it closes.
            if (this.busy)
                return;

            this.listDragObject.scrollEnable = false;

            CardSortParameter param = GetCardSortParameter();

            var popup = CardSortWindow.Create(this.gameObject);

            // The clone is compared with the window's result, so the list is rebuilt only on a
            // real change. It is rebuilt at scroll 0 with new real cells.
            var before = param.CreateClone();

            popup.AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE, () =>
            {
                var after = popup.GetParam();
                // 値判定
                if (!before.Equals(after))
                {
                    DalnomexDataManager.SetCardSortParameter(after, HomeSceneManager.DisplayState.CARD_DECK);
                    SetCardSortBtn(param);

                    // 一覧更新処理
                    this.StartCoroutine(this.SetCardList(0, true));
                }
                popup.Close();
                this.listDragObject.scrollEnable = true;
            });
            popup.SetContent(param);
            popup.Open();
        }

        /// <summary>並び順ボタン押下処理</summary>
        public void OnOrderButton()
        {
            // Flips between ASC and DESC, saves the choice and rebuilds at the current scroll
            // position, reusing the existing real cells.
            if (this.busy)
                return;

            CardSortParameter param = GetCardSortParameter();
            param.sortOrder = param.sortOrder == CardSortParameter.SortOrder.ASC ? CardSortParameter.SortOrder.DESC : CardSortParameter.SortOrder.ASC;
            DalnomexDataManager.SetCardSortParameter(param, HomeSceneManager.DisplayState.CARD_DECK);
            SetCardSortBtn(param);

            // 一覧更新処理
            this.StartCoroutine(this.SetCardList(this.scrollPosition));
        }

        /// <summary>
        /// リストドラッグエリアをクリアする
        /// 編成画面押したときに編集内容に不整合が発生するため
        /// </summary>
        public void ListClear()
        {
            // Leaves cached cards and the real-cell flag untouched, unlike DisableTask.
            this.listDragArea.ListClear();
        }
    }
}
