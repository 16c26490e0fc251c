/*
 * Runs the card-sell screen: the user picks up to ten cards, sees running Luna and coin totals,
 * chooses a payout type, confirms, and the cards are sold through a server connection. When the
 * screen opens, OnCardEnableStartCoroutine sizes the list, calls Reset and restores a selection
 * passed in a ToSellCardParameter; SetCardListTask then sets each thumbnail's overlay. ClickCard
 * toggles entries in selectCards, and UpdateDisplay redraws the labels, the row of holder
 * thumbnails and the sell button from that list. The sell button opens _pointSelectWindow, whose
 * OK leads to OnConfirm, then a confirm popup, then ExecuteSell. A long press hands the selection
 * to the card-detail screen so it can be restored on return.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Home.CardDetail;
using Dalnomex.Api;
using Network;
using TalsaRa;
using DG.Tweening;
using UnityEngine;

namespace Home.Card
{
    public class CardSellDisplay : CardDisplayBase
    {
        /// <summary>
        /// Upper limit for selectCards; ClickCard ignores new picks once this many are held, and it
        /// also sets the spacing of the holder row.
        /// </summary>
        private const int MAX_SELECT_NUM = 10;

        /// <summary>
        /// 確認ポップアップをレアリティに応じて表示する指標(3以上が赤字)
        /// </summary>
        public const int RARITY_BORDER = 3;

        [SerializeField]
        private UILabel selectNumLabel;

        [SerializeField]
        private UILabel gainLunaLabel;

        [SerializeField]
        private UILabel gainCoinLabel;

        [SerializeField]
        private UILabel haveCardLabel;

        [SerializeField]
        private UIWidget selectCardHolder;

        [SerializeField]
        private DalnomexButtonBase sellButton;

        [SerializeField]
        private UISprite listTopBorder;

        [SerializeField]
        private UISprite listBottomBorder;

        [SerializeField]
        private UIWidget selectAnnounce;

        [SerializeField]
        private CardSellPointSelectWindow _pointSelectWindow;
        [SerializeField]
        private DalnomexButtonBase _goExchangeButton;

        // ゼロ表示用
        private readonly string NON_TEXT = "- - -";

        // 選択カードの表示間隔
        private float sellCardThumbWidth;

        // 選択状態のカードたち
        private List<UserCardInfo> selectCards = new List<UserCardInfo>();

        // 選択された画面下部のカードたち
        private List<SellCardContent> holderCards = new List<SellCardContent>();

        // デッキの中のカードを保存しておく
        private List<string> deckMainCards = new List<string>();
        private List<string> deckSubCards = new List<string>();

        // 案内テキストのアニメーション
        private Sequence _seq;

        public override void OnStart()
        {
            RegisterScene(HomeSceneManager.DisplayState.CARD_SELL);
            sellButton.onClick = OnSellButton;

            this._goExchangeButton.onClick = this.GoExchangeDisplay;

            // The screen starts hidden until the scene manager switches to CARD_SELL.
            SetActive(false);
        }

        protected override HomeSceneManager.DisplayState GetDisplayState()
        {
            return HomeSceneManager.DisplayState.CARD_SELL;
        }

        protected override void SetCardListTask()
        {
            // デッキ収録カード取得
            if (deckMainCards.Count == 0)
            {
                var result = CardDisplayUtil.CollectDeckCardIds();

                deckMainCards = result.Item1;
                deckSubCards = result.Item2;
            }

            // デッキユニットリストを判定
            virtualCards.ForEach((cell) =>
            {
                if (cell == null)
                {
                    return;
                }

                // カードサムネイルオブジェクトの場合は、デッキ等に含まれているか判定
                if (cell is CardThumbVirtualCell)
                {
                    CardThumbVirtualCell v_cell = cell as CardThumbVirtualCell;
                        
                    SetCardOverray(v_cell);
                }
            });

            // カード数ゼロの場合は案内文を表示
            nothingLabelRoot.SetActive(virtualCards.Count == 0);
        }

        /// <summary>
        /// カードの状態を判定して、設定を行います。
        /// </summary>
        /// <param name="virtualCard"></param>
        private void SetCardOverray(CardThumbVirtualCell virtualCard)
        {
            UserCardInfo card = virtualCard.userCard;

            // 売却不可カードにはオーバーレイを掛ける(グレー、ロック)
            if (card.masterCard.isEndContentCard
                || card.locked)
            { 
                virtualCard.overray = ThumbOverray.LOCKED;
                virtualCard.isOverrayMask = true;
                virtualCard.isColliderActive = false;
            }
            // 使用中カードオーバーレイを掛ける
            else if (this.deckMainCards.Contains(card.id)
            || this.deckSubCards.Contains(card.id))
            {
                virtualCard.overray = ThumbOverray.USING;
                virtualCard.isOverrayMask = true;
                virtualCard.isColliderActive = false;
            }
            else if (this.selectCards.Exists((UserCardInfo selected) =>
                    {
                        return card.id == selected.id;
                    }))
            {
                virtualCard.overray = ThumbOverray.SELECT;
                virtualCard.isOverrayMask = true;
                virtualCard.isColliderActive = true;
            }
            else
            {
                virtualCard.overray = ThumbOverray.NONE;
                virtualCard.isOverrayMask = false;
                virtualCard.isColliderActive = true;
            }
        }

        protected override IEnumerator OnCardEnableStartCoroutine()
        {
            yield return null;

            float halfSize = ScreenManager.ScreenHalfSize.y;

            new ListAreaSizeChanger(
                UnityEngine.Mathf.Abs(listTopBorder.bottomAnchor.absolute - 20),
                UnityEngine.Mathf.Abs((halfSize + listBottomBorder.transform.localPosition.y + 30.0f)),
                29.0f,
                29.0f
            ).SetClipMargin(35.0f)
                .ApplyTo(listDragArea);
            // Example: a holder 600 wide gives (600 - 60) / 9 = 60, so the ten thumbnails sit at x
            // = 30, 90, … 570.
            sellCardThumbWidth = (selectCardHolder.width - 60) / (MAX_SELECT_NUM - 1);

            // Clears any earlier selection and holder objects before a selection carried in by the
            // parameter is applied.
            Reset();

            ToSellCardParameter param = this.Parameter.parameter as ToSellCardParameter;

            if (param != null && param.IdList != null && param.IdList.Count > 0)
            {
                // スクロールする前にvirtualCardを取得してくる
                GetVirtualCards();

                SetSelectCardByList(param.IdList);
            }

            // Run even with no parameter, so labels, holders and the sell button match an empty
            // selection.
            UpdateDisplay();


            // 交換所ボタンの位置調整
            this.manager.ui.SetRightBtnPosition(this._goExchangeButton.widget);

            // このページに他ページ戻るパラメータを入れたらイレギュラーな戻りになるので、差し替える
            if (param != null && param.returnParam != null)
            {
                this.manager.ui.backButton.ClickOverrideAction = () =>
                {

                    this.manager.SwitchDisplayBlack(this.manager.prevState, param.returnParam);

                };
            }
        }

        protected override void OnCardEnableComplete()
        {
            nothingLabelRoot.SetActive(virtualCards.Count == 0);
            
            // Scrolling is switched on once the list is built.
            listDragArea.ScrollEnable = true;
        }

        // 売却ボタン押下時の処理
        private void OnSellButton()
        {
            // Totals are computed at the moment of pressing; OnConfirm receives whether the coin
            // option was chosen, and SetEnableInputAction blocks this screen's input while the
            // window is open.
            _pointSelectWindow.OpenWindow(
                gameObject,
                CalcSellPrice(),
                CalcSellPoint(),
                OnConfirm,
                SetEnableInputAction
            );
        }

        // 売却確定
        private void OnConfirm(bool isPoint)
        {
            // 選択されたカードがない場合はスルー
            if ((selectCards == null) || (selectCards.Count == 0))
            {
                return;
            }

            var ids = new List<string>();
            // The amount comes from the option button the user chose, that is, the value it was
            // given when the window opened.
            var price = _pointSelectWindow.GetPrice(isPoint);

            foreach (var card in selectCards)
            {
                ids.Add(card.id);
            }

            DalnomexCommonWindowBase popup = null;

            // レアリティ３（プラチナ）以上だったら、確認をあけよう
            if (selectCards.Exists((UserCardInfo card) => card.masterCard.rarity >= RARITY_BORDER))
            {
                popup = CardSellConfirmWindow.Create(gameObject, selectCards, price, isPoint);
            }
            else
            {
                popup = CardSellWindow.Create(gameObject, selectCards.Count, price, isPoint);
            }

            // ポップアップにキャンセルとOKを追加
            var buttonEnable = true;
            popup.AddWindowButton(
                DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL,
                () =>
                {
                    if (buttonEnable == false)
                    {
                        return;
                    }
                    // Disables both buttons before acting, guarding against double taps during
                    // closing or while the request is running.
                    popup.ButtonEnabled = buttonEnable = false;

                    // Scrolling was locked before popup.Open below; cancel unlocks it.
                    listDragArea.ScrollEnable = true;
                    popup.Close();
                });

            // The OK button is placed using the popup's base sprite as its frame, on the right of
            // the cancel button.
            var buttonFrame = popup.baseSprite.cachedTransform;

            DalnomexWindowButton okButton = DalnomexWindowButton.CreateWindowButton(popup.gameObject);
            okButton.playSEType = DalnomexButtonBase.ButtonSEType.OK;
            okButton.SetButtonColor(DalnomexWindowButton.ButtonColor.ORANGE);
            okButton.Setup(buttonFrame, DalnomexWindowButton.ButtonSide.DOUBLE_RIGHT, Localize.Get("ui.popup.ok"), () =>
            {
                if (buttonEnable == false)
                {
                    return;
                }
                popup.ButtonEnabled = buttonEnable = false;

                // ids was captured before the popup opened, so the request sends the selection as
                // it was confirmed.
                StartCoroutine(ExecuteSell(ids, price, isPoint, popup));
            });

            if (popup is CardSellConfirmWindow)
            {
                CardSellConfirmWindow confirmWindow = popup as CardSellConfirmWindow;

                // The detailed confirm window is handed the OK button so it can control that
                // button itself.
                confirmWindow.SetOKButton(okButton);
            }

            listDragArea.ScrollEnable = false;
            // Closing the selection window also calls its input callback with true before this
            // popup opens.
            _pointSelectWindow.CloseWindow();
            popup.Open();
        }

        private IEnumerator ExecuteSell(List<string> ids, int price, bool isPoint, DalnomexCommonWindowBase popup)
        {
            // The callback counts any non-null response as success.
            var conn = new CardSellConnection(ids, price, (dto) =>
            {
                return dto != null;
            }, isPoint);

            // 通信開始
            yield return conn;

            // 一時停止を解除
            listDragArea.ScrollEnable = true;

            // On failure only the confirm popup closes; the selection and list stay as they were
            // so the user can try again.
            if (conn.IsSuccess == false)
            {
                popup.Close();
                yield break;
            }

            // isPoint chooses the coin wording, otherwise Luna; e.g. a price of 500 with isPoint
            // false yields "500" followed by the Luna text.
            var priceKeyword = Localize.Get(!isPoint ? "reward.point.luna" : "reward.point.alternacoin");
            var priceText = price.ToString() + priceKeyword;

            var compPopup = DalnomexCommonWindowBase.CreateCommonWindow(gameObject);

            compPopup.SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S)
                .SetTitle(Localize.Get("home.card_sell.complete.title"))
                .SetMessage(Localize.Get("home.card_sell.complete.message", priceText), Color.white)
                .AddWindowButton(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, () =>
                {
                    compPopup.ButtonEnabled = false;

                    // 実行済みのクリーンアップ
                    Reset();

                    // リストを再描画
                    StartCoroutine(SetCardList(true));

                    UpdateDisplay();

                    compPopup.Close();

                    // The confirm popup stays open behind the completion popup and is closed only
                    // here.
                    if (popup != null)
                    {
                        popup.Close();
                    }
                });

            compPopup.Open();
        }

        protected override void OnCardDisableComplete()
        {
            Reset();

            if (deckMainCards != null)
            {
                deckMainCards.Clear();
            }

            if (deckSubCards != null)
            {
                deckSubCards.Clear();
            }

            listDragArea.ListClear();
        }

        private int FindCell(CardThumbVirtualCell cell)
        {
            // Returns the position in selectCards or -1; ClickCard uses the index to remove the
            // card without a second search.
            int index = selectCards.FindIndex((UserCardInfo card) =>
            {
                return cell.userCard.id == card.id;
            });

            return index;
        }

        #region カードをタップした時の処理関連
        /// <summary>
        /// Toggles a card in or out of the selection. It repeats the deck and lock checks made by
        /// SetCardOverray, so such cards are ignored even if a tap reaches this method.
        /// </summary>
        public override void ClickCard(CardThumbVirtualCell cell)
        {
            // デッキに含まれているカードだったら、反応しない
            if (deckSubCards.Contains(cell.userCard.id)
                || deckMainCards.Contains(cell.userCard.id))
            {
                return;
            }

            // 売却不可カードだったら、反応しない
            if (cell.userCard.locked
                || cell.userCard.masterCard.isEndContentCard)
            {
                return;
            }

            // Stays NONE when the card is being deselected.
            ThumbOverray overray = ThumbOverray.NONE;

            int found = FindCell(cell);
            if (found < 0)
            {
                // 最大数の場合は反応しないようにする
                if (selectCards.Count >= MAX_SELECT_NUM)
                {
                    return;
                }
                overray = ThumbOverray.SELECT;
                selectCards.Add(cell.userCard);
            }
            else
            {
                selectCards.RemoveAt(found);
            }

            cell.overray = overray;
            cell.isOverrayMask = (overray == ThumbOverray.SELECT);
            // Only the changed cell is redrawn, not the whole list.
            listDragArea.UpdateRealCell(cell.Index);

            SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);

            UpdateDisplay();
        }

        public override void LongPressCard(CardThumbVirtualCell cell)
        {
            if (cell.userCard != null)
            {
                // カード詳細ページへ
                ToCardDetailParameter param = new ToCardDetailParameter(CardDetailModuleParameter.CreateUserCardParam(cell.userCard));

                // Stores the selected ids and the current scroll position so that coming back from
                // the detail screen restores both.
                ToSellCardParameter sellParam = new ToSellCardParameter(selectCards, ScrollPosition);
                param.returnParam = sellParam;

                manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.CARD_DETAIL, param);
                SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.MOVE);
            }
        }
        #endregion

        /// <summary>
        /// 選択状態をリセット
        /// </summary>
        private void Reset()
        {
            // 所持カード数を更新
            haveCardLabel.text = DalnomexDataManager.GetUser().GetUserCardsCount() + "/" + DalnomexDataManager.GetUser().cardLimit;

            // 画像表示用のオブジェクトたちを削除
            if (holderCards != null)
            {
                for (int i = 0; i < holderCards.Count; ++i)
                {
                    Destroy(holderCards[i].gameObject);
                }
            }
            deckMainCards.Clear();
            deckSubCards.Clear();
            holderCards.Clear();
            selectCards.Clear();

            // Stops the fade loop; UpdateDisplay starts it again when nothing is selected.
            InactiveSelectAnnounce();
        }

        /// <summary>
        /// ラベルを現在の選択状態から反映します。
        /// </summary>
        private void UpdateDisplay()
        {
            // A zero total shows the placeholder instead of a number, which covers both an empty
            // selection and cards whose rarity has no price.
            int price = CalcSellPrice();

            // 変換なし
            if (price == 0)
                gainLunaLabel.text = NON_TEXT;
            else
                gainLunaLabel.text = Utility.ConvertLunaText(CalcSellPrice());

            var point = CalcSellPoint();

            if (point.Item1 == 0)
                gainCoinLabel.text = NON_TEXT;
            else
                gainCoinLabel.text = Utility.ConvertLunaText(point.Item1);

            // 現在のセット枚数
            selectNumLabel.text = selectCards.Count + "/" + MAX_SELECT_NUM;

            int i = 0;
            // i carries over to the second loop, which hides every holder past the selection.
            // Example: going from 3 selected to 1 updates holder 0 and hides holders 1 and 2.
            for (; i < selectCards.Count; ++i)
            {
                if (i + 1 > holderCards.Count)
                {
                    // A new holder is made only when there are more selected cards than existing
                    // holders.
                    GameObject cardHolder = new GameObject("SellCard" + i);
                    cardHolder.layer = gameObject.layer;

                    SellCardContent holder = cardHolder.AddComponent<SellCardContent>();
                    holder.MoveParentWithLocalTransform(selectCardHolder.gameObject);

                    holder.UpdateCard(selectCards[i]);
                    
                    holder.transform.localPosition = new Vector3(30 + sellCardThumbWidth * i, 0, 0);
                    // Depth rises with the index (8, 13, 18, …), so each thumbnail draws above the
                    // one to its left.
                    holder.thumb.SetDepth(3 + (i + 1) * 5);

                    holderCards.Add(holder);
                }
                else
                {
                    holderCards[i].gameObject.SetActive(true);
                    // UpdateCard returns early when the holder already shows this card id.
                    holderCards[i].UpdateCard(selectCards[i]);
                }
            }

            for (; i < holderCards.Count; ++i)
            {
                holderCards[i].gameObject.SetActive(false);
            }

            // 選択しているカードがある時だけ選択ボタンを光らす
            if (selectCards.Count > 0)
            {
                InactiveSelectAnnounce();
                sellButton.enabledCollider = true;
                sellButton.widget.alpha = 1.0f;
            }
            else
            {
                ActiveSelectAnnounce();
                sellButton.enabledCollider = false;
                // With nothing selected the sell button is dimmed and cannot be pressed, so
                // OnConfirm is reached with an empty list only through other calls, which its own
                // check handles.
                sellButton.widget.alpha = 0.3f;
            }
        }

        /// <summary>
        /// テキストをアクティブにします
        /// </summary>
        private void ActiveSelectAnnounce()
        {
            if (_seq != null)
                return;

            selectAnnounce.gameObject.SetActive(true);

            _seq = DalnomexCommonAnimation.LoopFadeAnim(selectAnnounce);
            _seq.Play();
        }

        /// <summary>
        /// テキストを非アクティブにします
        /// </summary>
        private void InactiveSelectAnnounce()
        {
            if (_seq == null)
                return;

            // The sequence is killed without completing it, then dropped so that
            // ActiveSelectAnnounce can build a fresh one.
            _seq.Kill(false);
            _seq = null;
            selectAnnounce.gameObject.SetActive(false);
        }

        /// <summary>
        /// 現在の売却の価値を計算
        /// </summary>
        /// <returns></returns>
        private int CalcSellPrice()
        {
            // 売却の価値
            int value = 0;

            foreach (var card in selectCards)
            {
                // レアリティによって変更
                int initial = 0;
                int rate = 0;

                // Rarities other than 1 to 4 leave initial and rate at zero, so those cards add
                // nothing.
                switch (card.masterCard.rarity)
                {
                    case 1:
                        initial = GameDefine.CARD_PRICE_COEFFICIENT_1_INITIAL;
                        rate = GameDefine.CARD_PRICE_COEFFICIENT_1_RATE;
                        break;
                    case 2:
                        initial = GameDefine.CARD_PRICE_COEFFICIENT_2_INITIAL;
                        rate = GameDefine.CARD_PRICE_COEFFICIENT_2_RATE;
                        break;
                    case 3:
                        initial = GameDefine.CARD_PRICE_COEFFICIENT_3_INITIAL;
                        rate = GameDefine.CARD_PRICE_COEFFICIENT_3_RATE;
                        break;
                    case 4:
                        initial = GameDefine.CARD_PRICE_COEFFICIENT_4_INITIAL;
                        rate = GameDefine.CARD_PRICE_COEFFICIENT_4_RATE;
                        break;
                }

                // 追加分の値
                int add = (card.level - 1) * rate;

                // 価値を足す
                value += initial + add;
            }

            return value;
        }

        /// <summary>
        /// Item1 is the sum of the cards' sell points; Item2 is true if any selected card has a
        /// sell point of zero. An empty selection gives (0, false).
        /// </summary>
        private Tuple<int, bool> CalcSellPoint()
        {
            var sold = false;
            var point = 0;

            foreach (var card in selectCards)
            {
                point += card.masterCard.sellPoint;

                if (card.masterCard.sellPoint == 0)
                    sold = true;
            }

            return new Tuple<int, bool>(point, sold);
        }

        /// <summary>
        /// Rebuilds the selection from saved ids against the current userCards, in the saved order.
        /// Ids that no longer match, or whose card is now locked or end-content, are dropped.
        /// </summary>
        private void SetSelectCardByList(List<string> oldList)
        {
            // 有効な場所を保存
            foreach (var card_id in oldList)
            {
                foreach (var card_data in userCards)
                {
                    if ((card_data.id == card_id)
                        && (!card_data.masterCard.isEndContentCard)
                        && (!card_data.locked))
                    {
                        selectCards.Add(card_data);
                        // Stops at the first match, so each saved id adds at most one card.
                        break;
                    }
                }
            }
        }

        private void GoExchangeDisplay()
        {
            this.manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.EXCHANGE_TOP);
        }
    }

    /// <summary>
    /// One thumbnail in the holder row below the list, tied to a single selected card.
    /// </summary>
    public class SellCardContent : MonoBehaviourExtend
    {
        public DalnomexThumbnailController thumb { get; private set; }

        public UserCardInfo card { get; private set; }

        public void UpdateCard(UserCardInfo card)
        {
            // 全く同じカードだったら、何もせず終わり
            if ((this.card != null)
                && (this.card.id == card.id))
            {
                return;
            }

            // サムネイルを生成
            if (thumb == null)
            {
                // The thumbnail is created once on the first update and reused for later cards.
                thumb = DalnomexThumbnailController.Create(gameObject, DalnomexThumbnailController.ThumbSize.SIZE_S);
            }

            thumb.UpdateCard(card.masterCard);

            // Stored last, so the early-return check compares against the card that is actually
            // shown.
            this.card = card;
        }
    }

    // カード売却用のパラメータ
    public class ToSellCardParameter : CardBaseParameter
    {
        /// <summary>
        /// Stays null when built from the parameterless constructor or from a null list; callers
        /// check IdList for null.
        /// </summary>
        private List<string> _idList;

        // カード詳細に切り替わる際に渡す情報
        public IDisplayChangeParameter returnParam = null;

        public ToSellCardParameter(List<UserCardInfo> selectCards, float position = 0)
            : base(position)
        {
            if (selectCards == null)
            {
                return;
            }

            _idList = new List<string>();
            foreach (var card in selectCards)
            {
                _idList.Add(card.id);
            }
        }

        public ToSellCardParameter()
            : base(0)
        {

        }

        public List<string> IdList { get { return _idList; } }

    }
}
