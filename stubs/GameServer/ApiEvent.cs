// Part of the server stand-in: events (eventGet, eventCheckFirstAccess, eventGetStageScore). State.Data["event"]
// (data/event.json) holds the events (EventGetResponseDto rows; none runs in the data, so the start's screens show no
// event), the events the user has opened once, and the user's best score per event stage (what an event battle's end writes).
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static partial class Api
    {
        static JObject EventData(Call call) => (JObject)call.State.Data["event"];

        static JToken EventRow(Call call, string eventId) =>
            EventData(call)["events"].FirstOrDefault(e => (string)e["event_id"] == eventId) ?? throw new ApiError(404, "event.not_found", "no event " + eventId);

        // {event_id} → EventGetResponseDto.
        static JToken eventGet(Call call) => EventRow(call, (string)call.Body["event_id"]).DeepClone();

        // {event_id} → {is_first_access}: true at the user's first visit of the event only.
        static JToken eventCheckFirstAccess(Call call)
        {
            string id = (string)EventRow(call, (string)call.Body["event_id"])["event_id"];
            var seen = (JArray)EventData(call)["first_accessed"];
            bool first = seen.All(s => (string)s != id);
            if (first) seen.Add(id);
            return new JObject { ["is_first_access"] = first };
        }

        // {stage_id} → EventGetStageScoreResponseDto: the user's best score and grade on the stage (none yet: 0, None).
        static JToken eventGetStageScore(Call call)
        {
            string stageId = (string)call.Body["stage_id"];
            var best = EventData(call)["scores"].FirstOrDefault(s => (string)s["stage_id"] == stageId);
            var stage = call.State.Data["master"]?["stage"]?.FirstOrDefault(s => (string)s["stage_id"] == stageId);
            return new JObject
            {
                ["score"] = (int?)best?["score"] ?? 0, ["grade"] = (string)best?["grade"] ?? "None",
                ["top_list"] = new JArray(), ["latest_list"] = new JArray(),
                ["stage_info"] = new JObject
                {
                    ["stage_name"] = (string)stage?["name"] ?? "", ["boss"] = null, ["boss_skill_list"] = new JArray(),
                    ["skill_card_list"] = new JArray(), ["grade_reward_list"] = new JArray(),
                },
            };
        }
    }
}
