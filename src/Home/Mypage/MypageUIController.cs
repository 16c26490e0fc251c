/*
 * Drives the my-page screen's overlay UI from data that SetupConnectionData stores first: gift,
 * friend and mission counts, the mission list and the banner list. Setup, SetNotiIcon and
 * SetBottomIcon then build the ticker, banner scroll, bottom icons and notification icons from
 * that stored state, so SetupConnectionData has to run before them. Notification icons are
 * instantiated from prefabs and stacked downward in one container, with _iconIndex as the shared
 * slot counter and _notiIconList keeping them for Reset and GetGiftIconTransform. Banner and
 * event-mission taps switch screens through HomeSceneManager or the sibling MypageDisplay, and the
 * two panels are shown or hidden purely by alpha, which also decides whether the message window
 * may appear.
 */
using Home.Event;
using Home.Gacha;
using Home.Mission;
using Home.Mypage;
using Home.Tower;
using Dalnomex.Api;
using Network;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace Home.Mypage
{
    /// <summary>
    /// マイページのUIを管理するコントローラー
    /// </summary>
    public class MypageUIController : MonoBehaviour
    {
        /// <summary>
        /// アイコンの高さ
        /// </summary>
        [SerializeField]
        private float iconHeight;

        /// <summary>
        /// 通知アイコンのコンテナ
        /// </summary>
        [SerializeField]
        private GameObject _notiContainer;

        /// <summary>
        /// トレーニングアイコン
        /// </summary>
        [SerializeField]
        private MypageDisplayTraningIcon _traningIcon;

        /// <summary>
        /// ミッションアイコン
        /// </summary>
        [SerializeField]
        private MypageDisplayIcon _missionIcon;

        /// <summary>
        /// 通知アイコンのプレファブ
        /// </summary>
        [SerializeField]
        private MypageDisplayIcon _notiIconPref;

        /// <summary>
        /// ティッカー
        /// </summary>
        [SerializeField]
        private MypageTicker _ticker;

        /// <summary>
        /// トップのUI
        /// </summary>
        [SerializeField]
        private UIPanel _mypageTopUIContainer;

        /// <summary>
        /// アバターチェックのUI
        /// </summary>
        [SerializeField]
        private UIPanel _mypageViewUIContainer;

        /// <summary>
        /// メッセージウィンドウのプレファブ
        /// </summary>
        [SerializeField]
        private MypageMessageWindow _messageWindow;

        /// <summary>
        /// バナー
        /// </summary>
        [SerializeField]
        private BannerInfiniteScroll _scroll;

        /// <summary>
        /// センタ左移動ボタン
        /// </summary>
        [SerializeField]
        private MypageDisplayButton _centerChangeButton;

        /// <summary>
        /// アローのコンテナ
        /// </summary>
        [SerializeField]
        private GameObject _arrowContainer;

        /// <summary>
        /// VR用のアイコン
        /// </summary>
        [SerializeField]
        private MypageDisplayButton _vrIcon;

        /// <summary>
        /// ギフト風船
        /// </summary>
        [SerializeField]
        private MypageGiftBalloon _giftBalloon;

        /// <summary>
        /// Prefab for beginner and event-mission icons, instantiated by the MissionListEventInfo
        /// overload of _AddIcon in place of _notiIconPref.
        /// </summary>
        [SerializeField]
        private MypageEventMissionIcon _eventMissionIconPrefab;


        /// <summary>
        /// 通知アイコンのリスト
        /// </summary>
        private List<MypageDisplayIcon> _notiIconList;

        /// <summary>
        /// アイコンを表示した順番
        /// </summary>
        private int _iconIndex;

        /// <summary>
        /// マイページディスプレイ
        /// </summary>
        private MypageDisplay _disp;

        /// <summary>
        /// 現在のUI
        /// </summary>
        private UIPanel _currentUIContainer;

        /// <summary>
        /// トレーニング時間のコルーチンキャッシュ用
        /// </summary>
        private Coroutine _trainingTimeCorutine;

        /// <summary>
        /// バナー情報
        /// </summary>
        private List<MypageBannerInfo> _bannerInfoList;

        /// <summary>
        /// ホーム画面管理インスタンス
        /// </summary>
        private HomeSceneManager _manager;

        /// <summary>
        /// プレゼントの数
        /// </summary>
        private int _giftCount;

        /// <summary>
        /// お友だち申請の数
        /// </summary>
        private int _friendCount;

        /// <summary>
        /// ミッションの数
        /// </summary>
        private int _missionCount;

        /// <summary>
        /// ミッションリスト
        /// </summary>
        private MissionListInfo _missionList;

        /// <summary>
        /// 初期化
        /// </summary>
        private void Awake()
        {
            // The MypageDisplay must sit on the same GameObject; it is passed into every icon's
            // Init and is what GoMissionDisplay uses to change screens.
            _disp = GetComponent<MypageDisplay>();
        }


        /// <summary>
        /// アバター表示のセットアップ
        /// </summary>
        /// <param name="endProcess">処理が完了したときのCallback</param>
        public void Setup(HomeSceneManager manager, Action endProcess = null)
        {
            // Kept for handlers that run later, such as the event-mission branch of the banner
            // callback and OnClickEventMissionIcon; the other banner branches use the captured
            // manager parameter instead.
            _manager = manager;

            // The message window and arrows start hidden; CreateMessageWindow, SwitchUI and
            // SetActiveArrowContainer bring them back.
            _messageWindow.SetActive(false);
            _arrowContainer.SetActive(false);

            _giftBalloon.Init();

            // Fills the ticker from master data, or leaves it untouched when no master data is
            // loaded.
            _LoadTicker();

            // One BannerSetting per stored banner, in list order, so the index the scroll hands
            // back to a callback is the banner's position in _bannerInfoList.
            var list = new List<BannerInfiniteScroll.BannerSetting>();
            foreach (var bannerInfo in _bannerInfoList) {
                // The callback reads _bannerInfoList by index at tap time rather than capturing
                // bannerInfo, and the bounds check makes a tap a no-op if the list was replaced by
                // a shorter one, e.g. three banners set up and a later list of two makes index 2
                // do nothing.
                list.Add(new BannerInfiniteScroll.BannerSetting(bannerInfo.imagePath, (index) => {
                    if (_bannerInfoList != null && _bannerInfoList.Count > index) {
                        // Categories without a case here, or with a missing list, do nothing on
                        // tap.
                        switch (_bannerInfoList[index].link.category) {
                            // イベント
                            case GameEnum.BannerCategory.EVENT:
                                EventHelper.TrySwitchEventTop(manager, _bannerInfoList[index].link.eventId);
                                break;
                            // ガチャ
                            case GameEnum.BannerCategory.GACHA:
                                var param = new GachaDisplayParameter();
                                param.SelectedGachaId = _bannerInfoList[index].link.gachaSeriesId;
                                manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.GACHA, param);
                                break;
                            // 運営お知らせ
                            case GameEnum.BannerCategory.NOTICE:
                                // The notice window is attached to the root of this object's
                                // hierarchy, as are the help windows below.
                                InformationWindow.CreateInformationWindow(transform.root.gameObject, _bannerInfoList[index].link.noticeId);
                                break;
                            // 招待
                            case GameEnum.BannerCategory.INVITATION:
                                manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.INVITATION);
                                break;
                            // 指定フォース駆逐戦
                            case GameEnum.BannerCategory.TOWER:
                                TowerHelper.TrySwitchTowerTop(manager);
                                break;
                            // ヘルプ
                            case GameEnum.BannerCategory.HELP:
                                // A small category id wins and opens its detail page; otherwise a
                                // large category id opens its list; with neither, the help window
                                // opens at its top.
                                if (_bannerInfoList[index].link.smallCategoryId != null) {
                                    HelpWindow.OpenWindow(transform.root.gameObject, HelpWindow.HelpCategory.DETAIL, _bannerInfoList[index].link.smallCategoryId);
                                } else if (_bannerInfoList[index].link.largeCategoryId != null) {
                                    HelpWindow.OpenWindow(transform.root.gameObject, HelpWindow.HelpCategory.LIST, _bannerInfoList[index].link.largeCategoryId);
                                } else {
                                    HelpWindow.OpenWindow(transform.root.gameObject);
                                }
                                break;
                            case GameEnum.BannerCategory.MISSION:
                                // A mission banner resolves its mission from master data and takes
                                // one of three routes: unknown id, non-event mission, or event
                                // mission.
                                var info = DalnomexDataManager.GetMaster().GetMissionInfo(_bannerInfoList[index].link.missionId);
                                //お知らせのバナーで存在するミッションをみつけられない
                                if (info == null) {
                                    // No master entry for the id, so the mission screen opens with
                                    // no category or mission selected.
                                    GoMissionDisplay();
                                    break;
                                }
                                //基本、ミッションは#1メインの表示
                                else if (info.category != GameEnum.MissionCategory.EVENT) {
                                    GoMissionDisplay(info);
                                } 
                                //イベントの場合は#2初心者、#4イベントミッション
                                else {
                                    // Uses _missionList, which is set only when
                                    // SetupConnectionData received a mission response.
                                    var tmp = (_missionList == null) ? null : _missionList.GetEvent(info.missionEventId);
                                    //イベントデータがなかったり、表示できない場合、ミッション全体を表示
                                    if (tmp == null || tmp.allReceived || tmp.locked) {
                                        // Falls back to the general mission screen when there is
                                        // no list data for the event, every reward is received, or
                                        // the event is locked; GoMissionDisplay then sets only the
                                        // EVENT category, not the mission id.
                                        GoMissionDisplay(info);
                                    } else {
                                        // Otherwise the event-mission screen opens for that event,
                                        // with the banner's mission id to focus and the prefetched
                                        // event info.
                                        var param2 = new MissionEventDisplayParameter();
                                        param2.eventId = info.missionEventId;
                                        param2.missionId = info.id;
                                        param2.eventInfo = tmp;
                                        _manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.MISSION_EVENT, param2);
                                    }
                                }
                                break;
                        }
                    }
                }));
            }

            // Hands the settings to the scroll; the index each callback receives is the one
            // described above.
            _scroll.LoadBanners(list);

            // Hides the banner area when no cells were created, e.g. when the server returned an
            // empty banner list.
            if (_scroll.BannerRoot != null){
                _scroll.BannerRoot.gameObject.SetActive(_scroll.CellCount > 0);
            }

            if (endProcess != null) {
                // Runs synchronously, after the ticker and banners are in place.
                endProcess();
            }
        }

        /// <summary>
        /// 表示完了時の処理
        /// </summary>
        public void OnEnableComplete()
        {
            // The coroutine handle is kept so OnDisableComplete can stop the training-time
            // animation when the page hides.
            _trainingTimeCorutine = StartCoroutine(_traningIcon.SetAnimation());
            _giftBalloon.SetupAnimaiton();
            // Registers a back-key binding on the top panel's GameObject once the page has
            // finished appearing.
            DalnomexAndroidBackKey.CreateKeyBindObject(_mypageTopUIContainer.gameObject, 1, false, null);
        }

        /// <summary>
        /// 非表示完了時の処理
        /// </summary>
        public void OnDisableComplete()
        {
            // The null check lets OnDisableComplete run before any OnEnableComplete, or twice,
            // without error.
            if (_trainingTimeCorutine != null) {
                StopCoroutine(_trainingTimeCorutine);
                _trainingTimeCorutine = null;
            }
        }

        /// <summary>
        /// ミッションディスプレイへ移行
        /// </summary>
        public void GoMissionDisplay(MissionInfo info = null)
        {
            // The parameter carries the mission list fetched with the page's startup data; it is
            // null if no mission response arrived.
            var param = new MissionDisplayParameter();
            //起動時だけあらかじめ取得しているため、それを受け渡します
            param.missionList = _missionList;

            //指定があればその場所を開く
            if (info != null) {
                param.category = info.category;
                // For EVENT missions only the category is passed; other categories also pass the
                // mission id, e.g. a DAILY mission gives category DAILY plus its id.
                if (info.category != GameEnum.MissionCategory.EVENT) {
                    param.missionId = info.id;
                }
            }

            // Switches through MypageDisplay rather than HomeSceneManager, unlike the
            // event-mission paths.
            _disp.ChangeDisplay(HomeSceneManager.DisplayState.MISSION, param);
        }

        /// <summary>
        /// リセット
        /// </summary>
        public void Reset()
        {
            // Clears the banners and destroys every instantiated notification icon; the fixed
            // training and mission icons in the scene are left as they are.
            _scroll.ResetBanner();

            foreach (var notiIcon in _notiIconList) {
                Destroy(notiIcon.gameObject);
            }

            // Emptying the list keeps GetGiftIconTransform from returning destroyed icons.
            _notiIconList.Clear();
        }


        /// <summary>
        /// 通信でとれたデータをセットする
        /// </summary>
        /// <param name="dto"></param>
        public void SetupConnectionData(GiftCountResponseDto dto, FriendCountResponseDto dto2, MissionListResponseDto dto3, MypageBannerListResponseDto dto5)
        {
            // Each response is optional; a null gift or friend response keeps the previous count.
            if (dto != null) {
                _giftCount = dto.count;
                _giftBalloon.SetGiftBalloonList(dto.balloon_message_list);
                
            }
            if (dto2 != null) {
                _friendCount = dto2.count;
            }
            // The mission list is cleared on every call, while _missionCount changes only when a
            // mission response is present.
            _missionList = null;
            if(dto3 != null){
                _missionList = new MissionListInfo(dto3);
                // Number of rewards ready to claim, shown on the bottom mission icon.
                _missionCount = CalcRecievableNum(_missionList);
            }
            if(dto5 != null) {
                // The banner list is replaced as a whole, keeping the server's order, which
                // becomes the banner index order in Setup.
                _bannerInfoList = new List<MypageBannerInfo>();
                foreach(MypageBannerListListResponseData listData in dto5.list) {
                    _bannerInfoList.Add(new MypageBannerInfo(listData));
                }
            }
        }

        /// <summary>
        /// ティッカーの読み込み
        /// </summary>
        private void _LoadTicker()
        {
            //ログインせずにこの処理がはしるケースあり。ログインなしのアップデートだと、マスタがnullだったため。
            if(DalnomexDataManager.GetMaster() == null) {
                // Leaves the ticker without info when the master data is missing.
                return;
            }

            List<TickerInfo> infoList = DalnomexDataManager.GetMaster().GetTickerInfoList();

            _ticker.SetInfo(infoList);
        }

        /// <summary>
        /// アイコンデータの配置
        /// </summary>
        public void SetBottomIcon()
        {
            // The bottom icons are scene objects configured in place, not instantiated; the
            // mission icon gets the receivable count and the prefetched list.
            _traningIcon.SetParameter();
            var param = new MissionDisplayParameter();
            param.missionList = _missionList;
            _missionIcon.Init(MypageDisplayIcon.IconType.MISSION, _disp, _missionCount, null, param);
        }

        /// <summary>
        /// 通知アイコンのセットアップ
        /// </summary>
        public void SetNotiIcon()
        {
            // Resets the slot counter and starts a new list; existing instances are not destroyed
            // here, which is Reset's job. The order of the calls below is the top-to-bottom order
            // on screen, and skipped icons leave no gap because _iconIndex advances only when an
            // icon is created.
            _iconIndex = 0;
            _notiIconList = new List<MypageDisplayIcon>();
            // Gift and friend icons appear only with a nonzero count, e.g. five presents give a
            // gift icon showing 5.
            _AddIcon(MypageDisplayIcon.IconType.GIFT);
            _AddIcon(MypageDisplayIcon.IconType.FRIEND);
            _AddIcon(MypageDisplayIcon.IconType.TRANING);

            // GetBeginnerMissionInfo returns a MissionListEventInfo, so this binds to the
            // event-mission overload, which skips a null or locked result.
            _AddIcon(MypageDisplayIcon.IconType.BEGINNER_MISSION, GetBeginnerMissionInfo(_missionList));

            var list = GetEventMissionInfo(_missionList);
            foreach (var missionInfo in list) {
                // Locked event missions get no icon.
                if (!missionInfo.locked) {
                    //iconIdが入っていないところはスキップ
                    if (!string.IsNullOrEmpty(missionInfo.masterInfo.iconId)) {
                        _AddIcon(MypageDisplayIcon.IconType.EVENT_MISSION, missionInfo);
                    }
                }
            }

            //フォースストーリー
            foreach(var info in DalnomexDataManager.GetForceStory().forceStoryList) {
                // A force story shows while it is in term and has a type other than NONE; its icon
                // is added even with a count of zero and never marked new.
                if(info.type != GameEnum.ForceStoryType.NONE && info.isInTerm) {
                    _AddIcon(MypageDisplayIcon.IconType.FORCE_STORY, new MypageDisplayIconData( info.forceStoryId, info.type, false));
                }
            }

            //チョイスストーリー
            foreach (var info in DalnomexDataManager.GetChoiceStory().choiceStoryList.Values) {
                if (info.type != GameEnum.ForceStoryType.NONE && info.isInTerm) {
                    // A choice story passes !isPlayed as its new flag, which _AddIcon turns into
                    // an exclamation badge.
                    _AddIcon(MypageDisplayIcon.IconType.CHOICE_STORY, new MypageDisplayIconData(info.choiceStoryId, info.type, !info.isPlayed));
                }
            }
        }


        /// <summary>
        /// 管理するUIの切り替え
        /// </summary>
        public void ChangeUIActive(MypageDisplay.ViewMode viewMode)
        {
            // TOP shows the top panel and starts the ticker; VIEW shows the avatar view panel and
            // disables the center-change button. Visibility is set only through alpha, and the
            // chosen panel becomes the one SwitchUI toggles.
            switch (viewMode) {
                case MypageDisplay.ViewMode.TOP:
                    _mypageTopUIContainer.alpha = 1.0f;
                    _mypageViewUIContainer.alpha = 0.0f;
                    _currentUIContainer = _mypageTopUIContainer;
                    _ticker.ExecuteMoving();
                    break;
                case MypageDisplay.ViewMode.VIEW:
                    _mypageTopUIContainer.alpha = 0.0f;
                    _mypageViewUIContainer.alpha = 1.0f;
                    _currentUIContainer = _mypageViewUIContainer;
                    SetCenterChangeButtonActive(false);
                    break;
            }
        }

        /// <summary>
        /// UIの切り替え
        /// </summary>
        public void SwitchUI()
        {
            // Flips the current panel between 1 and 0: |1 - 1| = 0 and |0 - 1| = 1. The message
            // window follows, shown only when the panel ends up at exactly 1.
            _currentUIContainer.alpha = Mathf.Abs(_currentUIContainer.alpha - 1.0f);
            _messageWindow.SetActive(_IsCurrentUIContainerActive());
        }

        /// <summary>
        /// アローのコンテナを表示する
        /// </summary>
        public void SetActiveArrowContainer()
        {
            _arrowContainer.SetActive(true);
        }


        /// <summary>
        /// 現在のUIがアクティブかどうか
        /// </summary>
        /// <returns></returns>
        private bool _IsCurrentUIContainerActive()
        {
            // Exact comparison holds because this class only ever sets these alphas to 1.0f or
            // 0.0f.
            return _currentUIContainer.alpha == 1.0f;
        }

        /// <summary>
        /// 画面に表示するUIを作成をする
        /// </summary>
        public void CreateMessageWindow(string text, bool login, float displayTime)
        {
            // Hides the window first so an older message is not visible while the coroutine waits.
            _messageWindow.SetActive(false);

            StartCoroutine(_CreateMessageWindow(text, login, displayTime));
        }


        /// <summary>
        /// 画面に表示するUIを作成をする
        /// </summary>
        private IEnumerator _CreateMessageWindow(string text, bool login, float displayTime)
        {
            if (login) {
                // On login the message waits until ChangeUIActive has picked a panel and that
                // panel is fully visible; like any coroutine on this component, it stops if the
                // GameObject is deactivated.
                yield return new WaitUntil(() => _currentUIContainer != null && _IsCurrentUIContainerActive());
            }

            // The message is started even when the panel is hidden; the window is only made
            // visible if the panel is showing, and SwitchUI can reveal it later.
            _messageWindow.StartMessage(text, displayTime);

            if (_IsCurrentUIContainerActive()) {
                _messageWindow.SetActive(true);
            }
        }

        /// <summary>
        /// 画面に表示するUIを破棄する
        /// </summary>
        public void RemoveMessageWindow()
        {
            _messageWindow.FinishMessage();
        }


        /// <summary>
        /// センタ左移動ボタンのActive設定
        /// </summary>
        /// <param name="active"></param>
        public void SetCenterChangeButtonActive(bool active)
        {
            // Maps the flag onto the button's own enable and disable calls.
            if (active) {
                _centerChangeButton.Enabled();
            } else {
                _centerChangeButton.Disable();
            }
        }


        /// <summary>
        /// 通知アイコンの追加
        /// </summary>
        private void _AddIcon(MypageDisplayIcon.IconType type, MypageDisplayIconData iconData = null)
        {
            // Only GIFT, FRIEND and MISSION have counts; every other type gets 0.
            var num = _GetNotiCount(type);
            // Zero-count icons are skipped except for force and choice stories, and beginner or
            // event-mission types never pass through this overload, e.g. GIFT with a count of 0
            // adds nothing.
            if ((num == 0 && type != MypageDisplayIcon.IconType.FORCE_STORY && type != MypageDisplayIcon.IconType.CHOICE_STORY) || IsEventMissionType(type)) {
                return;
            }


            // The instance is parented, positioned and listed by SetIcon.
            var obj = Instantiate(_notiIconPref);

            SetIcon(obj);
            obj.Init(type, _disp, num, iconData, null);

            // The new flag matters only for choice stories; for them the iconData argument is
            // always given by SetNotiIcon.
            if(type == MypageDisplayIcon.IconType.CHOICE_STORY && iconData.isNew) {
                obj.SetExclamationBadge();
            }

            if(type == MypageDisplayIcon.IconType.GIFT) {
                // The gift balloon anchors itself to the gift icon's object.
                _giftBalloon.SetAnchors(obj.gameObject);
            }

            // Advanced only after an icon exists, so the next icon takes the next slot.
            _iconIndex++;
        }

        private void _AddIcon(MypageDisplayIcon.IconType type, MissionListEventInfo missionInfo, MypageDisplayIconData iconData = null)
        {
            // Accepts only beginner or event-mission types with unlocked, non-null info.
            if (!IsEventMissionType(type) || missionInfo == null || missionInfo.locked) {
                return;
            }

            var obj = Instantiate(_eventMissionIconPrefab);

            SetIcon(obj);
            // These icons get a count of 0 and are drawn from the event info; a tap goes to
            // OnClickEventMissionIcon.
            obj.Init(type, _disp, 0, iconData, null);
            obj.SetView(missionInfo);
            obj.SetOnClickAction(OnClickEventMissionIcon);

            _iconIndex++;
        }

        private void SetIcon(MypageDisplayIcon icon)
        {
            // The position is derived from the prefab's own local position, e.g. prefab at y = 0
            // with iconHeight 80 puts slot 2 at y = -160; x is unchanged and assigning a Vector2
            // sets z to 0.
            icon.transform.SetParent(_notiContainer.transform);
            Vector2 pos = _notiIconPref.transform.localPosition;
            pos.y -= _iconIndex * iconHeight;
            icon.transform.localPosition = pos;
            // Scale is forced back to one after reparenting into the container.
            icon.transform.localScale = Vector3.one;
            // Listed so Reset can destroy the icon and GetGiftIconTransform can find it.
            _notiIconList.Add(icon);
        }

        /// <summary>
        /// それぞれのアイコンタイプからどのカウントなのかをとる
        /// </summary>
        private int _GetNotiCount(MypageDisplayIcon.IconType type)
        {
            int num = 0;
            switch (type) {
                case MypageDisplayIcon.IconType.GIFT:
                    num = _giftCount;
                    break;
                case MypageDisplayIcon.IconType.FRIEND:
                    num = _friendCount;
                    break;
                case MypageDisplayIcon.IconType.MISSION:
                    num = _missionCount;
                    break;
                default:
                    break;
            }

            return num;
        }

        /// <summary>
        /// VRアイコンのActive設定
        /// </summary>
        public void SetVRIconActive(bool active)
        {
            // When VR is inactive a tap opens the coming-soon popup; when active the handler is
            // cleared.
            if (!active) {
                _vrIcon.onClick = _OpenCommingSoonPopup;
            } else {
                _vrIcon.onClick = null;
            }
        }

        /// <summary>
        /// VRのアイコンが押されたら表示するポップアップ
        /// </summary>
        private void _OpenCommingSoonPopup()
        {
            // The popup is created under this object's parent and closes from its single OK
            // button.
            var alertPopup = DalnomexCommonWindowBase.CreateCommonWindow(transform.parent.gameObject);
            alertPopup.SetTitle(Localize.Get("mypage.popup.vr")).SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S)
                .SetMessage("Coming Soon ...")
                .AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, () =>
                {
                    alertPopup.Close();
                }).Open();
        }

        private bool IsEventMissionType(MypageDisplayIcon.IconType type)
        {
            // These two types are the ones built from the event-mission prefab overload.
            return (type == MypageDisplayIcon.IconType.BEGINNER_MISSION || type == MypageDisplayIcon.IconType.EVENT_MISSION);
        }

        private void OnClickEventMissionIcon(MissionListEventInfo info)
        {
            // Unlike the banner route, no mission id is set, so no single mission is focused.
            var param = new MissionEventDisplayParameter();
            param.eventId = info.missionEventId;
            param.eventInfo = info;
            _manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.MISSION_EVENT, param);
        }

        /// <summary>
        /// Counts cleared missions in events that are neither locked nor fully received, plus
        /// cleared DAILY, BATTLE and OTHER missions, e.g. an open event with 2 cleared, a locked
        /// event with 3 cleared and 1 cleared daily gives 3.
        /// </summary>
        private int CalcRecievableNum(MissionListInfo info)
        {
            int recievableNum = 0;
            var joints = info.GetEvents();
            //イベント#4分加算
            foreach (var joint in joints) {
                //全取得済みか表示できない場合は加算しない
                if (joint.allReceived || joint.locked) {
                    continue;
                } else {
                    foreach (var missionInfo in joint.list) {
                        if (missionInfo.status == GameEnum.MissionStatus.cleared) {
                            recievableNum++;
                        }
                    }
                }
            }
            //基本ミッション#1分加算
            var day = info.GetMissions(GameEnum.MissionCategory.DAILY);
            // Battle and other missions are appended to the daily list so one loop counts all
            // three categories.
            day.AddRange(info.GetMissions(GameEnum.MissionCategory.BATTLE));
            day.AddRange(info.GetMissions(GameEnum.MissionCategory.OTHER));
            foreach (var missionInfo in day) {
                if (missionInfo.status == GameEnum.MissionStatus.cleared) {
                    recievableNum++;
                }
            }
            return recievableNum;
        }

        private MissionListEventInfo GetBeginnerMissionInfo(MissionListInfo info)
        {
            if (info == null) {
                return null;
            }
            var joints = info.GetEvents();
            foreach (var joint in joints) {
                // The beginner event is the first one whose icon id equals the beginner mission
                // icon name.
                if (joint.masterInfo != null && !string.IsNullOrEmpty(joint.masterInfo.iconId) && joint.masterInfo.iconId.Equals("img_ui_icon_mission_beginner")) {
                    return joint;
                }
            }
            return null;
        }

        private List<MissionListEventInfo> GetEventMissionInfo(MissionListInfo info)
        {
            List<MissionListEventInfo> result = new List<MissionListEventInfo>();
            if (info == null) {
                return result;
            }
            var joints = info.GetEvents();
            foreach (var joint in joints) {
                // Every other event with a non-empty icon id counts as an event mission; events
                // without master info or an icon id fall into neither group.
                if (joint.masterInfo != null && !string.IsNullOrEmpty(joint.masterInfo.iconId) && !joint.masterInfo.iconId.Equals("img_ui_icon_mission_beginner")) {
                    result.Add(joint);
                }
            }
            return result;
        }

        /// <summary>
        /// ギフト通知アイコンを取得
        /// </summary>
        /// <returns></returns>
        public Transform GetGiftIconTransform()
        {
            // Returns the first GIFT icon, or null when none was created, e.g. when the gift count
            // was 0.
            var obj = _notiIconList.Find(x => x.iconType == MypageDisplayIcon.IconType.GIFT);
            return (obj == null) ? null : obj.transform;
        }
    }
}
