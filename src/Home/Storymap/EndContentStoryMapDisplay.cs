/*
 * Shows the end-content stories of one selected character and starts a chosen story. On enable it
 * hides itself, reads the display parameter, rebuilds the empty list pool and fetches every
 * end-content story from the server. When enabling completes it either opens character selection
 * (no character given) or builds the list for that character from the fetched response. Choosing a
 * story requests its script and switches to the story view, whose end callback reopens this screen
 * with the same character and return target. _storyDataLoaded gates list scrolling so input stays
 * off while the list is being built or the selector is open.
 */
using Network;
using TalsaRa;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Dalnomex.Api;

namespace Home.Storymap
{
    public class EndContentStoryMapDisplay : HomeDisplayBase
    {
        //===================================================================
        // 定数
        //===================================================================
        const float LIST_TOP_MARGIN = 366.0f;
        /// <summary>
        /// Margins handed to ListAreaSizeChanger in OnStart to size the list area.
        /// </summary>
        const float LIST_BOTTOM_MARGIN = 250.0f;
        //===================================================================
        // プロパティ
        //===================================================================
        [SerializeField] private CharacterInfoView _charaInfo;
        [SerializeField] private EndContentStoryDragArea _storyDragArea;
        [SerializeField] private DalnomexButtonBase _btnChangeCharacter;
        [SerializeField] private CharacterSelectWindow _charaSelectPopup;

        [SerializeField] private UIWidget _emptyMessage;


        //===================================================================
        // ローカル変数
        //===================================================================
        private UIPanel _rootPanel;
        /// <summary>
        /// Screen the back button returns to; kept from an earlier visit when no parameter is
        /// supplied.
        /// </summary>
        private HomeSceneManager.DisplayState _returnDisplay;

        /// <summary>
        /// Whole server response for all characters; it is filtered per character each time the
        /// list is built.
        /// </summary>
        private StoryEcStoriesResponseDto _ecStoryResponse;
        private string _selectedCharacterId; // 選択キャラ
        private bool _storyDataLoaded;

        //===================================================================
        // 描画メソッド
        //===================================================================
        public override void OnStart()
        {
            RegisterScene(HomeSceneManager.DisplayState.END_CONTENT_STORY_MAP);
            SetActive(false);

            //描画エリア下部
            var resizer = new ListAreaSizeChanger(LIST_TOP_MARGIN, LIST_BOTTOM_MARGIN);
            resizer.ApplyTo(_storyDragArea);

            _storyDragArea.OnCellClick = new System.Action<string, bool>(this.OnStorySelect);
            _btnChangeCharacter.onClick = OnChangeCharacter;

            // Root panel alpha is used to hide the screen while it loads and show it once enabling
            // completes.
            _rootPanel = MonoBehaviourExtend.WeakAddComponent<UIPanel>(this.gameObject);
        }

        protected override IEnumerator OnHomeEnableStartCoroutine()
        {
            // Starts invisible and with scrolling gated off until data is loaded and the list is
            // built.
            _rootPanel.alpha = 0.0f;
            _storyDataLoaded = false;
            manager.backgroundController.Set3DStageActive(false);
            _emptyMessage.gameObject.SetActive(false);
            _GetDisplayParam();

            _storyDragArea.InitStoryList();
            _storyDragArea.SetVisible(false);

            // =========================
            // 下部エリアのセットアップ
            // =========================
            if (!string.IsNullOrEmpty(_selectedCharacterId))
            {
                _charaInfo.SetCharacterInfo(_selectedCharacterId);
            }
            // Only fetches data here; the list is built later in OnHomeEnableComplete, once a
            // character is known.
            yield return StartCoroutine(GetStoryData());
        }

        protected override void OnHomeEnableComplete()
        {
            manager.ui.backButton.ClickOverrideAction = OnClickBackBtn;
            manager.ui.backButton.SetActive(true);
            manager.ui.footer.UpdateStoryButton();
            _rootPanel.alpha = 1.0f;
            if (string.IsNullOrEmpty(_selectedCharacterId))
            {
                // With no character the list would be empty, so the selector opens; choosing or
                // cancelling there builds the list.
                OnChangeCharacter();//リストが空っぽなので「キャラ選択モード」へ移行する
            }
            else
            {
                StartCoroutine(_SetStoryDataByCharacterId());//リストを正しい情報で生成する
                DalnomexAndroidBackKey.CreateKeyBindObjectHome(this.gameObject, this.manager, 90);
            }
        }

        protected override void OnHomeDisableComplete()
        {
            manager.ui.backButton.ClickOverrideAction = null;
            _storyDragArea.ClearStoryList();
        }

        public override void SetEnableInputAction(bool enable)
        {
            // Scrolling is on only when the caller allows input and the story list has been built.
            _storyDragArea.ScrollEnable = enable && _storyDataLoaded;
        }

        // ==========================================================================================
        // Protected/Private method
        // ==========================================================================================
        protected void OnClickBackBtn()
        {
            // Only CHARACTER returns to the character screen, carrying the current selection;
            // PLAYBACK and every other value go to the playback screen.
            switch (_returnDisplay)
            {
                case HomeSceneManager.DisplayState.CHARACTER:
                    Home.Character.CharacterDisplayParameter p = new Home.Character.CharacterDisplayParameter();
                    p.SelectedCharacterId = _selectedCharacterId;
                    manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.CHARACTER, p);
                    break;
                case HomeSceneManager.DisplayState.PLAYBACK:
                default:
                    manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.PLAYBACK);
                    break;
            }
        }

        /// <summary>
        /// Used both on entry and after each character choice, always rebuilding from the cached
        /// response.
        /// </summary>
        private IEnumerator _SetStoryDataByCharacterId()
        {
            UserStoriesInfo info = new UserStoriesInfo(_ecStoryResponse, _selectedCharacterId);
            _storyDragArea.CreateStoryCells(info.endContent);
            // Waits one frame after the cells are created before revealing the list and choosing
            // between list and empty message.
            yield return null;

            _storyDragArea.SetVisible(true);
            _SetStoryListType();
            _storyDataLoaded = true;
            SetEnableInputAction(true);
        }

        private IEnumerator GetStoryData()
        {
            yield return new EndContentStoryConnection(delegate(StoryEcStoriesResponseDto dto)
            {
                // A null response leaves _ecStoryResponse unchanged.
                if (dto == null)
                {
                    return false;
                }

                _ecStoryResponse = dto;
                return true;
            });
        }

        private void _SetStoryListType()
        {
            // Uses the count from CreateStoryCells: with stories the list animates in, otherwise
            // it is hidden and the empty message shown.
            if (_storyDragArea.StoryCellCount > 0)
            {
                _storyDragArea.gameObject.SetActive(true);
                _emptyMessage.gameObject.SetActive(false);
                _storyDragArea.ListAppearAnimation();
            }
            else
            {
                _storyDragArea.gameObject.SetActive(false);
                _emptyMessage.gameObject.SetActive(true);
            }
        }
        // キャラ選択
        protected void OnChangeCharacter()
        {
            // Scrolling stays off while the selector is open; cancelling or deciding turns it back
            // on.
            _storyDataLoaded = false;
            SetEnableInputAction(false);
            _charaSelectPopup.OpenWindow(this.gameObject, OnDecideCharacter, OnSelectCharacterCanceled, CharacterSelectCell.ViewType.EC_STORY, null);
        }

        // キャラ選択がキャンセルされた場合
        protected void OnSelectCharacterCanceled()
        {
            // はじめから開かれていなければ
            if (string.IsNullOrEmpty(_selectedCharacterId))
            {
                // If no character was ever chosen, cancelling falls back to the system voice
                // character so a list can still be built.
                OnDecideCharacter(DalnomexDataManager.GetUser().GetSystemVoiceCharacter());
            }
            else
            {
                // With a character already shown, cancelling just restores scrolling and closes
                // the selector.
                _storyDataLoaded = true;
                SetEnableInputAction(true);
                _charaSelectPopup.CloseWindow();
            }
        }

        // キャラ決定
        protected void OnDecideCharacter(string charaId)
        {
            _selectedCharacterId = charaId;
            _charaInfo.SetCharacterInfo(_selectedCharacterId);
            StartCoroutine(_SetStoryDataByCharacterId());
            _charaSelectPopup.CloseWindow();
        }

        private void _GetDisplayParam()
        {
            // Only the character id is reset; _returnDisplay keeps its previous value when no
            // parameter is present.
            _selectedCharacterId = null;
            EndContentStoryMapDisplayParameter param = Parameter.parameter as EndContentStoryMapDisplayParameter;
            if (param != null)
            {
                _selectedCharacterId = param.SelectedCharacterId;
                _returnDisplay = param.ReturnDisplay;
            }
        }

        protected void OnStorySelect(string storyId, bool isVR = false)
        {
            StartCoroutine(StoryStart(storyId, isVR));
        }

        private IEnumerator StoryStart(string storyId, bool isVR = false)
        {
            StoryStartEcStoryResponseDto res = null;
            StoryStartEndContentConnection conn = new StoryStartEndContentConnection(storyId, false, delegate (StoryStartEcStoryResponseDto dto)
            {
                res = dto;
                return true;
            });
            yield return conn;

            // A failed connection, a null response or empty script content ends the coroutine
            // without changing screens.
            if (!conn.IsSuccess || res == null || string.IsNullOrEmpty(res.content))
            {
                yield break;
            }
            ScriptDisplayParameter param = new ScriptDisplayParameter();
            // Story type, VR flag and character id are passed along with the script text for the
            // story view.
            param.Type = GameEnum.StoryType.OTHER;
            param.OnScriptEnd = OnStoryEnd;
            param.ScriptText = res.content;
            param.IsVR = isVR;
            param.CharacterId = _selectedCharacterId;

            manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.STORY_VIEW, param);
        }

        protected void OnStoryEnd(bool isSuccess)
        {
            // Reopening this display with the same character and return target brings the user
            // back to the list they left.
            EndContentStoryMapDisplayParameter p = new EndContentStoryMapDisplayParameter();
            p.SelectedCharacterId = _selectedCharacterId;
            p.ReturnDisplay = _returnDisplay;
            manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.END_CONTENT_STORY_MAP, p);
        }
    }
}
