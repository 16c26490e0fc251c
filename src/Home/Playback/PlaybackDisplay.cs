/*
 * Runs the story replay screen. A top menu leads to the main-story chapter and episode lists and
 * the event title and episode lists, or hands off to the character and end-content story maps. On
 * enable it reads the incoming parameter, hides the root panel, resets both lists and loads story
 * data over the network. When enabling completes, it switches to the chosen view and shows the
 * panel. Every view change goes through one coroutine: block input, play the current view's hide
 * tween, swap background and widgets, play the appear tween, then record the new view and restore
 * input.
 */
using UnityEngine;
using DG.Tweening;
namespace Home.Playback
{
    public class PlaybackDisplay : HomeDisplayBase
    {
        /// <summary>
        /// Arguments for opening this display. The defaults open the top menu with no area or event
        /// id, and the story-end callbacks below fill all three to reopen the same list.
        /// </summary>
        public class PlaybackDisplayParameter : TalsaRa.IDisplayChangeParameter
        {
            public PlaybackView ViewType { get; set; }
            public string AreaId { get; set; }
            public string EventId { get; set; }

            public PlaybackDisplayParameter()
            {
                ViewType = PlaybackView.PLAYBACK_TOP;
                AreaId = null;
                EventId = null;
            }
        }

        /// <summary>
        /// PLAYBACK_NONE means nothing is shown yet: _GetHideAnimation returns null for it, so the
        /// first transition after enabling plays no hide tween.
        /// </summary>
        public enum PlaybackView
        {
            PLAYBACK_NONE,
            PLAYBACK_TOP,
            PLAYBACK_MAIN_CHAPTER,
            PLAYBACK_MAIN_EPISODE,
            PLAYBACK_EVENT_TITLE,
            PLAYBACK_EVENT_EPISODE,
        }

        /// <summary>
        /// The view currently on screen. It is written only at the end of _ChangeView, so during a
        /// transition it still holds the previous view.
        /// </summary>
        private PlaybackView _viewType;

        [SerializeField] private MainStoryDragArea _mainStoryList;
        [SerializeField] private EventStoryDragArea _eventStoryList;
        [SerializeField] private PlayBackBg _backGround;
        [SerializeField] private UISprite _messageView;
        [SerializeField] private PlaybackMenu _menuContainer;
        [SerializeField] private EventBannerHolder _eventBanners;

        private UIPanel _rootPanel;
        /// <summary>
        /// View and ids taken from the display parameter on each enable: the ids preselect cells in
        /// CreateStoryCells, and the view is opened in OnHomeEnableComplete.
        /// </summary>
        private PlaybackView _selectedViewType;
        private string _selectedAreaId;
        private string _selectedEventId;
        /// <summary>
        /// False until _SetupStoryData finishes; SetEnableInputAction ANDs every request with it,
        /// so input stays off while data loads or after a failed load.
        /// </summary>
        private bool _storyDataLoaded;
        /// <summary>
        /// Cell click handlers return at once unless this is set.
        /// </summary>
        private bool _isActionEnabled;

        /// <summary>
        /// Registers under the PLAYBACK state, starts hidden, and routes all menu and list
        /// callbacks to the handlers below; _rootPanel is later used to fade the whole display by
        /// alpha.
        /// </summary>
        public override void OnStart()
        {
            RegisterScene(HomeSceneManager.DisplayState.PLAYBACK);
            this.SetActive(false);
            _menuContainer.OnClickMainStoryBtn = _OnClickMainStoryBtn;
            _menuContainer.OnClickCharaStoryBtn = _OnClickCharaStoryBtn;
            _menuContainer.OnClickEventStoryBtn = _OnClickEventStoryBtn;
            _menuContainer.OnClickECStoryBtn = _OnClickEndContentStoryBtn;
            _mainStoryList.OnStoryCellClick = _OnClickMainStoryCell;
            _mainStoryList.OnAreaCellClick = _OnClickAreaCell;
            _eventStoryList.OnStoryCellClick = _OnClickEventStoryCell;
            _eventStoryList.OnEventCellClick = _OnClickEventCell;
            _rootPanel = TalsaRa.MonoBehaviourExtend.WeakAddComponent<UIPanel>(gameObject);
        }

        /// <summary>
        /// Order matters: _GetDisplayParam must run before _SetupStoryData, which reads the
        /// selected ids. _viewType is reset to NONE so the first ChangeView skips the hide step,
        /// and alpha 0 keeps the lists hidden while they rebuild.
        /// </summary>
        protected override System.Collections.IEnumerator OnHomeEnableStartCoroutine()
        {
            _storyDataLoaded = false;
            _rootPanel.alpha = 0.0f;
            manager.backgroundController.Set3DStageActive(false);
            _GetDisplayParam();
            _viewType = PlaybackView.PLAYBACK_NONE;
            _mainStoryList.InitStoryList();
            _eventStoryList.InitStoryList();
            yield return StartCoroutine(_SetupStoryData());
        }

        /// <summary>
        /// Installs the back-button override, opens the view chosen by the parameter, and makes the
        /// panel visible again.
        /// </summary>
        protected override void OnHomeEnableComplete()
        {
            manager.ui.backButton.ClickOverrideAction = _OnClickBackBtn;
            manager.ui.backButton.SetActive(true);
            ChangeView(_selectedViewType);
            _rootPanel.alpha = 1.0f;
        }
        /// <summary>
        /// Removes the back-button override and drops list cells, banners and the selected ids, so
        /// the next enable starts only from its own parameter.
        /// </summary>
        protected override void OnHomeDisableComplete()
        {
            manager.ui.backButton.ClickOverrideAction = null;
            _mainStoryList.ClearStoryList();
            _eventStoryList.ClearStoryList();
            _eventBanners.ClearBanners();
            _selectedAreaId = null;
            _selectedEventId = null;
        }

        /// <summary>
        /// Input is allowed only when both the caller and the loaded flag agree; for example,
        /// enable = true before data has loaded leaves scrolling, menu buttons and cell clicks all
        /// off.
        /// </summary>
        public override void SetEnableInputAction(bool enable)
        {
            _isActionEnabled = enable && _storyDataLoaded;
            _mainStoryList.ScrollEnable = (enable && _storyDataLoaded);
            _eventStoryList.ScrollEnable = (enable && _storyDataLoaded);
            _menuContainer.SetActionEnabled(enable && _storyDataLoaded);
        }

        private void _OnClickMainStoryBtn()
        {
            ChangeView(PlaybackView.PLAYBACK_MAIN_CHAPTER);
        }

        /// <summary>
        /// Input is turned off before switching so no second tap starts another switch.
        /// ReturnDisplay PLAYBACK tells the story map which display to come back to.
        /// </summary>
        private void _OnClickEndContentStoryBtn()
        {
            SetEnableInputAction(false);
            var p = new Home.Storymap.EndContentStoryMapDisplayParameter();
            p.ReturnDisplay = HomeSceneManager.DisplayState.PLAYBACK;
            manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.END_CONTENT_STORY_MAP, p);
        }

        /// <summary>
        /// Same pattern as the end-content button, but opens the character story map.
        /// </summary>
        private void _OnClickCharaStoryBtn()
        {
            SetEnableInputAction(false);
            Home.Storymap.StoryMapDisplayParameter p = new Home.Storymap.StoryMapDisplayParameter();
            p.ReturnDisplay = HomeSceneManager.DisplayState.PLAYBACK;
            manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.STORY_MAP, p);
        }

        private void _OnClickEventStoryBtn()
        {
            ChangeView(PlaybackView.PLAYBACK_EVENT_TITLE);
        }

        /// <summary>
        /// In the chapter list a tap only opens the episode list; in the episode list it starts the
        /// main scenario for stageId. Input is disabled first either way, and ChangeView turns it
        /// back on when the transition ends.
        /// </summary>
        private void _OnClickMainStoryCell(string stageId = null)
        {
            if (!_isActionEnabled)
            {
                return;
            }

            // 入力をストップ
            SetEnableInputAction(false);
            TalsaRa.SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);

            switch (_viewType)
            {
                case PlaybackView.PLAYBACK_MAIN_CHAPTER:
                    {
                        // エピソード一覧へ
                        ChangeView(PlaybackView.PLAYBACK_MAIN_EPISODE);
                        break;
                    }
                case PlaybackView.PLAYBACK_MAIN_EPISODE:
                    {
                        // シナリオへ
                        var p = new ScriptDisplayParameter();
                        // Runs when the scenario ends, whether or not it succeeded. It reopens
                        // this display with the current view (the episode list) and both lists'
                        // selected ids, so the player lands back where they were.
                        p.OnScriptEnd = (isSuccess) =>
                        {
                            var param = new PlaybackDisplayParameter();
                            param.ViewType = _viewType;
                            param.AreaId = _mainStoryList.SelectedAreaId;
                            param.EventId = _eventStoryList.SelectedEventId;
                            manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.PLAYBACK, param);
                        };
                        p.Type = GameEnum.StoryType.MAIN;
                        p.StageId = stageId;
                        manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.STORY_VIEW, p);
                        break;
                    }
            }
        }

        /// <summary>
        /// Mirrors _OnClickMainStoryCell for event stories: the title list leads to the episode
        /// list, and the episode list starts the scenario.
        /// </summary>
        private void _OnClickEventStoryCell(EventStoryVirtualCell vCell)
        {
            if (!_isActionEnabled)
            {
                return;
            }

            // 入力をストップ
            SetEnableInputAction(false);
            TalsaRa.SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);


            switch (_viewType)
            {
                case PlaybackView.PLAYBACK_EVENT_TITLE:
                    {
                        // エピソード一覧へ
                        ChangeView(PlaybackView.PLAYBACK_EVENT_EPISODE);
                        break;
                    }
                case PlaybackView.PLAYBACK_EVENT_EPISODE:
                    {
                        // シナリオへ
                        var p = new ScriptDisplayParameter();
                        p.OnScriptEnd = (isSuccess) =>
                        {
                            var param = new PlaybackDisplayParameter();
                            param.ViewType = _viewType;
                            param.AreaId = _mainStoryList.SelectedAreaId;
                            param.EventId = _eventStoryList.SelectedEventId;
                            manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.PLAYBACK, param);
                        };
                        // Tower entries pass the cell's id as StoryDataId with type TOWER; other
                        // events pass it as StageId with type EVENT.
                        if (vCell.IsTower)
                        {
                            p.Type = GameEnum.StoryType.TOWER;
                            p.StoryDataId = vCell.StageId;
                        }
                        else
                        {
                            p.Type = GameEnum.StoryType.EVENT;
                            p.StageId = vCell.StageId;
                        }
                        manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.STORY_VIEW, p);
                        break;
                    }
            }
        }

        /// <summary>
        /// Selecting an area only refreshes the background's title, subtitle and image; the view
        /// itself is unchanged.
        /// </summary>
        private void _OnClickAreaCell(string title, string subTitle, string imgPath)
        {
            _backGround.SetupQuestStageInfo(title, subTitle, imgPath);
        }

        /// <summary>
        /// Selecting an event refreshes the background with its image, term text and tower flag.
        /// </summary>
        private void _OnClickEventCell(EventStoryVirtualCell vCell)
        {
            _backGround.SetupEventStageInfo(vCell.Background, vCell.Term, vCell.IsTower);
        }

        /// <summary>
        /// The back button is hidden at once; ChangeView shows it again when its transition ends.
        /// From TOP the player leaves for MY_PAGE; deeper views step back one level: episode to
        /// chapter or title, chapter or title to TOP.
        /// </summary>
        private void _OnClickBackBtn()
        {
            manager.ui.backButton.SetActive(false);
            switch (_viewType)
            {
                case PlaybackView.PLAYBACK_TOP:
                    // TOPで押された時はマイページへ
                    SetEnableInputAction(false);
                    manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.MY_PAGE);
                    break;

                case PlaybackView.PLAYBACK_MAIN_CHAPTER:
                case PlaybackView.PLAYBACK_EVENT_TITLE:
                    // Chapter, Titleで押された時はTOPへ
                    ChangeView(PlaybackView.PLAYBACK_TOP);
                    break;

                case PlaybackView.PLAYBACK_MAIN_EPISODE:
                    // MainEpisodeで押された時はChapterへ
                    ChangeView(PlaybackView.PLAYBACK_MAIN_CHAPTER);
                    break;

                case PlaybackView.PLAYBACK_EVENT_EPISODE:
                    // EventEpisodeで押された時はTitleへ
                    ChangeView(PlaybackView.PLAYBACK_EVENT_TITLE);
                    break;
            }
        }

        /// <summary>
        /// Loads main and event story lists in one request. The delegate builds stories only when
        /// both responses are non-null and returns true in that case. On failure the game returns
        /// to the title scene and the coroutine stops, leaving _storyDataLoaded false.
        /// </summary>
        private System.Collections.IEnumerator _SetupStoryData()
        {
            Network.UserStoriesInfo stories = null;

            Network.MainStoryConnection connection;
            yield return connection = new Network.MainStoryConnection(
                delegate (Dalnomex.Api.StoryMainStoriesResponseDto dto, Dalnomex.Api.StoryEventStoriesResponseDto dto2)
                {
                    if (dto == null)
                    {
                        return false;
                    }
                    if (dto2 == null)
                    {
                        return false;
                    }
                    
                    stories = new Network.UserStoriesInfo(dto);
                    stories.UpdateEventStories(dto2);

                    return true;
                });

            if (false == connection.IsSuccess)
            {
                DalnomexErrorUtility.ReturnToTitleScene();
                yield break;
            }

            // Passing the remembered ids lets each list preselect the area or event the player had
            // open before leaving for a scenario.
            _mainStoryList.CreateStoryCells(stories.main, _selectedAreaId);
            _eventStoryList.CreateStoryCells(stories.eventStories, _selectedEventId);

            // イベントの途中画面でバックされた場合のためにイベント系クエストの背景を表示しなおす
            if(null != _selectedEventId && _selectedViewType == PlaybackView.PLAYBACK_EVENT_EPISODE)
            {
                // No event cell has been clicked during this enable, so the background is rebuilt
                // from the stored event info instead.
                Network.UserEventStoriesInfo evInfo = stories.GetEventInfo(_selectedEventId);
                _backGround.SetupEventStageInfo(evInfo.imagePath, evInfo.GetTermString(), evInfo.isTower);
            }

            // Set only after both lists are built; input actually turns on at the end of the first
            // _ChangeView, which calls SetEnableInputAction(true).
            _storyDataLoaded = true;
        }

        /// <summary>
        /// Fire-and-forget: callers return immediately while the transition runs over several
        /// frames.
        /// </summary>
        private void ChangeView(PlaybackView type)
        {
            StartCoroutine(_ChangeView(type));
        }

        /// <summary>
        /// Steps run strictly in sequence: input and back button off, wait for the old view to
        /// animate out, change background, set up and animate in the new view, then commit
        /// _viewType and restore input.
        /// </summary>
        private System.Collections.IEnumerator _ChangeView(PlaybackView type)
        {
            SetEnableInputAction(false);
            manager.ui.backButton.SetActive(false);
            var hideSeq = _GetHideAnimation();
            if (null != hideSeq)
            {
                hideSeq.Play();
                yield return hideSeq.WaitForCompletion();
            }

            _backGround.ChangePlaybackBg(type);
            var appearSeq = _SetupView(type);
            if (null != appearSeq)
            {
                appearSeq.Play();
                yield return appearSeq.WaitForCompletion();
            }

            _viewType = type;
            SetEnableInputAction(true);
            manager.ui.backButton.SetActive(true);
        }

        /// <summary>
        /// Shows the widgets for the requested view and returns its appear tween. It returns null
        /// when the target list has no contents, in which case the message sprite is shown instead
        /// and _ChangeView does not wait.
        /// </summary>
        private DG.Tweening.Sequence _SetupView(PlaybackView type)
        {
            DG.Tweening.Sequence appearSeq = null;
            switch (type)
            {
                case PlaybackView.PLAYBACK_TOP:
                    _menuContainer.SetActive(true);
                    _messageView.gameObject.SetActive(false);
                    _mainStoryList.gameObject.SetActive(false);
                    _eventStoryList.gameObject.SetActive(false);
                    appearSeq = _menuContainer.ListAnimation(true);
                    break;
                case PlaybackView.PLAYBACK_MAIN_CHAPTER:
                case PlaybackView.PLAYBACK_MAIN_EPISODE:
                    _menuContainer.SetActive(false);
                    _eventStoryList.gameObject.SetActive(false);
                    // Example: an empty main list (ContentsCount 0) hides the list and shows
                    // _messageView, with no tween.
                    if (_mainStoryList.ContentsCount > 0)
                    {
                        _mainStoryList.gameObject.SetActive(true);
                        _mainStoryList.ChangeList(type);
                        _messageView.gameObject.SetActive(false);
                        appearSeq = _mainStoryList.ListAnimation(true);
                    }
                    else
                    {
                        _mainStoryList.gameObject.SetActive(false);
                        _messageView.gameObject.SetActive(true);
                    }
                    break;
                case PlaybackView.PLAYBACK_EVENT_TITLE:
                case PlaybackView.PLAYBACK_EVENT_EPISODE:
                    _menuContainer.SetActive(false);
                    _mainStoryList.gameObject.SetActive(false);
                    if (_eventStoryList.ContentsCount > 0)
                    {
                        _eventStoryList.gameObject.SetActive(true);
                        _eventStoryList.ChangeList(type);
                        _messageView.gameObject.SetActive(false);
                        appearSeq = _eventStoryList.ListAnimation(true);
                    }
                    else
                    {
                        _eventStoryList.gameObject.SetActive(false);
                        _messageView.gameObject.SetActive(true);
                    }
                    break;
            }
            return appearSeq;
        }

        /// <summary>
        /// Returns the hide tween for the view currently on screen, or null for NONE or for an
        /// empty list, which had no list animation to reverse; every enum value has a case.
        /// </summary>
        private DG.Tweening.Sequence _GetHideAnimation()
        {
            var sequence = DG.Tweening.DOTween.Sequence();
            switch (_viewType)
            {
                case PlaybackView.PLAYBACK_NONE:
                    sequence = null;
                    break;
                case PlaybackView.PLAYBACK_TOP:
                    sequence = _menuContainer.ListAnimation(false);
                    break;
                case PlaybackView.PLAYBACK_MAIN_CHAPTER:
                case PlaybackView.PLAYBACK_MAIN_EPISODE:
                    if (_mainStoryList.ContentsCount > 0)
                    {
                        sequence = _mainStoryList.ListAnimation(false);
                    }
                    else
                    {
                        sequence = null;
                    }
                    break;
                case PlaybackView.PLAYBACK_EVENT_TITLE:
                case PlaybackView.PLAYBACK_EVENT_EPISODE:
                    if (_eventStoryList.ContentsCount > 0)
                    {
                        sequence = _eventStoryList.ListAnimation(false);
                    }
                    else
                    {
                        sequence = null;
                    }
                    break;
            }
            return sequence;
        }

        /// <summary>
        /// Falls back to TOP with no ids; if Parameter.parameter is null or not a
        /// PlaybackDisplayParameter, the as-cast yields null and the defaults stay.
        /// </summary>
        private void _GetDisplayParam()
        {
            _selectedViewType = PlaybackView.PLAYBACK_TOP;
            _selectedAreaId = null;
            _selectedEventId = null;
            var param = Parameter.parameter as PlaybackDisplayParameter;
            if (null != param)
            {
                _selectedViewType = param.ViewType;
                _selectedAreaId = param.AreaId;
                _selectedEventId = param.EventId;
            }
        }
    }
}
