/*
 * Runs the card list screen on top of CardDisplayBase: it sizes the list area from its border
 * anchors, marks each card thumbnail by whether that card sits in a deck, and opens the card
 * detail screen when a card is tapped or long pressed. Deck card IDs are collected once per
 * showing in SetCardListTask and dropped in OnCardDisableComplete, so the next showing reads them
 * again. Showing the screen also stores the access time for notifications and refreshes the owned
 * card count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TalsaRa;

namespace Home.Card
{
    /// <summary>
    /// カードリスト画面の制御を行う
    /// </summary>
    public class CardListDisplay : CardDisplayBase
    {
        [SerializeField]
        private UILabel haveMemberTitle;
        [SerializeField]
        private UILabel haveMemberValue;
        [SerializeField]
        private UISprite listTopBorder;
        [SerializeField]
        private UISprite listBottomBorder;

        /// <summary>
        /// Main and sub deck card IDs; null means they have not yet been collected for the current
        /// showing.
        /// </summary>
        private List<string> deckMainCards;
        private List<string> deckSubCards;

        public override void OnStart()
        {
            RegisterScene(HomeSceneManager.DisplayState.CARD_LIST);
            // Insets the list 20 units from each border's anchor.
            var areaChanger = new ListAreaSizeChanger(Mathf.Abs(listTopBorder.bottomAnchor.absolute - 20), Mathf.Abs(listBottomBorder.topAnchor.absolute + 20), 29, 29);
            areaChanger.SetClipMargin(35).ApplyTo(listDragArea);
            // 初期値を非表示
            SetActive(false);
        }

        protected override HomeSceneManager.DisplayState GetDisplayState()
        {
            return HomeSceneManager.DisplayState.CARD_LIST;
        }

        protected override void SetCardListTask()
        {
            // どのカードが自デッキに組み込まれているか取得する
            if (deckMainCards == null || deckSubCards == null) {
                // Collected only when either list is missing, so later refreshes during the same
                // showing reuse the same IDs.
                var deckCards = CardDisplayUtil.CollectDeckCardIds();
                deckMainCards = deckCards.Item1;
                deckSubCards = deckCards.Item2;
            }

            // どのカードがデッキに入っているか表示
            virtualCards.ForEach(cell =>
            {
                // Cells of any other type keep their current overlay.
                if (cell != null && cell is CardThumbVirtualCell)
                {
                    var thumbCell = cell as CardThumbVirtualCell;
                    SetCardOverray(thumbCell);
                }
            });
            // Shows the empty message when the list has no cells.
            nothingLabelRoot.SetActive(virtualCards.Count == 0);
        }

        /// <summary>
        /// カードのオーバーレイ設定を行う
        /// </summary>
        /// <param name="virtualCard"></param>
        private void SetCardOverray(CardThumbVirtualCell virtualCard)
        {
            var uCard = virtualCard.userCard;
            // The main deck wins: an ID that appears in both lists gets POPUP_MAIN.
            if (deckMainCards.Contains(uCard.id))
            {
                virtualCard.overray = ThumbOverray.POPUP_MAIN;
            } else if (deckSubCards.Contains(uCard.id))
            {
                virtualCard.overray = ThumbOverray.POPUP_SUB;
            } else
            {
                virtualCard.overray = ThumbOverray.NONE;
            }
        }

        protected override void OnCardEnableComplete()
        {
            nothingLabelRoot.SetActive(virtualCards.Count == 0);
            // ボイス再生
            TalsaRa.SoundManager.PlayAssetVoice(DalnomexDataManager.GetMaster().GetSituationVoice(GameEnum.VoiceSituationType.CARD_LIST));
    }

    protected override void OnCardEnableStart()
    {
        SetActive(true);
        // 通知表示用の時間更新
        LocalSettingData localSetting = DalnomexDataManager.GetLocalSetting();
        // Records when the list was last opened and marks local settings dirty so that they get
        // saved.
        localSetting.lastAccessCardList = DalnomexDataManager.GetTimeInfo().Now;
        MonoBehaviourExtendSingleton<CommonManager>.Instance.SetSaveSettingDirty(true);

        haveMemberValue.text = DalnomexDataManager.GetUser().GetUserCardsCount() + "/" + DalnomexDataManager.GetUser().cardLimit;
        }

        protected override void OnCardDisableComplete()
        {
            if (deckMainCards != null)
            {
                deckMainCards.Clear();
            }
            if (deckSubCards != null)
            {
                deckSubCards.Clear();
            }

            listDragArea.ListClear();

            // Set to null so that SetCardListTask collects the deck IDs again on the next showing.
            deckMainCards = null;
            deckSubCards = null;
        }

        public override void LongPressCard(CardThumbVirtualCell cell)
        {
            SwitchDetailDisplay(cell);
        }

        /// <summary>
        /// A tap and a long press both open the card detail screen.
        /// </summary>
        public override void ClickCard(CardThumbVirtualCell cell)
        {
            SwitchDetailDisplay(cell);
        }

        /// <summary>
        /// カード詳細に遷移する
        /// </summary>
        /// <param name="cell"></param>
        private void SwitchDetailDisplay(CardThumbVirtualCell cell) {
            // Cells without a user card do nothing and play no sound.
            if (cell.userCard != null) {
                CardBaseParameter baseParam = new CardBaseParameter(ScrollPosition);
                var param = new ToCardDetailParameter(Home.CardDetail.CardDetailModuleParameter.CreateUserCardParam(cell.userCard));
                // Passes the current scroll position to the detail screen as its return parameter.
                param.returnParam = baseParam;
                manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.CARD_DETAIL, param);

                // 決定音再生
                TalsaRa.SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);
            }
        }
    }
}
