/*
 * Runs a choice story from the home scene and returns to the display it came from. On enable it
 * reads a ChoiceStoryParameter and waits for the master database version check. It then records
 * the return target and requests the story content with StoryStartChoiceConnection, storing the
 * result in _data. After enabling, it hands the script to the story view with OnScriptEnd as the
 * callback. When playback ends it shows any rewards in one list window, then switches back.
 * _beforeState and _beforeParam hold the return target that every exit path uses.
 */
using TalsaRa;
using Dalnomex.Api;
using Network;
using Evvivia;
using System.Collections;
using System;
using System.Collections.Generic;

namespace Home
{
    public class ChoiceStoryDisplay : HomeDisplayBase
    {
        /// <summary>
        /// Return target for both the failed-fetch path and the end of playback. OnStart sets it to
        /// my page, and each enable that gets past the id check overwrites it.
        /// </summary>
        HomeSceneManager.DisplayState _beforeState;
        IDisplayChangeParameter _beforeParam;
        private ChoiceStoryData _data;

        public override void OnStart()
        {
            RegisterScene(HomeSceneManager.DisplayState.CHOICE_STORY);
            _beforeState = HomeSceneManager.DisplayState.MY_PAGE;
            _beforeParam = null;
            SetActive(false);
        }

        protected override IEnumerator OnHomeEnableStartCoroutine()
        {
            // Cleared first, so an empty or failed response leaves null, which ChangeNextDisplay
            // reads as "go back".
            _data = null;
            ChoiceStoryParameter _param = Parameter.parameter as ChoiceStoryParameter;
            // With no story id there is nothing to request, so it leaves straight for my page
            // rather than the caller's display.
            if (_param == null || string.IsNullOrEmpty(_param.choiceStoryId))
            {
                manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.MY_PAGE);
                yield break;
            }

            // If the database is stale or the check errors, the flag never turns true, so the
            // WaitUntil below never ends and the return to the title scene takes over.
            bool evviviaCheckReady = false;
            EvviviaManager.IsLatestDb((bool isLatest, int revision, DownloadError error) =>
            {
                if (isLatest == false || error != null)
                {
                    DalnomexErrorUtility.ReturnToTitleScene(Localize.Get("error_master_version.title"), Localize.Get("error_master_version.message"));
                }
                else
                {
                    evviviaCheckReady = true;
                }
            });
            yield return new UnityEngine.WaitUntil(() => ((evviviaCheckReady == true)));


            // Returning to the story view or to no state would loop back into playback, so those
            // go back to my page.
            if (_param.beforeState == HomeSceneManager.DisplayState.STORY_VIEW || _param.beforeState == HomeSceneManager.DisplayState.NONE)
            {
                // ストーリー再生画面からの遷移の場合はマイページに戻すようにする
                _beforeState = HomeSceneManager.DisplayState.MY_PAGE;
                _beforeParam = null;
            }
            else
            {
                _beforeState = _param.beforeState;
                _beforeParam = _param.beforeParam;
            }

            // The callback returns true in both branches, and only a non-empty content creates
            // _data. For an already played story the rewards are passed as null, so no reward
            // window opens at the end.
            StoryStartChoiceConnection startChoiceConnection = new StoryStartChoiceConnection(
                _param.choiceStoryId,
                _param.choiceId,
                (dto) =>
                {
                    if (dto == null || string.IsNullOrEmpty(dto.content))
                    {
                        return true;
                    }
                    _data = _param.isPlayed
                        ? new ChoiceStoryData(_param.choiceStoryId, dto.content, null)
                        : new ChoiceStoryData(_param.choiceStoryId, dto.content, dto.rewards);
                    return true;
                });

            // The connection is yielded so the enable coroutine waits on the request before it
            // completes.
            yield return startChoiceConnection;
        }

        protected override void OnHomeEnableComplete()
        {
            StartCoroutine(ChangeNextDisplay());
        }

        protected override IEnumerator OnHomeDisableStartCoroutine()
        {
            return base.OnHomeDisableStartCoroutine();
        }

        protected override void OnHomeDisableComplete()
        {
            base.OnHomeDisableComplete();
        }

        private IEnumerator ChangeNextDisplay()
        {
            // After a 0.1 second wait, null data sends the player back to the caller. Otherwise
            // the script plays in the story view, which calls OnScriptEnd when it finishes.
            yield return new UnityEngine.WaitForSeconds(0.1f);
            if (_data == null)
            {
                // データが取れなかった場合は遷移元に戻る
                manager.SwitchDisplayBlack(_beforeState, _beforeParam);
            }
            else
            {
                var sdp = new ScriptDisplayParameter();
                sdp.Type = GameEnum.StoryType.OTHER;
                sdp.ScriptText = _data.content;
                sdp.OnScriptEnd = OnScriptEnd;
                manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.STORY_VIEW, sdp);
            }
        }

        private void OnScriptEnd(bool success)
        {
            // Runs on the manager's coroutine host, because this display is no longer the shown
            // one once the story view has taken over.
            manager.StartCoroutine(_OnScriptEnd());
        }

        private IEnumerator _OnScriptEnd()
        {
            List<RewardDto> rewards = null;
            if (_data != null && _data.rewards != null)
            {
                // Only the normal rewards are split into a list. With no data or no rewards the
                // list stays null and no window opens.
                rewards = RewardHelper.Divide(_data.rewards.normal);
            }
            if (rewards != null)
            {
                bool complete = false;
                // The close callback sets the flag, so the switch back waits until the player
                // dismisses the window.
                RewardListWindow.OpenWindow(manager.gameObject, RewardListWindow.WindowType.STORY, rewards, () =>
                {
                    complete = true;
                });
                yield return new UnityEngine.WaitUntil(() => complete);
            }
            manager.SwitchDisplayBlack(_beforeState, _beforeParam);
        }
    }

    /// <summary>
    /// Holds the fetched story between the request and playback. The fields are set only by the
    /// constructor, and rewards is null for an already played story.
    /// </summary>
    public class ChoiceStoryData
    {
        public ChoiceStoryData(string id, string content, RewardDto rewards)
        {
            this.id = id;
            this.content = content;
            this.rewards = rewards;
        }
        public string id { get; private set; }
        public string content { get; private set; }
        public RewardDto rewards { get; private set; }
    }

    // 遷移用パラメータ
    public class ChoiceStoryParameter : IDisplayChangeParameter
    {
        /// <summary>
        /// Default value only, since the constructor always overwrites it. STORY_VIEW or NONE here
        /// is replaced by my page when the display enables.
        /// </summary>
        public HomeSceneManager.DisplayState beforeState = HomeSceneManager.DisplayState.MY_PAGE;
        public IDisplayChangeParameter beforeParam;

        public string choiceStoryId;
        public string choiceId;
        public bool isPlayed;

        public ChoiceStoryParameter(string choiceStoryId, HomeSceneManager.DisplayState beforeState, IDisplayChangeParameter beforeParam, string choiceId, bool isPlayed)
        {
            this.choiceStoryId = choiceStoryId;
            this.beforeState = beforeState;
            this.beforeParam = beforeParam;
            this.choiceId = choiceId;
            this.isPlayed = isPlayed;
        }
    }
}
