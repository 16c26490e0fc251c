/*
 * Top menu of the exchange screens. On each enable, the coroutine locks the buttons and asks the
 * server whether the coin exchange has items with a daily or monthly limit, which decides the
 * warning. It lays the buttons out depending on whether an EC exchange exists in master data, and
 * builds a fade and slide sequence that re-enables the buttons when it finishes.
 * OnHomeEnableComplete plays that sequence. Each button click passes the matching ExchangeType to
 * another display through the manager.
 */
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using DG.Tweening;
using Dalnomex.Api;
using static DalnomexCommonAnimation;
using Network;
using UnityEngine;

namespace Home
{
    public class ExchangeTopDisplay : HomeDisplayBase {
        [SerializeField] private DalnomexButtonBase eventExchange;
        [SerializeField] private DalnomexButtonBase luna;
        [SerializeField] private DalnomexButtonBase coin;
        [SerializeField] private DalnomexButtonBase ticket;
        [SerializeField] private DalnomexButtonBase ec;

        [SerializeField] private UILabel eventBtnLabel; 

        [SerializeField] private UIWidget _warning;

        /// <summary>
        /// Written by CheckCoinLimitItem and read right after it finishes, so it reflects the
        /// latest response.
        /// </summary>
        private bool _hasLimitCoinItem;

        /// <summary>
        /// Built in the enable coroutine and played only in OnHomeEnableComplete; it stays null
        /// until the first enable.
        /// </summary>
        private Sequence animationSeq;

        public override void OnStart() {
            RegisterScene(HomeSceneManager.DisplayState.EXCHANGE_TOP);

            eventExchange.onClick = OnClickEventExchange;
            luna.onClick = OnClickLuna;
            coin.onClick = OnClickCoin;
            ticket.onClick = OnClickTicket;
            ec.onClick = OnClickEc;
            SetActive(false);
        }

        protected override IEnumerator OnHomeEnableStartCoroutine() {
            // The buttons stay without colliders until the sequence completes, so taps during the
            // entrance animation are not taken.
            SetButtonColloder(false);
            
            //交換可能なコインアイテムの有無チェック
            yield return StartCoroutine(CheckCoinLimitItem());
            //コインアイテムが交換可能かどうかを表示 
            _warning.gameObject.SetActive(_hasLimitCoinItem);

            //EC交換
            if (GetEcExchangeInfo() != null) {
                ec.gameObject.SetActive(true);
                // With the EC button shown, the other four buttons sit at y 149 and -5; without it
                // they sit at 77 and -77.
                eventExchange.transform.localPosition = new Vector3(eventExchange.transform.localPosition.x, 149, 0);
                luna.transform.localPosition = new Vector3(luna.transform.localPosition.x, 149, 0);
                coin.transform.localPosition = new Vector3(coin.transform.localPosition.x, -5, 0);
                ticket.transform.localPosition = new Vector3(ticket.transform.localPosition.x, -5, 0);
                
                eventBtnLabel.text = Localize.Get("exchange.title.event");
            }
            else {
                ec.gameObject.SetActive(false);
                eventExchange.transform.localPosition = new Vector3(eventExchange.transform.localPosition.x, 77, 0);
                luna.transform.localPosition = new Vector3(luna.transform.localPosition.x, 77, 0);
                coin.transform.localPosition = new Vector3(coin.transform.localPosition.x, -77, 0);
                ticket.transform.localPosition = new Vector3(ticket.transform.localPosition.x, -77, 0);
                
                eventBtnLabel.text = Localize.Get("exchange.title.event.ec");
            }

            //アニメーション生成
            animationSeq = CommonTransition.FadeSlideIn(new List<UIWidget>() {luna.widget, ticket.widget}, false)
                .Join(CommonTransition.FadeSlideIn(eventExchange.widget, SlideDirection.LEFT))
                .Join(CommonTransition.FadeSlideIn(coin.widget, SlideDirection.LEFT))
                .Join(CommonTransition.FadeSlideIn(ec.widget, SlideDirection.BOTTOM));

            // The warning joins the animation only when it is shown.
            if(_hasLimitCoinItem) {
                animationSeq.Join(CommonTransition.FadeIn(_warning));
            }

            animationSeq.OnComplete(() => {
                SetButtonColloder(true);
            });

            DalnomexAndroidBackKey.CreateKeyBindObjectHome(this.gameObject, this.manager, 90);

            yield break;
        }

        protected override IEnumerator OnHomeDisableStartCoroutine() {
            yield break;
        }

        /// <summary>
        /// Assigns the same value to all five buttons through chained assignment.
        /// </summary>
        private void SetButtonColloder(bool enable) {
            eventExchange.enabledCollider = 
            ec.enabledCollider = 
            ticket.enabledCollider =
            coin.enabledCollider = 
            luna.enabledCollider = enable;
        }

        protected override void OnHomeEnableComplete() {
            // Covers an enable-complete call that arrives before any sequence was built.
            if(animationSeq != null) animationSeq.Play();
        }
        
        public void OnClickEventExchange() {
            var param = new ExchangeDisplayParameter();
            param.exchangeType = GameEnum.ExchangeType.EVENT;
            manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.EXCHANGE_BANNERS, param);
        }

        public void OnClickLuna() {
            var param = new ExchangeDisplayParameter();
            param.exchangeType = GameEnum.ExchangeType.LUNA;
            manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.EXCHANGE, param);
        }
        
        public void OnClickCoin() {
            var param = new ExchangeDisplayParameter();
            param.exchangeType = GameEnum.ExchangeType.SELL_POINT;
            manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.EXCHANGE, param);
        }
        
        public void OnClickTicket() {
            var param = new ExchangeDisplayParameter();
            param.exchangeType = GameEnum.ExchangeType.ITEM;
            manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.EXCHANGE_BANNERS, param);
        }

        public void OnClickEc() {
            if(GetEcExchangeInfo() != null) {
                // Unlike the other buttons, EC goes straight to the item screen and passes the
                // exchange info itself.
                var param = new ExchangeParameter(GetEcExchangeInfo(), null, GameEnum.ExchangeType.EC);    
                manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.EXCHANGE_ITEM, param);
            }
        }

        /// <summary>
        /// Finds the first master entry whose detail type is SELL_POINT, then requests the current
        /// item lists. It sets _hasLimitCoinItem when any item in that exchange has a non-negative
        /// daily or monthly stock. The callback returns false when the response, its event list, or
        /// the matching item list is missing, and the flag stays false in those cases.
        /// </summary>
        private IEnumerator CheckCoinLimitItem() {
            _hasLimitCoinItem = false;
            List<ExchangeInfo> infoList = DalnomexDataManager.GetMaster().GetExchangeInfoList();
            ExchangeInfo coinExchangeInfo = null;
            // If no coin exchange exists, this is null and the callback skips the id comparison.
            coinExchangeInfo = infoList.Find((info) => {
                return info.detail != null && info.detail.exchangeType == GameEnum.ExchangeType.SELL_POINT;
            });

            var connection = new ExchangeGetCurrentItemListConnection((dto) => {
                if(dto == null || dto.event_list == null) {
                    return false;
                }else {
                    foreach(ExchangeGetCurrentItemListEventListResponseData data in dto.event_list) {
                        if(coinExchangeInfo != null && data.exchange_id == coinExchangeInfo.exchangeId) {
                            if(data.list == null) {
                                return false;
                            }else {
                                foreach(ExchangeGetCurrentItemListEventListListResponseData item in data.list) {
                                    if(item.daily_stock >= 0 || item.monthly_stock >= 0) {
                                        if(!_hasLimitCoinItem) {
                                            _hasLimitCoinItem = true;
                                            // break leaves only the inner item loop; the outer
                                            // loop over events keeps running.
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                return true;
            });
            // The enable coroutine waits on this whole coroutine before it reads
            // _hasLimitCoinItem.
            yield return connection;
        }

        /// <summary>
        /// Returns the first master entry whose detail type is EC, or null; null hides the EC
        /// button and makes OnClickEc do nothing.
        /// </summary>
        private ExchangeInfo GetEcExchangeInfo() {
            List<ExchangeInfo> infoList = DalnomexDataManager.GetMaster().GetExchangeInfoList();
            return infoList.Find((info) => {
                return info.detail != null && info.detail.exchangeType == GameEnum.ExchangeType.EC;
            });
        }
    }
    
    /// <summary>
    /// Carries only the exchange type to the EXCHANGE and EXCHANGE_BANNERS displays.
    /// </summary>
    public class ExchangeDisplayParameter : IDisplayChangeParameter {
        public GameEnum.ExchangeType exchangeType { get; set; }
    }
}
