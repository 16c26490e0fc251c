/*
 * Static helpers that decide whether an event can be entered and carry out the move into it from
 * the home screen. Enabled requires an existing event summary with an open term. TrySwitchEventTop
 * and TrySwitchEventStory both go through __GoStory, which shows an uncleared required story stage
 * when there is one and runs the next step when the script ends, or runs that step at once
 * otherwise. The next step is either the event top, fetched through the event/top API before the
 * display switches, or the stage selection screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using TalsaRa;
using TalsaRa.InvokeExtension;

using Network;

using Dalnomex.Api;

namespace Home.Event
{
    public static class EventHelper
    {
        private static Action<bool> dpa = null;

        /// <summary>
        /// Top開けるかどうか
        /// </summary>
        public static bool Enabled(string eventId)
        {

            EventSummaryInfo info = DalnomexDataManager.GetEventSummary(eventId);
            if (info == null)
            {
                return false;
            }
            // Only a term whose IsClosed is exactly false passes.
            if (info.term.IsClosed != false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// event/top API実行
        /// </summary>
        public static IEnumerator ExecuteTopAPI(string event_id, Action<bool> Onfinished, Func<EventGetResponseDto, bool> OnSuccess)
        {
            var connection = new EventGetConnection(
                event_id,
                (EventGetResponseDto dto) =>
                {
                    // The cached event status is updated before OnSuccess runs, so the handler can
                    // read the new status from DalnomexDataManager; OnSuccess's return value goes
                    // back to the connection.
                    DalnomexDataManager.Instance.UpdateEventStatus(dto);
                    return OnSuccess(dto);
                }
            );
            yield return ExecuteAPI(connection, Onfinished);
        }

        /// <summary>
        /// quest/story API実行
        /// </summary>
        public static IEnumerator ExecuteStageStoryAPI(string stage_id, Action<bool> Onfinished, Func<QuestStoryResponseDto, MissionCheckResponseDto, bool> OnSuccess)
        {
            var connection = new QuestStoryConnection(
                stage_id,
                (QuestStoryResponseDto dto, MissionCheckResponseDto mission) =>
                {
                    return OnSuccess(dto, mission);
                }
            );
            yield return ExecuteAPI(connection, Onfinished);
        }

        /// <summary>
        /// event/first_access API実行
        /// </summary>
        public static IEnumerator ExecuteFirstAccessAPI(string event_id, Action<bool> Onfinished, Func<EventCheckFirstAccessResponseDto, bool> OnSuccess)
        {
            var connection = new EventCheckFirstAccessConnection(
                event_id,
                (EventCheckFirstAccessResponseDto dto) =>
                {
                    return OnSuccess(dto);
                }
            );
            yield return ExecuteAPI(connection, Onfinished);
        }

        private static IEnumerator ExecuteAPI(IDalnomexNetworkConnection connection, Action<bool> Onfinished)
        {
            // Waits on the connection by yielding it, then reports its IsSuccess to Onfinished.
            yield return connection;

            Onfinished(connection.IsSuccess);
        }

        public static string GetCurrentEventId()
        {
            List<EventSummaryInfo> infos = GetActiveEvents();
            // Returns the first active event in the order GetEventsInTerm gives, or null when none
            // are active or no list is loaded.
            if (infos.Count > 0)
            {
                return infos[0].eventId;
            }
            return null;
        }

        public static List<EventSummaryInfo> GetActiveEvents()
        {
            EventListInfo list = DalnomexDataManager.GetEventList();
            // A missing event list yields a new empty list rather than null.
            if (list != null)
            {
                return list.GetEventsInTerm();
            }
            return new List<EventSummaryInfo>();
        }

        public static List<EventSummaryInfo> GetVisibleEvents()
        {
            EventListInfo list = DalnomexDataManager.GetEventList();
            if (list != null)
            {
                return list.GetVisibleEvents();
            }
            return new List<EventSummaryInfo>();
        }

        public static bool TrySwitchEventStory(HomeSceneManager manager, string eventId, RETURN_TYPE returnType = RETURN_TYPE.QUEST)
        {
            if (!Enabled(eventId))
            {
                return false;
            }
            // Stage selection runs right away or after the required story, depending on __GoStory.
            return __GoStory(manager, eventId, delegate ()
            {
                return __GoSelectEventStage(manager, eventId);
            });
        }

        public static bool TrySwitchEventTop(HomeSceneManager manager, string eventId, IDisplayChangeParameter returnParam = null, bool isBack = false)
        {
            if (!Enabled(eventId))
            {
                return false;
            }
            return __GoStory(manager, eventId, delegate ()
            {
                return __GoEventTop(manager, eventId, returnParam, isBack);
            });
        }

        private static bool __GoEventTop(HomeSceneManager manager, string eventId, IDisplayChangeParameter returnParam, bool isBack = false)
        {
            // 開けない場合は戻す
            if(!Enabled(eventId))
            {
                // Enabled is checked again because this step can run after a story view; failing
                // it falls back to MY_PAGE.
                manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.MY_PAGE);
                return false;
            }

            // トップないので戻す
            EventSummaryInfo info = DalnomexDataManager.GetEventSummary(eventId);
            if (info == null || info.hasNoTop == true)
            {
                manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.MY_PAGE);
                return false;
            }

            // The display switches only inside the success handler, after the API responds, yet
            // this method returns true right away; the completion callback is left empty.
            manager.StartCoroutine(ExecuteTopAPI(
                eventId,
                (bool b) =>
                {

                },
                (EventGetResponseDto dto) =>
                {
                    if (dto == null)
                    {
                        return false;
                    }

                    // MY_PAGE is the default return display; returnParam replaces it when one is
                    // given.
                    EventTopParameter param = new EventTopParameter(
                        DalnomexDataManager.GetEventStatus(eventId),
                        HomeSceneManager.DisplayState.MY_PAGE
                        );

                    if (returnParam != null)
                    {
                        param.ReturnParam = returnParam;
                    }

                    manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.EVENT_TOP, param, null, isBack);
                    return true;
                }
            ));
            return true;
        }

        private static bool __GoSelectEventStage(HomeSceneManager manager, string areaId)
        {
            BattleSetting.BattleSettingDto settingDto = new BattleSetting.BattleSettingDto();
            // TrySwitchEventStory passes the event id here, so it becomes the settings' area id.
            settingDto.areaId = areaId;
            BattleSetting.SelectState selectState = BattleSetting.SelectState.STAGE;
            BattleSetting.BattleSettingParameter parameter = new BattleSetting.BattleSettingParameter(selectState, settingDto);
            // The battle setting parameter built above is handed to the EVENT_SETTING screen.
            return manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.EVENT_SETTING, parameter);
        }

        private static bool __GoStory(HomeSceneManager manager, string eventId, Func<bool> callback)
        {
            // An empty id means no story is required, and the callback's own result is returned.
            string stageid = __GetMustStageID(eventId);
            if (string.IsNullOrEmpty(stageid))
            {
                return callback.InvokeSafe();
            }
            // Otherwise the result is true as soon as the request starts. The next step runs from
            // OnScriptEnd whatever isSuccess is; if the request fails or the script text is empty,
            // neither the display switch nor the callback happens.
            manager.StartCoroutine(__RequestStory(stageid, delegate (string scriptText, MissionCheckResponseDto missionCheck)
            {
                ScriptDisplayParameter parameter = new ScriptDisplayParameter();
                parameter.Type = GameEnum.StoryType.OTHER;
                parameter.ScriptText = scriptText;
                parameter.missionCheckData = missionCheck;
                parameter.OnScriptEnd = delegate (bool isSuccess)
                {
                    callback.InvokeSafe();
                };
                manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.STORY_VIEW, parameter);
            }));
            return true;
        }

        private static IEnumerator __RequestStory(string stageId, Action<string, MissionCheckResponseDto> callback)
        {
            bool _dataloaded = false;
            yield return ExecuteStageStoryAPI(
            stageId,
            //Onfinished
            delegate (bool e)
            {
                _dataloaded = e;
            },
            //OnSuccess
            delegate (QuestStoryResponseDto dto, MissionCheckResponseDto mission)
            {
                // Returning false for a missing or empty script keeps callback from running.
                if (dto == null)
                {
                    return false;
                }
                if (string.IsNullOrEmpty(dto.content))
                {
                    return false;
                }
                callback.InvokeSafe(dto.content, mission);
                return true;
            });
        }

        private static string __GetMustStageID(string eventId)
        {
            EventSummaryInfo info = DalnomexDataManager.GetEventSummary(eventId);
            if (info == null)
            {
                return string.Empty;
            }
            // The end story is checked before the start one, so when both stages are uncleared the
            // end stage id is returned.
            if (__IsMustStageID(info.story.end))
            {
                return info.story.end;
            }
            if (__IsMustStageID(info.story.start))
            {
                return info.story.start;
            }
            return string.Empty;
        }

        private static bool __IsMustStageID(string stageId)
        {
            if (string.IsNullOrEmpty(stageId))
            {
                return false;
            }

            // A stage the user has no record of counts as not required, and so does a cleared one;
            // any other status makes it required.
            UserStageInfo stage = DalnomexDataManager.GetUser().GetUserStage(stageId);
            if (stage == null)
            {
                return false;
            }
            if (stage.status == GameEnum.UserStageStatusType.CLEAR)
            {
                return false;
            }
            return true;
        }

    }
}
