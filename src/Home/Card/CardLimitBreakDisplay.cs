/*
 * Screen for choosing a card to limit-break. The card list comes from CardDisplayBase. Tapping a
 * card toggles it as the base, which is passed to uiController to show costs, and every
 * thumbnail's overlay is then recomputed so that ineligible cards are masked and the base is
 * marked. The button works only when the screen is not busy and uiController reports both items
 * and luna as ENOUGH. It then sends CardLimitBreakConnection, reads the updated card and switches
 * to CardLimitBreakAnimationDisplay with a parameter for the way back. That parameter restores the
 * base card on the next enable and decides where the back button leads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using TalsaRa;
using Network;
using Home.CardDetail;
using Dalnomex.Api;

namespace Home.Card
{
    public class CardLimitBreakDisplay : CardDisplayBase
    {

        #region member

        /// <summary>
        /// Shows the requirements for the base card and reports itemStatus and lunaStatus, which
        /// gate the limit-break button.
        /// </summary>
        [SerializeField]
        CardLimitBreakUIController uiController;
        [SerializeField] UIWidget listTopBorder;
        [SerializeField] UIWidget listBottomBorder;
        [SerializeField] private DalnomexButtonBase limitBreakButton;
        /// <summary>
        /// Parameter this screen was entered with. Its returnParam and fromState are copied into
        /// every parameter built for leaving, so the route back survives trips to card detail and
        /// to the animation.
        /// </summary>
        private CardLimitBreakParameter cardLBParameter;
        UserCardInfo baseCard;

        /// <summary>
        /// Card ids in the main and sub decks, collected in SetCardListTask and used to choose deck
        /// overlays.
        /// </summary>
        List<string> deckMainCards;
        List<string> deckSubCards;

        /// <summary>
        /// Starts true so the button does nothing until the list and enable steps have finished.
        /// </summary>
        bool _busy = true;

        #endregion

        #region property
        private bool isSetBase
        {
            get
            {
                return baseCard != null;
            }
        }
        #endregion

        #region Base implements

        public override void OnStart()
        {
            this.RegisterScene(HomeSceneManager.DisplayState.CARD_LIMITBREAK);
            this.limitBreakButton.onClick = this.OnLimitBreakButton;
            this.nothingLabelRoot.transform.localPosition = new Vector3(0, this.listDragArea.ViewRect.center.y, 0);
            this.SetActive(false);
        }

        protected override HomeSceneManager.DisplayState GetDisplayState()
        {
            return HomeSceneManager.DisplayState.CARD_LIMITBREAK;
        }


        protected override IEnumerator OnCardEnableStartCoroutine()
        {
            yield return null;
            // The top margin is the gap from the top half-height down to the top border, plus 20:
            // with a half height of 568 and the border at y 400, it is 188.
            float topArea = ScreenManager.ScreenHalfSize.y - listTopBorder.transform.localPosition.y;
            ListAreaSizeChanger sizeChanger = new ListAreaSizeChanger(
                Math.Abs(topArea + 20), // 上
                Math.Abs(listBottomBorder.topAnchor.absolute + 20), // 下
                29.0f, // 右
                29.0f // 左
            );
            sizeChanger.SetClipMargin(35).ApplyTo(this.listDragArea);

            this.uiController.Initialize();

            
            // On return from the animation, baseCard still holds the card chosen before the switch
            // because disabling does not clear it. Its id is looked up again to get the card with
            // the raised phase.
            var isFromLBAnimation = Parameter.fromDisplayType == typeof(CardLimitBreakAnimationDisplay);
            cardLBParameter = Parameter.parameter as CardLimitBreakParameter;
            if ((cardLBParameter != null && !string.IsNullOrEmpty(cardLBParameter.id)) || isFromLBAnimation) {
                GetVirtualCards();
                string targetId = !isFromLBAnimation ? cardLBParameter.id : baseCard.id;
                var userCard = DalnomexDataManager.GetUser().GetUserCard(targetId);
                // Only cards below PHASE2 that are not end-content cards can become the base; for
                // any other id nothing is selected.
                if(userCard != null && userCard.phase != (int)ConstCommon.USER_CARD_PHASE.PHASE2 && !userCard.masterCard.isEndContentCard) {
                    this.baseCard = userCard;
                    this.uiController.SetUp(this.baseCard);
                }
                else {
                  //限界突破できないカード
                    this.baseCard = null;
                    this.uiController.SetUp();
                }
            } else {
                this.baseCard = null;
                this.uiController.SetUp();
            }
        }

        protected override void OnCardEnableComplete()
        {
            nothingLabelRoot.SetActive(virtualCards.Count == 0);
            SetBusy(false);
            // Scrolling stays off until the tutorial popup's callback runs.
            this.listDragArea.ScrollEnable = false;
            manager.popupTutorialController.Show(PopupTutorialType.CARD_LIMITBREAK, () => {
                this.listDragArea.ScrollEnable = true;
            });
            SetBackButtonAction();
        }


        protected override void OnCardDisableComplete()
        {
            if (this.deckMainCards != null) this.deckMainCards.Clear();
            if (this.deckSubCards != null) this.deckSubCards.Clear();
            this.uiController.DisableTask();
            this.listDragArea.ListClear();
            this.deckMainCards.Clear();
            this.deckSubCards.Clear();
        }

        /// <summary>
        /// Deck ids are collected only when the list is missing or empty; the Clear calls on
        /// disable make each showing collect them again.
        /// </summary>
        protected override void SetCardListTask()
        {
            if (this.deckMainCards == null || this.deckMainCards.Count == 0)
            {
                var tuple = CardDisplayUtil.CollectDeckCardIds();
                this.deckMainCards = tuple.Item1;
                this.deckSubCards = tuple.Item2;
            }

            this.SetCardMask(true);
            nothingLabelRoot.SetActive(virtualCards.Count == 0);
        }

        #endregion

        #region Card mask set

        /// <summary>
        /// Recomputes each thumbnail's overlay; when update is set, only the cells whose overlay or
        /// mask actually changed are redrawn.
        /// </summary>
        private void SetCardMask(bool update = false)
        {
            this.virtualCards.ForEach(cell =>
            {
                if(cell != null && cell is CardThumbVirtualCell) {
                    var virtualCard = (cell as CardThumbVirtualCell);
                    var originalOverray = virtualCard.overray;
                    var isOverrayMask = virtualCard.isOverrayMask;

                    SetCardOverray(virtualCard);

                    //見た目が切り替わるものだけ更新をかける
                    if (update && (originalOverray != virtualCard.overray || 
                                   isOverrayMask != virtualCard.isOverrayMask))
                    {
                        listDragArea.UpdateRealCell(cell.Index);
                    }
                }
            });
        }

        /// <summary>
        /// Checks run in priority order: end-content card, then PHASE2, then the current base, then
        /// any other card. The first two are masked and lose their collider. The base is masked
        /// with a deck-aware base overlay. Other cards are unmasked and flagged only when they are
        /// in a deck, with main taking precedence over sub.
        /// </summary>
        private void SetCardOverray(CardThumbVirtualCell virtualCard)
        {

            UserCardInfo card = virtualCard.userCard;

            //EndConetnCard選択不可
            if(card.masterCard.isEndContentCard) {
                virtualCard.overray = ThumbOverray.NONE;
                virtualCard.isColliderActive = false;
                virtualCard.isOverrayMask = true;
            }
            //最大段階
            else if (card.phase == (int)ConstCommon.USER_CARD_PHASE.PHASE2)
            {
                virtualCard.overray = ThumbOverray.MAX_PHASE;
                virtualCard.isColliderActive = false;
                virtualCard.isOverrayMask = true;
            }
            //なってる
            else if (this.isSetBase && this.baseCard.id == card.id)
            {
                if (deckMainCards.Contains(card.id))
                    virtualCard.overray = ThumbOverray.POPUP_MAIN_BASE;
                else if (deckSubCards.Contains(card.id))
                    virtualCard.overray = ThumbOverray.POPUP_SUB_BASE;
                else
                    virtualCard.overray = ThumbOverray.BASE;

                virtualCard.isOverrayMask = true;
            }
            else
            {
                virtualCard.isOverrayMask = false;
                if (deckMainCards.Contains(card.id))
                    virtualCard.overray = ThumbOverray.POPUP_MAIN;
                else if (deckSubCards.Contains(card.id))
                    virtualCard.overray = ThumbOverray.POPUP_SUB;
                else
                    virtualCard.overray = ThumbOverray.NONE;
            }
        }

        #endregion

        #region Button action

        /// <summary>
        /// Tapping the current base clears it; tapping any other card makes that card the base.
        /// </summary>
        public override void ClickCard(CardThumbVirtualCell cell)
        {
            //ベースから外す
            if (this.baseCard != null && this.baseCard.id == cell.userCard.id)
                this.SetBaseCard(null);
            else
                this.SetBaseCard(cell.userCard);

            //決定音
            SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);
        }

        /// <summary>
        /// Does nothing when no base is set, so no sound plays.
        /// </summary>
        public void ClickBaseCard()
        {
            if (this.baseCard != null)
            {
                this.SetBaseCard(null);

                //決定音
                SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);

                SetBackButtonAction();
            }
        }

        /// <summary>
        /// Passing null clears the selection; the back button and every overlay are then updated to
        /// match.
        /// </summary>
        private void SetBaseCard(UserCardInfo cardInfo)
        {
            this.baseCard = cardInfo;

            if (cardInfo != null)
                this.uiController.SetUp(this.baseCard);
            else
                this.uiController.SetUp();

            SetBackButtonAction();

            this.SetCardMask(true);
        }

        public override void LongPressCard(CardThumbVirtualCell cell)
        {
            this.GotoCardDetail(cell.userCard);
        }

        public void LongPressBaseCard()
        {
            this.GotoCardDetail(baseCard);
        }

        private void GotoCardDetail(UserCardInfo cardInfo)
        {
            if(cardInfo != null)
            {
                //詳細に飛ぶ
                ToCardDetailParameter param = new ToCardDetailParameter(CardDetailModuleParameter.CreateUserCardParam(cardInfo));
                // The return parameter keeps the base card and scroll position so this screen can
                // restore them after card detail.
                CardLimitBreakParameter returnParam = new CardLimitBreakParameter(this.baseCard, this.ScrollPosition);
                if (cardLBParameter != null) {
                    returnParam.returnParam = cardLBParameter.returnParam;
                    returnParam.fromState = cardLBParameter.fromState;
                }
                // prevState is used only when no origin was carried in and the previous screen was
                // not the animation, so back never leads into the animation.
                if (!returnParam.fromState.HasValue && manager.prevState != HomeSceneManager.DisplayState.CARD_LIMITBREAK_ANIMATION) {
                    returnParam.fromState = manager.prevState;
                }
                param.returnParam = returnParam;
                this.manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.CARD_DETAIL, param);

                SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.MOVE);

            }
        }

        private void OnLimitBreakButton()
        {
            
            if(baseCard == null || _busy) return;

            //EndContentCardの場合は限界突破不可。
            if (this.baseCard.masterCard.isEndContentCard) return;

            //必要な個数が足りない
            if (this.uiController.itemStatus != CardLimitBreakUIController.CONDITION_STATUS.ENOUGH || this.uiController.lunaStatus != CardLimitBreakUIController.CONDITION_STATUS.ENOUGH)
            {
                return;
            }
            
            StartCoroutine(_OnLimitBreakButton());
        }

        IEnumerator _OnLimitBreakButton()
        {
            // Busy is never cleared here because the display switches away on both success and
            // failure.
            SetBusy(true);
            
            //演出用に保持しておく
            var beforePhase = this.baseCard.phase;
            var afterPhase = this.baseCard.phase + 1;
    
            //通信
            //CardLimitBreakもMissionチェック走る
            var conn = new CardLimitBreakConnection(this.baseCard.id,
                new CardLimitBreakConnection.ConnectionSuccess((dto,dto2) =>
                {
                    // The second result goes to missionHelper; the callback returns whether the
                    // first result is non-null.
                    this.missionHelper.UpdateCheckedMission(dto2);
                    return dto != null;
                })
            );
            yield return conn;

            if (!conn.IsSuccess)
            {
                // A failed call sends the player back to the title scene.
                DalnomexErrorUtility.ReturnToTitleScene();
                yield break;
            }

            var newCard = DalnomexDataManager.GetUser().GetUserCard(this.baseCard.id);

            //演出へ送る
            CardLimitBreakAnimationParameter param = new CardLimitBreakAnimationParameter(newCard,beforePhase, afterPhase); 
            // Carries the card id and scroll position so the list reopens with the same card
            // selected at the same place.
            CardLimitBreakParameter returnParam = new CardLimitBreakParameter(newCard, this.ScrollPosition);
            if (cardLBParameter != null) {
                returnParam.returnParam = cardLBParameter.returnParam;
                returnParam.fromState = cardLBParameter.fromState;
            }
            if (!returnParam.fromState.HasValue && manager.prevState != HomeSceneManager.DisplayState.CARD_LIMITBREAK_ANIMATION) {
                returnParam.fromState = manager.prevState;
            }
            returnParam.scrollPosition = ScrollPosition;
            returnParam.id = newCard.id;
            param.returnParam = returnParam;
                
            this.manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.CARD_LIMITBREAK_ANIMATION, param);
        }

        #endregion

        #region overray
        protected override void OnCardListStart()
        {
            SetBusy(true);
        }

        protected override void OnCardListComplete()
        {
            SetBusy(false);
        }

        /// <summary>
        /// Setting busy disables the button; clearing it enables the button only when both the item
        /// and luna requirements are ENOUGH.
        /// </summary>
        private void SetBusy(bool busy)
        {
            _busy = busy;
            if (busy) this.limitBreakButton.enabledCollider = false;
            else
            {
                var isLunaEnough = this.uiController.lunaStatus == CardLimitBreakUIController.CONDITION_STATUS.ENOUGH;
                var isItemEnough = this.uiController.itemStatus == CardLimitBreakUIController.CONDITION_STATUS.ENOUGH;
                this.limitBreakButton.enabledCollider = isItemEnough && isLunaEnough;
            }
        }

        /// <summary>
        /// Closes the materials window and opens the target with a quest-select parameter set to
        /// the DAILY event area list.
        /// </summary>
        public void SwitchDisplayByWindow(CardLBMaterialWindow window, HomeSceneManager.DisplayState target)
        {
            GameObject.Destroy(window.GetRootObject());
            Quest.QuestSelectParameter questParam = new Quest.QuestSelectParameter(Quest.SelectState.AREA, null);
            Quest.QuestSelectParameter targetParam = questParam.SetTargetAreaType(GameEnum.AreaType.EVENT, GameEnum.AreaEventDisplayType.DAILY);
            manager.SwitchDisplayBlack(target, targetParam);
        }

        /// <summary>
        /// Back first deselects the base card. With no base selected, it returns to the carried
        /// fromState, or to CARD_TOP, with the carried returnParam. Entered without a parameter,
        /// the screen clears the override so the default back behaviour applies.
        /// </summary>
        private void SetBackButtonAction() {
            if (this.baseCard != null) {
                manager.ui.backButton.ClickOverrideAction = delegate {
                    this.ClickBaseCard();

                };
            }
            else if(cardLBParameter != null) {
                manager.ui.backButton.ClickOverrideAction = delegate {
                    manager.SwitchDisplayBlack(cardLBParameter.fromState ?? HomeSceneManager.DisplayState.CARD_TOP, cardLBParameter.returnParam);
                };
            }
            else {
                manager.ui.backButton.ClickOverrideAction = null;
            }
        }

        #endregion
        
    }

    /// <summary>
    /// Parameter used to reopen the limit-break screen; id names the card to select and stays null
    /// when no card is given.
    /// </summary>
    public class CardLimitBreakParameter : CardBaseParameter
    {
        public string id;
        public CardLimitBreakParameter(UserCardInfo card,float position = 0f) : base(position)
        {
            if (card == null) return;
            this.id = card.id;
        }

        public IDisplayChangeParameter returnParam { get; set; }
        /// <summary>
        /// Display to return to from this screen; when null, the back button goes to CARD_TOP.
        /// </summary>
        public HomeSceneManager.DisplayState? fromState { get; set; }
        
    }
}
