/*
 * Runs the story screen where the player picks a character and browses that character's character
 * stories and card stories in two tabbed drag lists. On enable it hides the panel, reads the
 * display parameter and shows no tab; once the tutorial popup finishes it either opens character
 * selection or fetches the story lists over the network. Choosing a story switches to the story
 * viewer, whose end callback reopens this screen with the same character, tab, return target and
 * any rewards, which then appear in a reward window. _storyDataLoaded gates list scrolling, so
 * scrolling stays off until a fetch has built the cells.
 */
using UnityEngine;
using System;
using System.Collections;
using Network;
using TalsaRa;
using Dalnomex.Api;
using DG.Tweening;

namespace Home.Storymap
{
    public class StoryMapDisplay : HomeDisplayBase
    {
        private const float LIST_TOP_MARGIN = 366f;
        private const float LIST_BOTTOM_MARGIN = 280f;
        private const string HELP_CARDSTORY_SUBPATH = "chara_memory";

        [SerializeField]
        private CharacterInfoView _charaInfo;
        [SerializeField]
        private CharacterStoryDragArea _charaStoryDragArea;
        [SerializeField]
        private CardStoryDragArea _cardStoryDragArea;
        [SerializeField]
        private DalnomexButtonBase _btnChangeCharacter;
        [SerializeField]
        private StoryListTab _listTab;
        [SerializeField]
        private StoryListFilter _checkStoryFilter;
        [SerializeField]
        private MessageView _messageView;
        [SerializeField]
        private CharacterSelectWindow _charaSelectPopup;
        [SerializeField]
        private StoryDressOptionBox dressToggleBox;

        private UIPanel _rootPanel;
        /// <summary>
        /// Screen the back button returns to; it is only assigned from a display parameter, so
        /// without one it keeps its previous value.
        /// </summary>
        private HomeSceneManager.DisplayState _returnDisplay;
        private GameEnum.StoryType _selectedStoryType;
        private string _selectedCharacterId;
        /// <summary>
        /// Set only after story cells are built; SetEnableInputAction never enables scrolling while
        /// it is false.
        /// </summary>
        private bool _storyDataLoaded = false;
        /// <summary>
        /// Rewards handed back from a finished story; shown once after the lists load and then
        /// cleared.
        /// </summary>
        private RewardDto _rewards;

        public override void OnStart()
        {
            RegisterScene(HomeSceneManager.DisplayState.STORY_MAP);
            SetActive(false);

            var listAreaSizeChanger = new ListAreaSizeChanger(LIST_TOP_MARGIN, LIST_BOTTOM_MARGIN);
            listAreaSizeChanger.ApplyTo(_charaStoryDragArea);
            listAreaSizeChanger.ApplyTo(_cardStoryDragArea);

            _charaStoryDragArea.OnCellClick = OnStorySelect;
            _cardStoryDragArea.OnCellClick = OnStorySelect;

            _listTab.OnSelectTab = OnChangeStoryListTab;
            _checkStoryFilter.onClick = OnToggleFilter;
            _messageView.OnClickHelpButton = OnClickHelp;
            _btnChangeCharacter.onClick = OnChangeCharacter;

            // The root panel's alpha is 0 during setup and set to 1 in OnHomeEnableComplete,
            // hiding the screen while it is prepared.
            _rootPanel = gameObject.WeakAddComponent<UIPanel>();
        }

        protected override IEnumerator OnHomeEnableStartCoroutine()
        {
            _rootPanel.alpha = 0f;

            _storyDataLoaded = false;
            manager.backgroundController.Set3DStageActive(false);

            _GetDisplayParam();

            _checkStoryFilter.IsChecked = false;
            _checkStoryFilter.SetBaseAnchor(footerAncTarget);

            _charaStoryDragArea.InitStoryList();
            _cardStoryDragArea.InitStoryList();
            // Starting with NONE hides both lists and clears the tab badges until story data
            // arrives.
            _ChangeStoryListType(GameEnum.StoryType.NONE);

            // Character info is filled at once when a character is known; the stories themselves
            // load later from OnTutorialFinished.
            if (!string.IsNullOrEmpty(_selectedCharacterId))
            {
                _charaInfo.SetCharacterInfo(_selectedCharacterId);
            }
            yield break;
        }

        protected override void OnHomeEnableComplete()
        {
            manager.ui.backButton.ClickOverrideAction = OnClickBackBtn;
            manager.ui.backButton.SetActive(true);
            manager.ui.footer.UpdateStoryButton();

            _rootPanel.alpha = 1f;

            // Story loading waits for the tutorial popup, because OnTutorialFinished is the
            // callback that starts it.
            manager.popupTutorialController.Show(PopupTutorialType.CHARACTER_STORY, OnTutorialFinished);
            DalnomexAndroidBackKey.CreateKeyBindObjectHome(gameObject, manager, 90);
        }

        protected override void OnHomeDisableComplete()
        {
            manager.ui.backButton.ClickOverrideAction = null;
            _charaStoryDragArea.ClearStoryList();
            _cardStoryDragArea.ClearStoryList();
        }

        public override void SetEnableInputAction(bool enable)
        {
            // Scrolling is only allowed once story data has loaded, whatever enable says.
            _charaStoryDragArea.ScrollEnable = enable && _storyDataLoaded;
            _cardStoryDragArea.ScrollEnable = enable && _storyDataLoaded;
        }

        protected void OnToggleFilter()
        {
            // After the flipped filter is applied to both lists, the current tab is redrawn so the
            // empty-list message matches the filter state.
            _checkStoryFilter.IsChecked = !_checkStoryFilter.IsChecked;
            _charaStoryDragArea.SetFilter(_checkStoryFilter.IsChecked);
            _cardStoryDragArea.SetFilter(_checkStoryFilter.IsChecked);

            _ChangeStoryListType(_selectedStoryType);
        }

        protected void OnClickBackBtn()
        {
            // Only CHARACTER returns to a specific screen, with the character preselected; every
            // other value, including the default, goes to PLAYBACK.
            switch (_returnDisplay)
            {
                case HomeSceneManager.DisplayState.CHARACTER:
                    var param = new global::Home.Character.CharacterDisplayParameter();
                    param.SelectedCharacterId = _selectedCharacterId;
                    manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.CHARACTER, param);
                    break;

                case HomeSceneManager.DisplayState.PLAYBACK:
                default:
                    manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.PLAYBACK);
                    break;
            }
        }

        protected void OnClickHelp()
        {
            // 入力を無効にする
            SetEnableInputAction(false);

            var window = HelpWindow.OpenWindow(gameObject, HelpWindow.HelpCategory.DETAIL, HELP_CARDSTORY_SUBPATH);
            window.OnCloseWindow = () =>
            {
                // 入力を有効に戻す
                SetEnableInputAction(true);
            };
        }

        protected void OnChangeStoryListTab(GameEnum.StoryType type)
        {
            _ChangeStoryListType(type);
            _selectedStoryType = type;
        }

        IEnumerator _SetStoryDataByCharacterId()
        {
            // 通信
            UserStoriesInfo info = null;
            // The callback returns false for a null DTO and otherwise builds info; info is read
            // below only when the connection reports success.
            var connection = new CharacterStoryConnection(_selectedCharacterId, (dto) =>
            {
                if (dto == null)
                {
                    return false;
                }
                info = new UserStoriesInfo(dto);
                return true;
            });
            yield return connection;

            // リトルエラー判定
            if (!connection.IsSuccess)
            {
                // On failure the lists stay empty and _storyDataLoaded stays false, so scrolling
                // remains disabled.
                yield break;
            }

            _charaStoryDragArea.CreateStoryCells(info.chara);
            _cardStoryDragArea.CreateStoryCells(info.card);
            // Each tab's badge gets 1 when that kind of story has new entries, else 0.
            _listTab.SetupNotiIcon(info.newCharaStory ? 1 : 0, info.newCardStory ? 1 : 0);

            // One frame passes between creating the cells and making the drag areas visible.
            yield return null;

            // 受け入れるビューが存在していないと
            // SortUpdateが無限再起呼び出しになることがある
            _charaStoryDragArea.SetVisible(true);
            _cardStoryDragArea.SetVisible(true);

            // Reapplies the selected tab now that cell counts are known, choosing between the list
            // and an empty-state message.
            _ChangeStoryListType(_selectedStoryType);

            _storyDataLoaded = true;

            // 報酬演出をする
            if(_rewards != null && RewardHelper.HasRewards(_rewards)) {
                SetEnableInputAction(false);
                var rewardWindow = BattleResultRewardWindow.Create(gameObject, BattleResultRewardWindow.BattleResultRewardType.STORY_CLEAR, _rewards);
                rewardWindow.AddButton<BattleResultRewardWindow>(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, () => {
                    rewardWindow.Close();

                    // 表示の更新
                    SetEnableInputAction(true);

                    _rewards = null;
                });
                rewardWindow.Open();

            } else {
                SetEnableInputAction(true);
            }
        }

        /// <summary>
        /// For CHARACTER or CARD it shows that list, or an empty-state message worded by whether
        /// the new-story filter is on when the list has no cells. The dress toggle fades in only
        /// for the character tab. Any other type, such as NONE, hides both areas and clears the tab
        /// badges. The tab highlight is set in every case.
        /// </summary>
        void _ChangeStoryListType(GameEnum.StoryType type)
        {
            switch (type)
            {
                case GameEnum.StoryType.CHARACTER:
                    _cardStoryDragArea.gameObject.SetActive(false);

                    if (_charaStoryDragArea.StoryCellCount > 0)
                    {
                        _charaStoryDragArea.gameObject.SetActive(true);
                        _charaStoryDragArea.ListAppearAnimation();
                        _messageView.SetMessage(MessageView.MessageType.INVISIBLE);
                    }
                    else
                    {
                        _charaStoryDragArea.gameObject.SetActive(false);

                        if (_checkStoryFilter.IsChecked)
                        {
                            _messageView.SetMessage(MessageView.MessageType.NO_CHARA_NEW_STORY);
                        }
                        else
                        {
                            _messageView.SetMessage(MessageView.MessageType.NO_CHARA_STORY);
                        }
                    }

                    dressToggleBox.ShowFade();

                    break;

                case GameEnum.StoryType.CARD:
                    _charaStoryDragArea.gameObject.SetActive(false);

                    if (_cardStoryDragArea.StoryCellCount > 0)
                    {
                        _cardStoryDragArea.gameObject.SetActive(true);
                        _cardStoryDragArea.ListAppearAnimation();
                        _messageView.SetMessage(MessageView.MessageType.INVISIBLE);
                    }
                    else
                    {
                        _cardStoryDragArea.gameObject.SetActive(false);

                        if (_checkStoryFilter.IsChecked)
                        {
                            _messageView.SetMessage(MessageView.MessageType.NO_CARD_NEW_STORY);
                        }
                        else
                        {
                            _messageView.SetMessage(MessageView.MessageType.NO_CARD_STORY);
                        }
                    }

                    dressToggleBox.HideFade();

                    break;

                default:
                    _messageView.SetMessage(MessageView.MessageType.INVISIBLE);
                    _charaStoryDragArea.SetVisible(false);
                    _cardStoryDragArea.SetVisible(false);
                    _listTab.SetupNotiIcon(0, 0);
                    break;
            }
            _listTab.SetActiveTab(type);
        }

        protected void OnChangeCharacter()
        {
            // The flag is cleared before input is disabled, so scrolling stays off until the next
            // character's data loads or the selection is cancelled.
            _storyDataLoaded = false;

            SetEnableInputAction(false);
            _charaSelectPopup.OpenWindow(gameObject, OnDecideCharacter, OnSelectCharacterCanceled, CharacterSelectCell.ViewType.INTIMACY);
        }
        
        protected void OnSelectCharacterCanceled()
        {
            // キャラが未選択の場合は選択する
            if (string.IsNullOrEmpty(_selectedCharacterId))
            {
                OnDecideCharacter(DalnomexDataManager.GetUser().GetSystemVoiceCharacter());
            }
            else
            {
                // Otherwise the previous character's lists are still in place, so loading is
                // marked done again and input restored.
                _storyDataLoaded = true;
                SetEnableInputAction(true);
                _charaSelectPopup.CloseWindow();
            }
        }

        protected void OnDecideCharacter(string charaId)
        {
            _selectedCharacterId = charaId;

            // キャラを選択する場合はキャラタブ
            if (_selectedStoryType == GameEnum.StoryType.NONE)
            {
                _selectedStoryType = GameEnum.StoryType.CHARACTER;
            }

            _charaInfo.SetCharacterInfo(_selectedCharacterId);
            StartCoroutine(_SetStoryDataByCharacterId());
            _charaSelectPopup.CloseWindow();
        }
        protected void OnTutorialFinished()
        {
            // Without a character the selection window opens first; otherwise the known
            // character's stories are fetched directly.
            if (string.IsNullOrEmpty(_selectedCharacterId))
            {
                OnChangeCharacter();
            }
            else
            {
                StartCoroutine(_SetStoryDataByCharacterId());
            }
        }

        void _GetDisplayParam()
        {
            // Defaults are reset on each enable and a parameter overrides them; a missing
            // character forces NONE whatever type the parameter gave.
            _selectedCharacterId = null;
            _selectedStoryType = GameEnum.StoryType.CHARACTER;
            _rewards = null;
            var param = Parameter.parameter as StoryMapDisplayParameter;
            if (param != null)
            {
                _selectedCharacterId = param.SelectedCharacterId;
                _selectedStoryType = param.SelectedStoryType;
                _returnDisplay = param.ReturnDisplay;
                _rewards = param.Rewards;
            }
            // 「選択無し」の場合にストーリータブは表示できない仕様のため
            if (string.IsNullOrEmpty(_selectedCharacterId))
            {
                _selectedStoryType = GameEnum.StoryType.NONE;
            }
        }

        /// <summary>
        /// OnStoryEnd is passed as the end callback, so finishing the story comes back to this
        /// screen through it.
        /// </summary>
        protected void OnStorySelect(string storyId, bool isVR = false)
        {
            var parameter = new ScriptDisplayParameter();
            parameter.OnScriptEndWithRewards = OnStoryEnd;
            parameter.StoryDataId = storyId;
            parameter.CharacterId = _selectedCharacterId;
            parameter.Type = _selectedStoryType;
            parameter.IsVR = isVR;

            manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.STORY_VIEW, parameter);
        }
        
        /// <summary>
        /// Reopens this screen with the current character, tab and return target so they survive
        /// the story viewer; the rewards ride along in the parameter and are shown after the
        /// reload.
        /// </summary>
        protected void OnStoryEnd(bool isSuccess, RewardDto rewards)
        {
            var param = new StoryMapDisplayParameter();
            param.SelectedCharacterId = _selectedCharacterId;
            param.SelectedStoryType = _selectedStoryType;
            param.ReturnDisplay = _returnDisplay;
            param.Rewards = rewards;
            manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.STORY_MAP, param);
        }
    }
}
