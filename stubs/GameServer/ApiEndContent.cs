// Part of the server stand-in: end content (ecTop, ecUnlock, ecProgress, ecMissionClear, ecEvolution, ecLimitbreak). Its doors,
// stages and missions are the masters "ec", "ec_stage", "ec_mission" (data/master-ec.json); State.Data["ec"] (data/ec.json)
// keeps which doors the user unlocked and each mission's progress and clear. A door opens for its consumptions; a stage is
// unlocked with its door and cleared when all its missions are; a mission is unlocked with its stage (the game checks its
// conditions too: none in the data), and is cleared by ecMissionClear (once its progress reaches its value: an ARENA mission counts arena wins, a
// STAGE_CLEAR mission its stage's clear), or by the limit break / evolution it names.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static partial class Api
    {
        static JObject Ec(Call call) => (JObject)call.State.Data["ec"];

        static JObject[] EcMaster(Call call, string table) =>
            (call.State.Data["master-ec"]?[table] ?? new JArray()).OfType<JObject>().OrderBy(r => (int?)r["sequence"] ?? 0).ToArray();

        static JObject EcDoor(Call call, string ecId) =>
            Ec(call)["ecs"].OfType<JObject>().FirstOrDefault(e => (string)e["ec_id"] == ecId) ?? throw new ApiError(404, "ec.not_found", "no end content " + ecId);

        static JObject EcMissionState(Call call, string missionId)
        {
            var missions = (JArray)Ec(call)["missions"];
            var state = missions.OfType<JObject>().FirstOrDefault(m => (string)m["ec_mission_id"] == missionId);
            if (state == null) missions.Add(state = new JObject { ["ec_mission_id"] = missionId, ["progress"] = 0, ["cleared"] = false });
            return state;
        }

        // A mission's progress: an ARENA mission counts the arena's wins, a STAGE_CLEAR mission whether its stage (target_id)
        // is cleared (the user's stage has its complete time), the others what was kept.
        static int EcProgressOf(Call call, JObject mission)
        {
            switch ((string)mission["detail"]["category"])
            {
                case "ARENA": return (int?)call.State.Data["arena"]?["win"] ?? 0;
                case "STAGE_CLEAR":
                    var stage = OwnedList(call, "stages").FirstOrDefault(s => (string)s["stage_id"] == (string)mission["detail"]["target_id"]);
                    return ((ulong?)stage?["time"]?["complete"] ?? 0) != 0 ? 1 : 0;
                default: return (int)EcMissionState(call, (string)mission["ec_mission_id"])["progress"];
            }
        }

        static bool EcStageCleared(Call call, JObject stage) =>
            EcMaster(call, "ec_mission").Where(m => (string)m["ec_stage_id"] == (string)stage["ec_stage_id"]).All(m => (bool)EcMissionState(call, (string)m["ec_mission_id"])["cleared"]);

        static bool EcMissionUnlocked(Call call, JObject mission) =>
            (bool)EcDoor(call, (string)EcMaster(call, "ec_stage").First(s => (string)s["ec_stage_id"] == (string)mission["ec_stage_id"])["ec_id"])["unlock"];

        // {} → EcTopResponseDto: each door, unlocked or not, with its stages.
        static JToken ecTop(Call call) => new JObject
        {
            ["default_ec_id"] = Ec(call)["default_ec_id"],
            ["details"] = new JArray(Ec(call)["ecs"].Select(e => new JObject
            {
                ["ec_id"] = e["ec_id"], ["unlock"] = e["unlock"],
                ["evolution"] = new JObject { ["card_id"] = e["evolution_card_id"] },
                ["stages"] = new JArray(EcMaster(call, "ec_stage").Where(s => (string)s["ec_id"] == (string)e["ec_id"])
                    .Select(s => new JObject { ["ec_stage_id"] = s["ec_stage_id"], ["cleared"] = EcStageCleared(call, s) })),
            })),
        };

        // {ec_ids} (null: all) → EcProgressResponseDto.
        static JToken ecProgress(Call call)
        {
            var ids = call.Body["ec_ids"] as JArray;
            var ecs = Ec(call)["ecs"].Where(e => ids == null || ids.Any(i => (string)i == (string)e["ec_id"]));
            return new JObject
            {
                ["ecs"] = new JArray(ecs.Select(e => new JObject
                {
                    ["ec_id"] = e["ec_id"], ["unlock"] = e["unlock"],
                    ["stages"] = new JArray(EcMaster(call, "ec_stage").Where(s => (string)s["ec_id"] == (string)e["ec_id"]).Select(s =>
                    {
                        var missions = EcMaster(call, "ec_mission").Where(m => (string)m["ec_stage_id"] == (string)s["ec_stage_id"]).ToArray();
                        return new JObject
                        {
                            ["ec_stage_id"] = s["ec_stage_id"], ["cleared"] = EcStageCleared(call, s), ["unlock"] = e["unlock"],
                            ["progress"] = missions.Count(m => (bool)EcMissionState(call, (string)m["ec_mission_id"])["cleared"]),
                            ["missions"] = new JArray(missions.Select(m => new JObject
                            {
                                ["ec_mission_id"] = m["ec_mission_id"], ["cleared"] = EcMissionState(call, (string)m["ec_mission_id"])["cleared"],
                                ["unlock"] = EcMissionUnlocked(call, m), ["progress"] = EcProgressOf(call, m),
                            })),
                        };
                    })),
                })),
            };
        }

        // {ec_id} → EcUnlockResponseDto: the door's consumptions (items) are spent and it opens.
        static JToken ecUnlock(Call call)
        {
            var door = EcDoor(call, (string)call.Body["ec_id"]);
            if ((bool)door["unlock"]) throw new ApiError(400, "ec.already_unlocked", "this end content is open already");
            var master = EcMaster(call, "ec").First(e => (string)e["ec_id"] == (string)door["ec_id"]);
            var items = (JArray)User(call)["items"];
            foreach (var c in master["consumptions"]?["item"] ?? new JArray())
            {
                var item = items.FirstOrDefault(i => (string)i["item_id"] == (string)c["item_id"]);
                if (item == null || (int)item["quantity"] < (int)c["quantity"]) throw new ApiError(400, "item.not_have", "not enough " + c["item_id"]);
                item["quantity"] = (int)item["quantity"] - (int)c["quantity"];
            }
            door["unlock"] = true;
            return new JObject { ["success"] = true, ["new_dresses"] = new JArray(), ["new_characters"] = new JArray() };
        }

        static JObject EcMission(Call call, string missionId) =>
            EcMaster(call, "ec_mission").FirstOrDefault(m => (string)m["ec_mission_id"] == missionId) ?? throw new ApiError(404, "ec.mission.not_found", "no mission " + missionId);

        // Marks an unlocked mission cleared and gives its rewards (as a quest's: ApiQuest's QuestGive).
        static void EcClear(Call call, JObject mission)
        {
            var state = EcMissionState(call, (string)mission["ec_mission_id"]);
            if ((bool)state["cleared"] || !EcMissionUnlocked(call, mission)) throw new ApiError(400, "ec.mission.invalid", "the mission is cleared or locked");
            state["cleared"] = true;
            QuestGive(call, QuestNormal(mission["rewards"] as JObject));
        }

        // {ec_mission_id} → {success}: a reached mission is cleared.
        static JToken ecMissionClear(Call call)
        {
            var mission = EcMission(call, (string)call.Body["ec_mission_id"]);
            if (EcProgressOf(call, mission) < (int)mission["detail"]["value"]) throw new ApiError(400, "ec.mission.invalid", "the mission is not reached yet");
            EcClear(call, mission);
            return new JObject { ["success"] = true };
        }

        static JObject EcCard(Call call, string userCardId) =>
            User(call)["cards"].OfType<JObject>().FirstOrDefault(c => (string)c["user_card_id"] == userCardId) ?? throw new ApiError(404, "card.not_found", "no card " + userCardId);

        static JObject EcCardView(JObject card) => new JObject
        {
            ["user_card_id"] = card["user_card_id"], ["card_id"] = card["card_id"], ["level"] = card["level"], ["exp"] = card["exp"],
            ["phase"] = card["phase"], ["locked"] = card["locked"], ["skill_levels"] = card["skill_levels"], ["time"] = card["time"],
        };

        // {base, ec_mission_id} → EcLimitbreakResponseDto: the LIMITBREAK mission's card (base) goes one phase up; the mission is cleared.
        static JToken ecLimitbreak(Call call)
        {
            var mission = EcMission(call, (string)call.Body["ec_mission_id"]);
            var card = EcCard(call, (string)call.Body["base"]);
            if ((string)mission["detail"]["category"] != "LIMITBREAK" || (string)card["card_id"] != (string)mission["detail"]["target_id"])
                throw new ApiError(400, "ec.mission.invalid", "this card is not the mission's");
            var before = EcCardView((JObject)card.DeepClone());
            EcClear(call, mission);
            card["phase"] = (int)card["phase"] + 1;
            card["time"]["update"] = NowMs();
            return new JObject { ["before"] = before, ["after"] = EcCardView(card), ["consumptions"] = new JObject() };
        }

        // {base, ec_mission_id} → EcEvolutionResponseDto: the EVOLUTION mission's card evolution (master card_evolution, its
        // target_id) turns the card into the next card at the next phase; the mission is cleared.
        static JToken ecEvolution(Call call)
        {
            var mission = EcMission(call, (string)call.Body["ec_mission_id"]);
            var card = EcCard(call, (string)call.Body["base"]);
            var evo = call.State.Data.Properties().Where(p => p.Name == "master" || p.Name.StartsWith("master-"))
                .Select(p => p.Value["card_evolution"]).Where(t => t != null).SelectMany(t => t)
                .FirstOrDefault(e => (string)e["card_evolution_id"] == (string)mission["detail"]["target_id"]);
            if ((string)mission["detail"]["category"] != "EVOLUTION" || evo == null || (string)evo["card_id"] != (string)card["card_id"])
                throw new ApiError(400, "ec.mission.invalid", "this card is not the mission's");
            EcClear(call, mission);
            card["card_id"] = evo["next_card_id"];
            card["phase"] = evo["next_phase"];
            card["time"]["update"] = NowMs();
            var view = EcCardView(card);
            view["consumptions"] = new JObject();
            view["new_dresses"] = new JArray();
            view["new_characters"] = new JArray();
            return view;
        }
    }
}
