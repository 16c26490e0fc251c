/*
 * Runs the box gacha screen. On enable it reads the event and group ids from the display
 * parameter, fetches the event and box state, loads the background and banner, and waits for both
 * before showing the panel. A draw sends a request, rebuilds the content view, switches to a
 * single or list result view and plays the reveal animations. The back button returns to the top
 * view, where prizes that just ran out get their stamp. _beforeInfo keeps the box state from just
 * before the latest request so the content view can spot those prizes, and every user action is
 * gated on isActionEnabled and holds busy until its work ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using Network;
using Home;
using Home.Event;
using static DalnomexResourceDefine.SE;

namespace Home.Gacha
{
    public class BoxGachaDisplay : HomeDisplayBase
    {
        public enum ViewType
        {
            GACHA_TOP,
            LIST_VIEW,
            SINGLE_VIEW
        }

        /// <summary>
        /// Current view; only _ChangeViewType assigns it.
        /// </summary>
        private ViewType _viewType;

        [SerializeField] private UIPanel _basePanel;
        [SerializeField] private TextureAssetLoader background;
        [SerializeField] private DalnomexButtonBase _eventTopBtn;

        [SerializeField] private BoxGachaContentView _contentView;
        [SerializeField] private GachaFireButton _gachaOnceBtn;
        [SerializeField] private GachaFireButton _gachaMultiBtn;
        [SerializeField] private GachaFireButton _gachaRedrawBtn;

        [SerializeField] private UIWidget _gachaListView;
        [SerializeField] private RewardItemView _rewardItemView;
        [SerializeField] private RewardListContainer _rewardListView;
        [SerializeField] private UISprite _itemFullMessage;
        [SerializeField] private BoxRewardListWindow _boxRewardList;

        /// <summary>
        /// _isBusy covers this display's own requests, animations and windows, while _isLocked is
        /// driven from outside through SetEnableInputAction; either one blocks input.
        /// </summary>
        private bool _isBusy;
        private bool _isLocked;

        private RareItemGetSpine _rareItemGetSpine;

        private string _selectedEventId;
        private string _selectedGachaId;

        private EventDataInfo _eventInfo;
        /// <summary>
        /// Box state from before the latest get, draw or skip request; it is null after the first
        /// load, so nothing is stamped on entry.
        /// </summary>
        private UserBoxgachaInfo _beforeInfo;
        private UserBoxgachaInfo _gachaInfo;
        /// <summary>
        /// True when the last draw returned any gift entries; it drives the item-full message in
        /// the result views.
        /// </summary>
        private bool _isItemFull;

        private BoxGachaDisplayParameter _param;

        private bool isActionEnabled {
            get { return !_isBusy && !_isLocked; }
        }

        public override void OnStart()
        {
            SetActive(false);
            RegisterScene(HomeSceneManager.DisplayState.GACHA_BOX);
            _eventTopBtn.onClick = _OnClickEventTopBtn;
            _contentView.OnClickRewardListBtn = OpenRewardListWindow;
            _contentView.OnClickSkipBtn = OpenSkipConfirmWindow;

            _boxRewardList.OnCloseWindow = _OnCloseWindow;
            _gachaOnceBtn.ClickAction = _OnClickGachaDrawBtn;
            _gachaMultiBtn.ClickAction = _OnClickGachaDrawBtn;
            _gachaRedrawBtn.ClickAction = _OnClickGachaDrawBtn;
        }

        /// <summary>
        /// Keeps the panel invisible and busy for the whole load, and OnHomeEnableComplete shows it
        /// afterwards. The state is reset first so nothing from a previous visit carries over.
        /// </summary>
        protected override IEnumerator OnHomeEnableStartCoroutine()
        {
            SetBusy(true);
            _basePanel.alpha = 0f;
            manager.ui.backButton.ClickOverrideAction = _OnClickBackButton;
            _isItemFull = false;
            _beforeInfo = null;
            _eventInfo = null;
            _gachaInfo = null;

            _param = Parameter.parameter as BoxGachaDisplayParameter;

            yield return StartCoroutine(_LoadUserGachaInfo());
            // A null state here means the parameter was unusable or the fetch produced no state;
            // the screen cannot be shown, so it returns to the title.
            if (_gachaInfo == null) {
                DalnomexErrorUtility.ReturnToTitleScene();
                yield break;
            }

            // With no background id, the background counts as both ready and loaded; otherwise the
            // load callback sets both flags.
            bool isReadyBG = string.IsNullOrEmpty(_eventInfo.backgroundId);
            bool isLoadSuccess = isReadyBG;
            if (!string.IsNullOrEmpty(_eventInfo.backgroundId)) {
                background.LoadAsset(_eventInfo.backgroundId, success => {
                    isReadyBG = true;
                    isLoadSuccess = success;
                });
            }

            _contentView.SetGachaBanner(_gachaInfo.imagePath);

            if (_rareItemGetSpine == null) {
                _rareItemGetSpine = RareItemGetSpine.Create(gameObject);
            }

            _ChangeViewType(ViewType.GACHA_TOP);

            yield return StartCoroutine(_contentView.SetGachaInfo(_gachaInfo, _beforeInfo));

            // Waits for both the background and the banner. Only a failed background sends the
            // user to the title; a failed banner is just logged by the content view.
            yield return new WaitUntil(() => {
                return (isReadyBG && _contentView.IsBgLoaded);
            });

            if (!isLoadSuccess) {
                DalnomexErrorUtility.ReturnToTitleScene();
                yield break;
            }
        }

        protected override void OnHomeEnableComplete()
        {
            _basePanel.alpha = 1f;
            SetBusy(false);
        }

        protected override IEnumerator OnHomeDisableStartCoroutine()
        {
            yield break;
        }

        /// <summary>
        /// Frees the spine effect, the prize cells and the banner texture;
        /// OnHomeEnableStartCoroutine and the later content rebuilds create them again.
        /// </summary>
        protected override void OnHomeDisableComplete()
        {
            if (_rareItemGetSpine != null) {
                Destroy(_rareItemGetSpine.gameObject);
                _rareItemGetSpine = null;
            }

            _contentView.PrizeListClear();
            _contentView.BgImageClear();
        }

        public override void SetEnableInputAction( bool enable )
        {
            _isLocked = !enable;
        }

        private void SetBusy( bool busy )
        {
            _isBusy = busy;
        }

        /// <summary>
        /// Ends without a request when the parameter or either id is missing, which leaves
        /// _gachaInfo null for the caller to detect.
        /// </summary>
        private IEnumerator _LoadUserGachaInfo()
        {
            if (_param == null || string.IsNullOrEmpty(_param.GachaGroupId) || string.IsNullOrEmpty(_param.EventId)) {
                Debug.LogError("BoxGachaInfo could't update.");
                yield break;
            }

            _selectedEventId = _param.EventId;
            _selectedGachaId = _param.GachaGroupId;

            yield return StartCoroutine(_UpdateUserGachaInfo());
        }

        private IEnumerator _UpdateUserGachaInfo()
        {
            BoxgachaGetConnection connection = null;
            {
                // Snapshot taken before the request, so the old state survives when the callback
                // overwrites _gachaInfo.
                _beforeInfo = _gachaInfo;
                connection = new BoxgachaGetConnection(_selectedEventId, _selectedGachaId,
                    (Dalnomex.Api.EventGetResponseDto dto1, Dalnomex.Api.BoxgachaGetResponseDto dto2) => {
                        // Both responses are needed; returning false leaves _eventInfo and
                        // _gachaInfo unchanged.
                        if (dto1 == null || dto2 == null) {
                            return false;
                        }
                        _eventInfo = new EventDataInfo(dto1);
                        _gachaInfo = new UserBoxgachaInfo(dto2);
                        return true;
                    });
            }
            yield return connection;
            if (!connection.IsSuccess) {
                yield break;
            }
        }

        /// <summary>
        /// On success, busy stays set through the result animations and ResultAnimations clears it;
        /// on failure it is cleared here.
        /// </summary>
        private IEnumerator _GachaDrawExec(int drawCount)
        {
            BoxgachaDrawConnection connection = null;
            BoxgachaDrawInfo gachaResult = null;
            {
                _beforeInfo = _gachaInfo;
                connection = new BoxgachaDrawConnection(_gachaInfo.boxGachaId, drawCount, _selectedGachaId,
                    (Dalnomex.Api.BoxgachaDrawResponseDto dto1, Dalnomex.Api.BoxgachaGetResponseDto dto2) => {
                        if (dto1 == null || dto2 == null) {
                            return false;
                        }
                        gachaResult = new BoxgachaDrawInfo(dto1);
                        _gachaInfo = new UserBoxgachaInfo(dto2);
                        return true;
                    });
            }
            yield return connection;
            if (!connection.IsSuccess) {
                // The click hid the redraw button, and it comes back only if the user was already
                // on a result view.
                _gachaRedrawBtn.SetActive(_viewType != ViewType.GACHA_TOP);
                SetBusy(false);
                yield break;
            }

            yield return StartCoroutine(_OnGachaDrawFinished(gachaResult));
        }

        /// <summary>
        /// Works like a draw but shows no rewards: the box advances, and the content view is
        /// rebuilt in place against the previous state.
        /// </summary>
        public IEnumerator _GachaSkipExec()
        {
            BoxgachaProceedConnection connection = null;
            {
                _beforeInfo = _gachaInfo;
                connection = new BoxgachaProceedConnection(_gachaInfo.boxGachaId, _selectedGachaId,
                    (Dalnomex.Api.BoxgachaProceedResponseDto dto1, Dalnomex.Api.BoxgachaGetResponseDto dto2) => {
                        // The proceed response must also report success.
                        if (dto1 == null || dto2 == null || !dto1.success) {
                            return false;
                        }
                        _gachaInfo = new UserBoxgachaInfo(dto2);
                        return true;
                    });
            }
            yield return connection;
            if (!connection.IsSuccess) {
                SetBusy(false);
                yield break;
            }
            yield return StartCoroutine(_contentView.SetGachaInfo(_gachaInfo, _beforeInfo));

            SetBusy(false);
        }

        private void _OnClickEventTopBtn()
        {
            if (!isActionEnabled) {
                return;
            }
            SetBusy(true);
            // Busy is left set while the switch to the event top runs.
            EventHelper.TrySwitchEventTop(manager, _selectedEventId, _param.ReturnParam, false);
        }

        private void _OnClickGachaDrawBtn(GachaFireButton btn)
        {
            if (!isActionEnabled) {
                return;
            }
            SetBusy(true);
            // Hidden so that no redraw can start while this draw is in flight.
            _gachaRedrawBtn.SetActive(false);
            StartCoroutine(_GachaDrawExec(btn.DrawCount));
        }

        /// <summary>
        /// Runs with busy set. The content view is hidden while it is rebuilt against the new
        /// state, and then the rewards decide which result view is shown.
        /// </summary>
        private IEnumerator _OnGachaDrawFinished(BoxgachaDrawInfo resultInfo)
        {
            _contentView.widget.alpha = 0;
            yield return StartCoroutine(_contentView.SetGachaInfo(_gachaInfo, _beforeInfo));

            _isItemFull = false;
            // Gift entries count as rewards and are listed after the regular ones; any gift at all
            // turns on the item-full message.
            List<RewardInfo> gifts = RewardHelper.GetRewardInfoList(resultInfo.gift);
            List<RewardInfo> rewards = RewardHelper.GetRewardInfoList(resultInfo.rewards);
            if (gifts.Count > 0) {
                _isItemFull = true;
            }
            rewards.AddRange(gifts);

            // A draw that yields nothing cannot be displayed, so the screen returns to the title.
            if (rewards.Count == 0) {
                DalnomexErrorUtility.ReturnToTitleScene();
                yield break;
            }

            if (rewards.Count > 1) {
                _rewardListView.SetupItemList(rewards);
                _ChangeViewType(ViewType.LIST_VIEW);
            } else {
                _rewardItemView.SetRewardInfo(rewards[0]);
                _ChangeViewType(ViewType.SINGLE_VIEW);
            }

            _itemFullMessage.gameObject.SetActive(_isItemFull);

            // The redraw repeats the draw size: one reward gives 1, and several rewards give
            // maxDrawCount with a floor of 1 (10 gives 10, 0 gives 1).
            int drawCount = 1;
            if (rewards.Count > 1) {
                drawCount = Mathf.Max(_gachaInfo.maxDrawCount, 1);
            }
            _gachaRedrawBtn.SetActive(true);
            _gachaRedrawBtn.SetGachaButtonInfo(_gachaInfo, drawCount);
            // Configured now but kept hidden until the reveal animations finish.
            _gachaRedrawBtn.HideGachaButton();
            _contentView.widget.alpha = 1;

            // Not awaited, so this coroutine ends while the animations go on; the animations clear
            // busy when they finish.
            StartCoroutine(ResultAnimations(rewards));
        }

        /// <summary>
        /// The list view reveals rewards one at a time, each waiting for its rare-item spine; the
        /// single view plays the spine and then the slide-in. Only after this do the back and
        /// redraw buttons appear and input reopen.
        /// </summary>
        private IEnumerator ResultAnimations(List<RewardInfo> rewards)
        {
            _rewardListView.SetupArenaRewardAnimation();

            if (_viewType == ViewType.LIST_VIEW) {
                for (int i = 0; i < rewards.Count; i++) {
                    _rewardListView.ArenaRewardAppearAnimation(i);
                    yield return StartCoroutine(_rareItemGetSpine.StartAnimation(rewards[i], _beforeInfo));
                }
                yield return StartCoroutine(_rewardListView.WaitAnimationDone());
            } else {
                yield return StartCoroutine(_rareItemGetSpine.StartAnimation(rewards[0], _beforeInfo));
                yield return StartCoroutine(_rewardItemView.DispItemReward());
            }

            // _ChangeViewType set the back button to alpha 0; this is the only place it is made
            // visible again.
            manager.ui.backButton.alpha = 1f;
            _gachaRedrawBtn.ShowGachaButton();
            SetBusy(false);
            manager.missionHelper.ShowCompleteNotification();
        }

        /// <summary>
        /// Only leaves a result view; on the top view the back press is ignored.
        /// </summary>
        private void _OnClickBackButton()
        {
            if (!isActionEnabled) {
                return;
            }
            if (_viewType == ViewType.GACHA_TOP) {
                return;
            }
            SetBusy(true);
            StartCoroutine(ChangeViewType(ViewType.GACHA_TOP));
        }

        #region ChageView

        private void _OnCloseWindow()
        {
            SetBusy(false);
        }

        /// <summary>
        /// Rebuilding against _beforeInfo after a draw marks the prizes that draw emptied, and
        /// StartPrizeAnimations then stamps them once the top view is showing.
        /// </summary>
        protected IEnumerator ChangeViewType( ViewType type )
        {
            _basePanel.alpha = 0f;
            _ChangeViewType(type);

            yield return StartCoroutine(_contentView.SetGachaInfo(_gachaInfo, _beforeInfo));

            if (_viewType == ViewType.GACHA_TOP) {
                _contentView.StartPrizeAnimations();
            }

            manager.ui.backButton.ClickOverrideAction = _OnClickBackButton;

            _basePanel.alpha = 1f;
            SetBusy(false);
        }

        /// <summary>
        /// Switches the header, footer and widgets for the given view. It never shows the redraw
        /// button and always leaves the back button transparent, so callers restore those
        /// themselves.
        /// </summary>
        private void _ChangeViewType( ViewType type )
        {
            manager.ui.backButton.alpha = 0;
            manager.ui.backButton.SetPosition( type == ViewType.GACHA_TOP );
            manager.ui.SetBackButtonActive(type != ViewType.GACHA_TOP);
            manager.ui.SetFooterActive(type == ViewType.GACHA_TOP);
            manager.ui.SetTitleActive(type == ViewType.GACHA_TOP);
            manager.ui.SetHelpActive(type == ViewType.GACHA_TOP);

            _eventTopBtn.gameObject.SetActive(type == ViewType.GACHA_TOP);
            _gachaListView.gameObject.SetActive(type == ViewType.GACHA_TOP);
            _gachaRedrawBtn.SetActive(false);

            _rewardListView.gameObject.SetActive(type == ViewType.LIST_VIEW);
            _rewardItemView.gameObject.SetActive(type == ViewType.SINGLE_VIEW);
            // The item-full message only appears in result views.
            _itemFullMessage.gameObject.SetActive(_isItemFull && type != ViewType.GACHA_TOP);

            _viewType = type;
        }
        #endregion

        /// <summary>
        /// Busy stays set until the reward list window reports its close through _OnCloseWindow.
        /// </summary>
        private void OpenRewardListWindow()
        {
            if (!isActionEnabled) {
                return;
            }
            SetBusy(true);
            _boxRewardList.OpenWindow(this.gameObject, _selectedGachaId, _gachaInfo.currentGachaIndex);
        }

        private void OpenSkipConfirmWindow()
        {
            if (!isActionEnabled) {
                return;
            }
            SetBusy(true);
            // The last round uses a different message key.
            string messageKey = _gachaInfo.isLastRound ? "gacha_box.skip_popup_endress.message" : "gacha_box.skip_popup.message";

            DalnomexCommonWindowBase window = DalnomexCommonWindowBase.CreateCommonWindow(transform.root.gameObject);
            window.OnCloseAction = _OnCloseWindow;
            window.SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S)
                .SetTitle(Localize.Get("gacha_box.skip_popup.title"))
                .SetMessage(Localize.Get(messageKey))
                .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK,
                    () => {
                        StartCoroutine(_GachaSkipExec());
                        // Cleared so that closing this window cannot run _OnCloseWindow; busy must
                        // stay set until _GachaSkipExec clears it after the request.
                        window.OnCloseAction = null;
                        window.Close();
                    })
                .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL,
                    () => {
                        window.Close();
                        // Cancel clears busy explicitly after closing the window.
                        _OnCloseWindow();
                    })
                .Open();
        }
    }
}
