/*
 * Plays a forced story from the home scene, following the same enable, fetch, play and return flow
 * as the choice story display. The isChoiceStory flag picks the request: a force story request, or
 * a choice-story request that uses forceStoryId with choiceId. Rewards always come from the
 * response and are shown one window per entry. _beforeState and _beforeParam keep the return
 * target across enables: they change only when the caller's state is a usable one.
 */
using TalsaRa;
using Dalnomex.Api;
using Network;
using Evvivia;
using System.Collections;
using System;

namespace Home
{
    public class ForceStoryDisplay : HomeDisplayBase
    {
        /// <summary>
        /// OnStart sets this to my page, and only enables whose caller is neither STORY_VIEW nor
        /// NONE replace it.
        /// </summary>
        HomeSceneManager.DisplayState _beforeState;
        IDisplayChangeParameter _beforeParam;
        private ForceStoryData _data;

        public override void OnStart()
        {
            RegisterScene(HomeSceneManager.DisplayState.FORCE_STORY);
            _beforeState = HomeSceneManager.DisplayState.MY_PAGE;
            _beforeParam = null;
            SetActive(false);
        }

        protected override IEnumerator OnHomeEnableStartCoroutine()
        {
            _data = null;
            ForceStoryParameter _param = Parameter.parameter as ForceStoryParameter;
            if (_param == null || string.IsNullOrEmpty(_param.forceStoryId))
            {
                // No switch happens here. _data stays null, so ChangeNextDisplay sends the player
                // back to whatever _beforeState holds at that moment.
                yield break;
            }

            bool evviviaCheckReady = false;
            EvviviaManager.IsLatestDb((bool isLatest, int revision, DownloadError error) =>
            {
                if (isLatest == false || error != null)
                {
                    // On a stale database or an error the flag stays false, so the WaitUntil below
                    // never completes and the return to the title scene takes over.
                    DalnomexErrorUtility.ReturnToTitleScene(Localize.Get("error_master_version.title"), Localize.Get("error_master_version.message"));
                }
                else
                {
                    evviviaCheckReady = true;
                }
            }); 
            yield return new UnityEngine.WaitUntil(() => ((evviviaCheckReady == true)));
            // The empty branch keeps the current values: my page right after OnStart, or the
            // target stored by an earlier enable.
            if (_param.beforeState == HomeSceneManager.DisplayState.STORY_VIEW || _param.beforeState == HomeSceneManager.DisplayState.NONE)
            {
                // ストーリー再生画面からの遷移の場合はマイページに戻すようにする
            }
            else
            {
                _beforeState = _param.beforeState;
                _beforeParam = _param.beforeParam;
            }

            // The two branches differ only in which connection they use. Both build ForceStoryData
            // the same way, with the rewards kept.
            if (!_param.isChoiceStory)
            {
                StoryStartForceConnection startForceConnection = new StoryStartForceConnection(
                _param.forceStoryId,
                (dto) =>
                {
                    if (dto == null || string.IsNullOrEmpty(dto.content))
                    {
                        return true;
                    }
                    _data = new ForceStoryData(_param.forceStoryId, dto.content, dto.rewards);
                    return true;
                });
                // Yielding the connection makes the enable coroutine wait on the request.
                yield return startForceConnection;
            }
            else
            {
                StoryStartChoiceConnection startChoiceConnection = new StoryStartChoiceConnection(
                _param.forceStoryId,
                _param.choiceId,
                (dto) =>
                {
                    if (dto == null || string.IsNullOrEmpty(dto.content))
                    {
                        return true;
                    }
                    _data = new ForceStoryData(_param.forceStoryId, dto.content, dto.rewards);
                    return true;
                });
                yield return startChoiceConnection;
            }
           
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
            // After 0.1 seconds, null data goes back to the stored target. Otherwise the script
            // plays in the story view with OnScriptEnd as its end callback.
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
            // Runs on the manager's coroutine host, since this display has been switched away
            // while the story played.
            manager.StartCoroutine(_OnScriptEnd());
        }

        private IEnumerator _OnScriptEnd()
        {
            System.Collections.Generic.List<RewardDto> rewards = null;
            if (_data != null && _data.rewards != null)
            {
                rewards = RewardHelper.Divide(_data.rewards.normal);
            }
            if (rewards != null)
            {
                // One window per reward, shown in sequence. For example, two entries open two
                // windows one after another, each waiting for OK, before the switch back.
                for (var i = 0; i < rewards.Count; i++)
                {
                    var complete = false;
                    var window = BattleResultRewardWindow.Create(manager.gameObject, BattleResultRewardWindow.BattleResultRewardType.FORCE_STORY, rewards[i]);
                    // OK sets the flag that releases the wait and closes the window.
                    window.AddButton<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, () =>
                    {
                        complete = true;
                        window.Close();
                    });
                    window.Open();
                    yield return new UnityEngine.WaitUntil(() => complete);
                }
            }
            manager.SwitchDisplayBlack(_beforeState, _beforeParam);
        }
    }

    /// <summary>
    /// Fetched story held between the request and playback, set only by the constructor.
    /// </summary>
    public class ForceStoryData
    {
        public ForceStoryData(string id, string content, RewardDto rewards)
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
    public class ForceStoryParameter : IDisplayChangeParameter
    {
        /// <summary>
        /// Default only, since the constructor always sets it.
        /// </summary>
        public HomeSceneManager.DisplayState beforeState = HomeSceneManager.DisplayState.MY_PAGE;
        public IDisplayChangeParameter beforeParam;

        public string forceStoryId;
        public string choiceId;
        public bool isChoiceStory;

        /// <summary>
        /// By default the story is not a choice story and choiceId is null, so the force story
        /// request is used.
        /// </summary>
        public ForceStoryParameter(string forceStoryId, HomeSceneManager.DisplayState beforeState, IDisplayChangeParameter beforeParam, bool isChoiceStory = false, string choiceId = null)
        {
            this.forceStoryId = forceStoryId;
            this.beforeState = beforeState;
            this.beforeParam = beforeParam;
            this.choiceId = choiceId;
            this.isChoiceStory = isChoiceStory;
        }
    }
}
