/*
 * Base screen logic for an exchange list. On enable it checks the date and reads the
 * ExchangeParameter handed to the scene. It indexes the master exchange items by id, fetches the
 * current exchange list from the server when the parameter lacks one, and passes the resulting
 * virtual cells to ExchangeItemView. _param and _exchangeItemsDic are shared state: SetItemsDic
 * must run before GetItemVirtualCells, which drops any list entry missing from the dictionary.
 * After a successful exchange the view calls back with a new list, which replaces the one in
 * _param and redraws the cells.
 */
using System.Collections.Generic;
using System.Collections;
using Network;
using Dalnomex;
using UnityEngine;

namespace Home {
    public class ExchangeItemDisplayBase : HomeDisplayBase {
        /// <summary>
        /// 交換画面で使われる各パーツの配置操作を行うクラスへの参照.
        /// </summary> 
        [SerializeField] protected ExchangeItemView _exchangeItemView = null;

        /// <summary>
        /// 交換用のマスタデータ.
        /// </summary> 
        protected Dictionary<string, ExchangeItemsInfo> _exchangeItemsDic = null;

        /// <summary>
        /// 交換画面遷移時に受け取るパラメータ.
        /// </summary>
        protected ExchangeParameter _param = null;

        /// <summary>
        /// 交換アイテムリストが持つ交換タイプ.
        /// </summary>
        protected GameEnum.ExchangeType _exchangeType;

        /// <summary>
        /// 交換ウィンドウにログイン時渡される交換申請履歴が保持するリストが無いアイテム一覧.
        /// </summary>
        protected List<string> _hasLimitItemList = null;

        /// <summary>
        /// Scrolling is toggled on the view's drag area; when the view has no drag area the request
        /// is ignored.
        /// </summary>
        public override void SetEnableInputAction(bool enable) {
            if (_exchangeItemView.listDragArea == null) {
                return;
            }
            _exchangeItemView.listDragArea.ScrollEnable = enable;
        }

        //
        // ここから下protected
        //

        /// <summary>
        /// 交換リスト画面を開いた時に一番初めに処理する.
        /// サーバからシーン内共有パラメータに登録された交換リストを読み込み、表示に使用するViewにその情報を渡す.
        /// </summary>
        protected IEnumerator OnHomeEnableStartSetUp() {
            // 日付のチェック
            if (!DalnomexErrorUtility.TryCheckChangeDate()) yield break;

            // When the scene parameter is not an ExchangeParameter, or it carries no master
            // exchange items, the coroutine skips all setup and the view stays as it was.
            _param = Parameter.parameter as ExchangeParameter;
            if (_param != null && _param.ExchangeInfo.exchangeItems != null) {
                SetItemsDic(_param.ExchangeInfo.exchangeItems);

                // The list may already be in the parameter; only when it is null is it fetched,
                // and the coroutine waits for the request to finish before building cells.
                if (_param.ExchangeListInfo == null) {
                    yield return StartCoroutine(GetExchangeItemList());
                }
                // The success callback has to be registered before SetView, because the view
                // copies it into each real cell while creating them.
                _exchangeItemView.SetOnExchangeSuccessAction(OnExchangeSuccessAction);

                // Waits until the next frame before filling the view.
                yield return 0;
                _exchangeItemView.SetView(GetItemVirtualCells());
            }
            yield return 0;
        }

        /// <summary>
        /// オーバーライド子クラスで食わせて見せる部分をオーバーライドして使ってください<br />
        /// この画面を開く前に状態を変更しておいてください
        /// </summary>
        protected override void OnHomeEnableComplete() {
            string exchangeListStateLocalize = GetStateTitleLocalize();
            if (exchangeListStateLocalize != string.Empty) {
                this.manager.ui.title.ChangeTitle(exchangeListStateLocalize, true);
            }else{
                this.manager.ui.title.DisableTitle();
            }
        }

        /// <summary>
        /// テーブルデータをDictionaryに変換して保持しておく.
        /// </summary>
        /// <param name="list"></param>
        protected void SetItemsDic(System.Collections.ObjectModel.ReadOnlyCollection<ExchangeItemsInfo> list) {
            // A new dictionary is built on each call. When two master rows share an
            // exchangeItemId, the first one is kept and later ones are only logged, so lookups by
            // id stay unique.
            _exchangeItemsDic = new Dictionary<string, ExchangeItemsInfo>();
            foreach (var item in list) {
                if (!_exchangeItemsDic.ContainsKey(item.exchangeItemId)) {
                    _exchangeItemsDic.Add(item.exchangeItemId, item);
                } else {
                    // ここのエラーは日付の入力ミスか何か、マスタ側に原因があると思われるので
                    //ログを吐いておく.ゲームの進行は行う
                    Debug.LogError("Exchange Master Error : overlap exchange item id");
                }
            }
        }

        /// <summary>
        /// 交換成功後の処理する.
        /// </summary>
        /// <param name="list"></param>
        protected virtual void OnExchangeSuccessAction(List<ExchangeListInfo> list) {
            // The list returned after an exchange replaces the stored one, so stock and limit
            // figures in the redrawn cells come from it.
            _param.ExchangeListInfo = list;
            _exchangeItemView.SetView(GetItemVirtualCells());
        }

        /// <summary>
        /// 交換一覧情報を元に表示個所を0から始まるindex番号付きでアイテム一覧に通して、表示サイズによって効率化したCell型配列に格納する.
        /// </summary>
        protected List<TalsaRa.ListVirtualCellBase> GetItemVirtualCells() {
            List<TalsaRa.ListVirtualCellBase> _cellCardList = new List<TalsaRa.ListVirtualCellBase>();
            if (_param != null && _param.ExchangeListInfo != null) {
                // count only advances for entries found in the master dictionary, so cell indices
                // stay contiguous: entries A, B (no master row), C give cells with indices 0 and
                // 1.
                int count = 0;
                foreach (var item in _param.ExchangeListInfo) {
                    ExchangeItemsInfo itemInfo = null;
                    _exchangeItemsDic.TryGetValue(item.exchangeItemId, out itemInfo);
                    if (itemInfo != null) {
                        _cellCardList.Add(new ExchangeItemListVirtualCell(count, item, itemInfo, _param.ExchangeInfo.exchangeId, _param.ExchangeInfo.detail.exchangeType, ShowCardDetail));
                        count += 1;
                    } else {
                        Debug.LogError("Exchange Master Error : master data doesnt contain exchange item id " + item.exchangeItemId);
                    }
                }
            }
            return _cellCardList;
        }

        /// <summary>
        /// ログイン時渡される交換一覧取得APIで配信されているデータを再取得する.
        /// </summary>
        private IEnumerator GetExchangeItemList() {
            // The callback returns false for a null response and true otherwise; it keeps only the
            // event whose exchange_id matches the current exchange and stops at the first match.
            var connection = new ExchangeGetCurrentItemListConnection(
                (Dalnomex.Api.ExchangeGetCurrentItemListResponseDto dto) => {
                    if (dto == null) return false;

                    // exchangeのIDを基に対象のリストを抜粋する.
                    if (dto.event_list != null) {
                        foreach (var exchangeList in dto.event_list) {
                            if (exchangeList.exchange_id == _param.ExchangeInfo.exchangeId) {
                                var itemList = new List<ExchangeListInfo>();
                                foreach (var item in exchangeList.list) {
                                    itemList.Add(new ExchangeListInfo(item));
                                    // A non-negative daily or monthly stock marks a limited item;
                                    // once any item in the list is limited, hasLimitItem becomes
                                    // true and is not cleared here.
                                    if (item.daily_stock >= 0 || item.monthly_stock >= 0) {
                                        if (!_param.hasLimitItem) {
                                            _param.hasLimitItem = true;
                                        }
                                    }
                                }
                                // If no event matches, ExchangeListInfo stays null and
                                // GetItemVirtualCells returns an empty list, which the view shows
                                // as its empty notice.
                                _param.ExchangeListInfo = itemList;
                                break;
                            }
                        }
                    }
                    return true;
                });
            // Yielding the connection lets the caller's StartCoroutine wait for the request.
            yield return connection;
        }

        /// <summary>
        /// ヘッダーの状態表示用に、受け取った交換タイプ分岐してローカライズ済文を返す.
        /// </summary>
        private string GetStateTitleLocalize() {
            // Types without a case here give an empty string, which OnHomeEnableComplete takes as
            // the signal to hide the title.
            switch (_exchangeType) {
                case GameEnum.ExchangeType.LUNA:
                    return Localize.Get("ui.header_title.exchange_luna");
                case GameEnum.ExchangeType.SELL_POINT:
                    return Localize.Get("ui.header_title.exchange_coin");
                case GameEnum.ExchangeType.EVENT:
                    return Localize.Get("ui.header_title.exchange_event");
                case GameEnum.ExchangeType.ITEM:
                    return Localize.Get("ui.header_title.exchange_ticket");
                case GameEnum.ExchangeType.EC:
                    return Localize.Get("ui.header_title.exchange_ec");
            }
            return string.Empty;
        }

        /// <summary>
        /// 選択されたカードの詳細画面を表示する.
        /// </summary>
        public void ShowCardDetail(CardInfo cardInfo) {
            bool isAlbumDetail = false;
            // The card detail screen is opened as an album card. returnParam carries a fresh
            // ExchangeParameter built from the master exchange info for the same exchangeId, with
            // type ITEM, for the screen to come back to.
            var param = new Card.ToCardDetailParameter(CardDetail.CardDetailModuleParameter.CreateAlbumCardParam(cardInfo));
            var exchangeInfo = DalnomexDataManager.GetMaster().GetExchangeInfo(_param.ExchangeInfo.exchangeId);
            param.returnParam = new ExchangeParameter(exchangeInfo, null, GameEnum.ExchangeType.ITEM, false);
            manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.CARD_DETAIL, param, null, isAlbumDetail);
        }
    }
}
