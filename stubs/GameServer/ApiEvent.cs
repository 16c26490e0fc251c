// Part of the server stand-in: events (eventGet, eventCheckFirstAccess, eventGetStageScore). State.Data["event"]
// (data/event.json) holds the events (EventGetResponseDto rows; the list my page and the quest top read, and my page's
// banner, are data/home.json's), the events the user has opened once, the user's best score per event stage and the
// user's points per event (what an event battle's end writes: EventStageEnd).
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static partial class Api
    {
        static JObject EventData(Call call) => (JObject)call.State.Data["event"];

        static JToken EventRow(Call call, string eventId) =>
            EventData(call)["events"].FirstOrDefault(e => (string)e["event_id"] == eventId) ?? throw new ApiError(404, "event.not_found", "no event " + eventId);

        // {event_id} → EventGetResponseDto, with the user's points and box gacha material as they stand.
        static JToken eventGet(Call call)
        {
            var row = (JObject)EventRow(call, (string)call.Body["event_id"]).DeepClone();
            if (row["score_reward"] is JObject reward) reward["score"] = (int?)EventData(call)["points"]?[(string)row["event_id"]] ?? 0;
            if (row["box_gacha"]?["material"] is JObject material)
                material["possession_count"] = ExchangeMaterialOwned(call, (string)material["exchange_material_id"]);
            return row;
        }

        // An event stage's end (questEnd's score_event_result): a won battle on a stage of an event's area scores the stage's
        // points (event.json "stage_points") and the battle's own score; that adds to the event's points and stands as the
        // stage's best when it is (questEnd's score); each score reward that the new total reaches is given. Another stage's end gives no points.
        static JObject EventStageEnd(Call call, string stageId, ref int score, string grade)
        {
            score += (int?)EventData(call)["stage_points"]?[stageId] ?? 0;
            string areaId = (string)MasterRow(call, "stage", "stage_id", stageId)?["area_id"];
            var row = EventData(call)["events"].FirstOrDefault(e => areaId != null && (string)e["area_id"] == areaId);
            var points = EventData(call)["points"] as JObject ?? (JObject)(EventData(call)["points"] = new JObject());
            int before = row == null ? 0 : (int?)points[(string)row["event_id"]] ?? 0, after = before + (row == null ? 0 : score);
            var reached = new JArray((row?["score_reward"]?["reward_list"] ?? new JArray())
                .Where(r => (int)r["required_score"] > before && (int)r["required_score"] <= after).Select(r => r.DeepClone()));
            foreach (var r in reached) QuestGive(call, QuestNormal(r["rewards"] as JObject));
            if (row != null)
            {
                points[(string)row["event_id"]] = after;
                KeepBestScore((JArray)EventData(call)["scores"], stageId, score, grade);
            }
            return new JObject { ["before_total"] = before, ["after_total"] = after, ["reward_list"] = reached };
        }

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
