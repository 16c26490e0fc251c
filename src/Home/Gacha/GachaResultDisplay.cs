/*
 * Shows the result of a gacha draw on the home screen and offers a redraw of the next gacha.
 * Several cards appear as a list and a single card appears in detail. The result arrives through
 * the display parameter. OnHomeEnableStartCoroutine builds the views while the panel is
 * transparent, and OnHomeEnableComplete picks the view and reveals it. PopUpWindow then shows the
 * new-item popup and a bonus popup in turn before the list animation starts and input is enabled.
 * Popup callbacks clear the _newItemView and _omakeView flags, which gate input through
 * SetEnableInputAction, and a finished redraw switches to the gacha animation display with the new
 * result.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using TalsaRa;
using Network;

namespace Home.Gacha
{
    //--------------------------------------------------
    // ガチャ結果
    //--------------------------------------------------

    /// <summary>
    /// ガチャ結果のビュー制御
    /// </summary>
    public class GachaResultDisplay : HomeDisplayBase
    {
        // ビュータイプ
        private enum ViewType
        {
            LIST_VIEW,      // リスト表示
            SINGLE_VIEW,    // 単体表示
        }

        /// <summary>
        /// Panel whose alpha is 0 while the views are built and 1 once the view has been chosen, so
        /// the half-built content is never visible.
        /// </summary>
        [SerializeField] private UIPanel _basePanel;
        [SerializeField] private RewardListContainer _listContainer;    // リスト表示部
        [SerializeField] private RewardViewContainer _cardContainer;    // 単体表示部
        [SerializeField] private UISprite _itemFullMessage;             // アイテムがいっぱいかどうかのメッセージ

        [SerializeField] private GachaFireButton _btnRedraw;    // リドローボタン
        [SerializeField] private GachaDrawController _drawCon;  // ガチャドロー

        [SerializeField] private GachaResultOmakeInfo _omakeInfo;   // おまけ情報表示

        /// <summary>
        /// Popup for newly obtained characters and dresses, added to this object in OnStart and
        /// reused on every visit.
        /// </summary>
        private NewItemGet _newItemPopup;

        /// <summary>
        /// Result of the current draw, read from the display parameter each time the display is
        /// enabled; the setup code indexes its first card, so it expects at least one.
        /// </summary>
        private Network.UserGachaResultInfo _resultInfo;

        /// <summary>
        /// Records which container is active; the back button reads it to step from single view
        /// back to the list.
        /// </summary>
        private ViewType _viewType;             // ビュータイプ

        /// <summary>
        /// Card detailed on enable when the draw returned a single card; set to the first card of
        /// the result.
        /// </summary>
        private string _selectedCardId;         // カードリスト選択中のカードID
        /// <summary>
        /// Combined input gate computed by SetEnableInputAction; false whenever either popup flag
        /// is set.
        /// </summary>
        private bool _isActionEnabled;          // UI入力が可能かどうか
        /// <summary>
        /// Set while the new-item popup is open and cleared by its close callback; PopUpWindow
        /// waits on it before moving on.
        /// </summary>
        private bool _newItemView;              // 新規アイテム表示中
        /// <summary>
        /// Set while a bonus reward list window is open and cleared by its close callback;
        /// PopUpWindow waits on it too.
        /// </summary>
        private bool _omakeView;                // おまけアイテム表示中

        // 現在選択中のガチャ情報
        private GachaDataHelper _gachaDataHelper;

        // 初期化 //
        public override void OnStart()
        {
            // 初期設定
            SetActive(false);

            // 画面情報登録
            RegisterScene(HomeSceneManager.DisplayState.GACHA_RESULT);

            // ポップアップ生成
            _newItemPopup = gameObject.WeakAddComponent<NewItemGet>();

            // Default only; OnHomeEnableComplete chooses the real view from the card count.
            _viewType = ViewType.SINGLE_VIEW;

            // リドローボタンのアクション
            _btnRedraw.ClickAction = _OnClickGachaDrawBtn;

            // ガチャドローアクション
            _drawCon.OnGachaDrawFinished = _OnGachaDrawFinished;
            // After a quartz purchase, the gacha list is fetched again so the redraw button shows
            // the updated slot status.
            _drawCon.OnBuyQuartzComplete = _OnChangeUserInfo;
            // A cancelled draw only turns input back on, which the redraw click had turned off.
            _drawCon.OnGachaDrawCancel = _OnCloseWindow;

            // 表示モード変更アクション
            _cardContainer.OnChangeCardView = _OnChangeCardView;
        }
        
        // 表示物のセットアップ //
        protected override IEnumerator OnHomeEnableStartCoroutine()
        {
            // Hidden here and revealed at the end of OnHomeEnableComplete, after the containers
            // and buttons are set.
            _basePanel.alpha = 0.0f;

            // DisplayParameterから値取得
            _InitDisplayParam();

            // Both popup flags start cleared; PopUpWindow sets them again only if it opens a
            // popup.
            _newItemView = false;
            _omakeView = false;

            // ガチャデータヘルパーはクリア
            _gachaDataHelper = null;

            // Index 0 expects at least one card; with a single card this is the card shown in
            // detail.
            _selectedCardId = _resultInfo.cards[0].cardId;
            bool isNewCard = _resultInfo.cards[0].isNewCard;

            // Several cards fill the list container and register the cell click handler; a single
            // card builds the detail view, and this coroutine waits for that setup to finish.
            if (_resultInfo.cards.Count > 1) {
                // リスト用のセットアップ
                _listContainer.SetupCardList(_resultInfo.cards, _OnClickCardCell);
            } else {
                // 詳細画面用のセットアップ
                yield return StartCoroutine(_cardContainer.SetupCardDetail(_selectedCardId, isNewCard));
            }

            // リドローボタンのセットアップ
            if (_resultInfo.nextGacha != null) {
                // The redraw button gets the next gacha's info only when there is one;
                // OnHomeEnableComplete hides the button otherwise.
                _btnRedraw.SetGachaButtonInfo(_resultInfo.nextGacha, true);
            }

            // おまけ情報のセットアップ
            _SetOmakeInfo();
        }

        // 表示完了 //
        protected override void OnHomeEnableComplete()
        {
            // Singleはじめ
            if(_resultInfo.cards.Count > 1)
                _ChangeRewardView(ViewType.LIST_VIEW);
            else
                _ChangeRewardView(ViewType.SINGLE_VIEW);

            // アイテムがいっぱいかどうかのメッセージ表示
            _itemFullMessage.gameObject.SetActive(_resultInfo.isItemFull);

            // バックボタンの表示設定
            manager.ui.backButton.ClickOverrideAction = _OnClickBackBtn;
            // Back button clicks go to _OnClickBackBtn, which first steps from single view to list
            // before it leaves the display.
            manager.ui.backButton.SetActive(true);

            // Same condition as _OnChangeCardView: without a next gacha the redraw button stays
            // hidden.
            if (_resultInfo.nextGacha == null) {
                _btnRedraw.gameObject.SetActive(false);
            }

            // Revealed only now, after the view, the messages and the buttons are in place.
            _basePanel.alpha = 1.0f;

            // 新規入手ポップアップ表示
            StartCoroutine(PopUpWindow(_resultInfo));
        }

        // ポップアップ表示
        IEnumerator PopUpWindow(UserGachaResultInfo resultInfo)
        {
            // 新規ポップアップ
            if (_resultInfo.newCharacters.Count > 0 || _resultInfo.newDresses.Count > 0) {
                // Order of popups: the new-item popup comes first. At most one bonus popup
                // follows, with the normal bonus taking precedence over the box bonus. The appear
                // animation runs last and also turns input on.
                _newItemView = true;

                // ポップアップ表示
                _newItemPopup.OpenWindow(gameObject, _resultInfo.newCharacters, _resultInfo.newDresses, () => {
                    // Clearing the flag ends the WaitWhile below and lets the sequence continue.
                    _newItemView = false;
                });

                // ウィンドウが表示されている間待つ
                yield return new WaitWhile(() => _newItemView == true);
            }

            // おまけ通常報酬ポップアップ
            // おまけ宝箱ポップアップ
            if (_resultInfo.additionalReward.normal != null && RewardHelper.HasReward(_resultInfo.additionalReward.normal)) {
                // おまけリストポップアップ作成
                CreateRewardListWindow(_resultInfo.additionalReward.normal);

                // ウィンドウが表示されている間待つ
                yield return new WaitWhile(() => _omakeView == true);
            } else if (_resultInfo.additionalBoxReward.normal != null && RewardHelper.HasReward(_resultInfo.additionalBoxReward.normal)) {
                // おまけリストポップアップ作成
                CreateRewardListWindow(_resultInfo.additionalBoxReward.normal);

                // ウィンドウが表示されている間待つ
                yield return new WaitWhile(() => _omakeView == true);
            }

            // 演出開始
            _AppearItemAnimation();
        }

        // リスト用ウィンドウ作成
        void CreateRewardListWindow(Dalnomex.Api.RewardNormalResponseData data)
        {
            // Set before opening, so PopUpWindow's WaitWhile holds until the window's close
            // callback clears it.
            _omakeView = true;

            // The slot info of the gacha just drawn supplies the step count passed to the reward
            // list window.
            GachaSlotInfo gachaSlotInfo = DalnomexDataManager.GetMaster().GetGachaSlotInfo(_resultInfo.gachaId);
            // おまけ表示
            RewardListWindow.OpenWindow(manager.gameObject, RewardListWindow.WindowType.GACHA_RESULT, RewardHelper.Divide(data), () => {
                _omakeView = false;
            }, gachaSlotInfo.step);
        }

        // 表示完了後の破棄 //
        protected override void OnHomeDisableComplete()
        {
            // お片付け
            _gachaDataHelper = null;
            // Clears the list cells together with the cached gacha list, so the next visit
            // rebuilds both from its own result.
            _listContainer.ClearRewardList();
        }

        // UI入力有効切り替え通知 //
        public override void SetEnableInputAction(bool enable)
        {
            // Input is on only when the caller enables it and no popup is open. For example,
            // enable=true while the new-item popup is open still gives false. Card flicking
            // follows the same rule.
            _isActionEnabled = enable && !_newItemView && !_omakeView;

            // フリック操作
            _cardContainer.FlickEnable = enable && !_newItemView && !_omakeView;
        }

     #region UI Action

        // 戻るボタン //
        private void _OnClickBackBtn()
        {
            // Ignored while input is off or while the card container reports that it is busy.
            if(_isActionEnabled == false || _cardContainer.IsBusy)
                return;

            var viewType = _viewType;
            // Single view with several cards returns to the list. In every other case, including
            // the single view of a one-card draw, the display leaves for the gacha selection
            // screen.
            if(viewType == ViewType.SINGLE_VIEW && _resultInfo.cards.Count > 1)
            {
                // SingleViewならリスト表示
                _ChangeRewardView(ViewType.LIST_VIEW);
            } else {
                // ガチャ選択画面へ
                GachaDisplayParameter param = new GachaDisplayParameter();
                // The next gacha's series is preselected there only when it exists and reported no
                // error; otherwise the selection is left unset.
                if(_resultInfo.nextGacha != null
                    && _resultInfo.nextGacha.errCode == GameEnum.GachaErrCode.NONE)
                {
                    // ガチャ再描画
                    param.SelectedGachaId = _resultInfo.nextGacha.gachaSeriesId;
                }
                manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.GACHA, param);
            }
        }

        // リドローボタンがクリックされた //
        private void _OnClickGachaDrawBtn(GachaFireButton btn)
        {
            if(_isActionEnabled == false)
                return;

            // Input stays off during the draw. The cancel callback or _UpdateRedrawButton turns it
            // back on; a finished draw instead switches away from this display.
            SetEnableInputAction(false);

            // After a purchase refresh, the helper holds current slot status for the next gacha's
            // id and draw count, and that status is drawn. Without a helper, the result's own
            // nextGacha info is drawn.
            if (_gachaDataHelper != null) {
                // 選択されているガチャと一致するUserGachaSlotInfoがあるか
                UserGachaSlotInfo info = _gachaDataHelper.GetNormalSlotStatus(_resultInfo.nextGacha.gachaId, _resultInfo.nextGacha.drawCount);

                _drawCon.DrawGacha(info);
            } else {
                _drawCon.DrawGacha(_resultInfo.nextGacha);
            }
        }

        // cardリストのセルクリック //
        private void _OnClickCardCell(string cardId, bool isNew)
        {
            if(_isActionEnabled == false)
                return;

            // Input stays off until ChangeRewardView has built the tapped card's detail.
            SetEnableInputAction(false);
            StartCoroutine(ChangeRewardView(ViewType.SINGLE_VIEW, cardId, isNew));
        }
        #endregion UI Action

        /// <summary>
        /// // 表示するカードを変更
        /// </summary>
        private IEnumerator ChangeRewardView(ViewType type, string cardId = null, bool isNew = false)
        {
            // The containers are switched first, so the detail is built in the single-view
            // container that is now active.
            _ChangeRewardView(type);

            if (type == ViewType.SINGLE_VIEW) {
                yield return StartCoroutine(_cardContainer.SetupCardDetail(cardId, isNew));
            }

            SetEnableInputAction(true);
        }

        /// <summary>
        /// ビュータイプを変更する
        /// </summary>
        private void _ChangeRewardView(ViewType type)
        {
            // Exactly one container is active at a time, and _viewType records which one.
            _cardContainer.gameObject.SetActive(type == ViewType.SINGLE_VIEW);
            _listContainer.gameObject.SetActive(type == ViewType.LIST_VIEW);

            _viewType = type;
        }

        /// <summary>
        /// RewardViewContainerの表示状態が変更された時
        /// </summary>
        void _OnChangeCardView(RewardViewContainer.CardViewType type)
        {
            bool isThumb = type == RewardViewContainer.CardViewType.THUMB_MODE;
            // バックボタン表示変更
            manager.ui.backButton.SetActive(isThumb);
            // The back and redraw buttons show only in thumbnail mode, the redraw button only with a
            // next draw; both are hidden in other card view modes.
            _btnRedraw.gameObject.SetActive(isThumb && _resultInfo.nextGacha != null);
        }

     #region Common Data Getter Setter

        // Parameterを元に設定する //
        private void _InitDisplayParam()
        {
            // Expects a GachaResultDisplayParameter. A missing parameter or another type logs an
            // error and returns to the title scene without assigning _resultInfo.
            GachaResultDisplayParameter param = Parameter.parameter as GachaResultDisplayParameter;
            if(param == null)
            {
                Debug.LogError("GachaResultData missing.");
                DalnomexErrorUtility.ReturnToTitleScene(Localize.Get("error_master_outofdate.title"),
                    Localize.Get("error_master_outofdate.message"));
                return;
            }

            // ガチャ結果情報のセットアップ
            _resultInfo = param.GachaResultInfo;
        }
        #endregion Common Data Getter Setter

        // ガチャ実行終了 //
        private void _OnGachaDrawFinished(UserGachaResultInfo resultInfo, UserArenaGachaInfo arenaGacha)
        {
            // Disabled at once so the button can't start another draw before the display switches.
            _btnRedraw.Disable();

            // 再描画の表示に切り替えるため、
            // ガチャ選択情報をTapを切り替えないようにする
            GachaResultDisplayParameter param = new GachaResultDisplayParameter(resultInfo);
            // The new result is passed on to the gacha animation display.
            manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.GACHA_ANIMATION, param);
        }

        // 商品の購入が完了した時、ガチャの残数を更新 
        void _OnChangeUserInfo()
        {
            StartCoroutine(_UpdateRedrawButton());
        }
        
        // 再描画ボタンの更新
        IEnumerator _UpdateRedrawButton()
        {
            // Fetches the gacha list again with the next gacha's series selected. If no helper
            // exists after the fetch, only input is restored.
            yield return StartCoroutine(_UpdateUserGachaInfo(_resultInfo.nextGacha.gachaSeriesId));
            if (_gachaDataHelper == null) {
                SetEnableInputAction(true);
                yield break;
            }
            // ガチャステータス
            UserGachaSlotInfo gachaStatus = _gachaDataHelper.GetNormalSlotStatus(_resultInfo.nextGacha.gachaId, _resultInfo.nextGacha.drawCount);
            // The button is refreshed with the new slot status for the same gacha id and draw
            // count.
            _btnRedraw.SetGachaButtonInfo(gachaStatus, true);

            SetEnableInputAction(true);
        }

        #region Gacha Slot Data

        // ユーザーのガチャ情報を更新 (ガチャタブに戻ったときに使用)
        private IEnumerator _UpdateUserGachaInfo(string selectedGachaId = null)
        {
            GachaListConnection connection = null;
            UserGachaListInfo gachaStatus = null;
            // Yielding the connection waits for it. The callback rejects a null response.
            // Otherwise it builds the list info and accepts it only when the master data's
            // CheckGachaSeriesKeys returns true for its series ids.
            yield return connection = new GachaListConnection(
                                            dto => {
                if(dto == null)
                    return false;

                gachaStatus = new UserGachaListInfo(dto);
                List<String> keys = gachaStatus.GetAllGachaSeriesId();
                return DalnomexDataManager.GetMaster().CheckGachaSeriesKeys(keys);
            });

            // On failure the previous _gachaDataHelper, if any, is left as it was.
            if (!connection.IsSuccess)
                yield break;

            // A new helper for the normal slot type replaces any earlier one; a non-empty series
            // id selects that series in it.
            _gachaDataHelper = new GachaDataHelper(gachaStatus, GachaDataHelper.SelectedType.NORMAL);
            if(string.IsNullOrEmpty(selectedGachaId) == false)
                _gachaDataHelper.SetGachaSeries(selectedGachaId);
        }
        #endregion Gacha Slot Data

        #region Gacha Omake

        // おまけ情報のViewセット
        private void _SetOmakeInfo()
        {
            // No bonus panel is shown without a next gacha, or when the next gacha reports
            // ALREADY_DREW.
            if (this._resultInfo.nextGacha == null) {
                _omakeInfo.SetActive(false);
                return;
            }
            if (this._resultInfo.nextGacha.errCode == GameEnum.GachaErrCode.ALREADY_DREW) {
                _omakeInfo.SetActive(false);
                return;
            }

            // The first source that applies wins: the bonus box's texture, then the reward
            // option's texture, then the normal reward as an icon with its step count. If none
            // applies, the panel is hidden.
            var gachaSlotInfo = DalnomexDataManager.GetMaster().GetGachaSlotInfo(this._resultInfo.nextGacha.gachaId);
            if (gachaSlotInfo.additionalBoxInfo != null && !String.IsNullOrEmpty(gachaSlotInfo.additionalBoxInfo.resourceId))
            {
                _omakeInfo.SetActive(true);
                _omakeInfo.SetView(gachaSlotInfo.additionalBoxInfo.resourceId);
            }
            else if (!String.IsNullOrEmpty(gachaSlotInfo.additionalRewardOption.resourceId))
            {
                _omakeInfo.SetActive(true);

                _omakeInfo.SetView(gachaSlotInfo.additionalRewardOption.resourceId);
            }
            else if (gachaSlotInfo.additionalReward != null && RewardHelper.HasReward(gachaSlotInfo.additionalReward.normal))
            {
                _omakeInfo.SetActive(true);
                _omakeInfo.SetView(gachaSlotInfo.additionalReward, gachaSlotInfo.step);
            }
            else
            {
                _omakeInfo.SetActive(false);
            }
        }

        #endregion Gacha Omake

        #region Gacha Animation

        // 通信中断時のウィンドウ //
        private void _OnCloseWindow()
        {
            // UI操作を許可
            SetEnableInputAction(true);
        }

        // アイテム出現時のアニメーション //
        private void _AppearItemAnimation()
        {
            // アイテム出現 Animation
            if (_viewType == ViewType.LIST_VIEW) {
                // Only the list view animates. Input is turned on immediately, without waiting for
                // the list animation to finish.
                StartCoroutine(_MultiRewardAnimation());
            }

            // UI入力を許可
            SetEnableInputAction(true);
        }

        // リストアイテム出現アニメーション（順次） //
        private IEnumerator _MultiRewardAnimation()
        {
            // リストの演出
            yield return StartCoroutine( _listContainer.ListAppearAnimation() );
        }
        #endregion Gacha Animation
    }

    // ガチャ結果表示用のParameter
    public class GachaResultDisplayParameter : IDisplayChangeParameter
    {
        /// <summary>
        /// Carries a gacha result between displays, both into this one and into the gacha animation
        /// display.
        /// </summary>
        public GachaResultDisplayParameter(Network.UserGachaResultInfo gachaResult)
        {
            this.GachaResultInfo = gachaResult;
        }

        public Network.UserGachaResultInfo GachaResultInfo { get; set; }
    }

}
