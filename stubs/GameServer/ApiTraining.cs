// Part of the server stand-in: the training screen's API methods. The menus (time, intimacy points, rewards), the cheers
// (time cut, support points spent) and the frames stand in data/master-training.json; the user's running trainings are
// kept in the user's "training" list ({character_id, frame_id, training_id, time {start, shortcut}}).
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static partial class Api
    {
        static JArray TrainingMaster(Call call, string name) => call.State.Data["master-training"]?[name] as JArray ?? new JArray();

        static JArray TrainingRunning(Call call)
        {
            var list = User(call)["training"] as JArray;
            if (list == null) User(call)["training"] = list = new JArray();
            return list;
        }

        static JObject TrainingOf(Call call, string characterId) =>
            TrainingRunning(call).Cast<JObject>().FirstOrDefault(t => (string)t["character_id"] == characterId);

        static JObject TrainingMenu(Call call, string trainingId) =>
            TrainingMaster(call, "training_menus").Cast<JObject>().FirstOrDefault(m => (string)m["training_id"] == trainingId);

        // The frames open to the user: as many as the user's training limit.
        static JArray TrainingFrames(Call call) =>
            new JArray(TrainingMaster(call, "training_frames").Take((int?)User(call)["base"]?["training_limit"] ?? 0).Select(f => f.DeepClone()));

        static JToken trainingList(Call call) => new JObject
        {
            ["trainings"] = new JArray(TrainingMaster(call, "training_menus").Select(m => new JObject
            {
                ["training_id"] = m["training_id"], ["name"] = m["name"], ["need_time"] = m["need_time"], ["point"] = m["point"],
            })),
            ["cheers"] = TrainingMaster(call, "training_cheers").DeepClone(),
            ["frames"] = TrainingFrames(call),
        };

        static JToken userTraining(Call call) => new JObject { ["training"] = TrainingRunning(call).DeepClone() };

        // One character on one training in one free frame, from now.
        static void TrainingStartOne(Call call, string trainingId, string characterId, string frameId)
        {
            if (TrainingMenu(call, trainingId) == null) throw new ApiError(400, "not_found", "No such training.");
            if (!((JArray)User(call)["characters"] ?? new JArray()).Any(c => (string)c["character_id"] == characterId))
                throw new ApiError(400, "not_found", "No such character.");
            if (TrainingOf(call, characterId) != null) throw new ApiError(400, "training.now", "The character is training.");
            if (!TrainingFrames(call).Any(f => (string)f["frame_id"] == frameId)) throw new ApiError(400, "training.lock", "The frame is not open.");
            if (TrainingRunning(call).Any(t => (string)t["frame_id"] == frameId)) throw new ApiError(400, "training.full", "The frame is in use.");
            TrainingRunning(call).Add(new JObject
            {
                ["character_id"] = characterId, ["frame_id"] = frameId, ["training_id"] = trainingId,
                ["time"] = new JObject { ["start"] = NowMs(), ["shortcut"] = 0 },
            });
        }

        static JToken trainingStart(Call call)
        {
            TrainingStartOne(call, (string)call.Body["training_id"], (string)call.Body["character_id"], (string)call.Body["frame_id"]);
            return new JObject { ["success"] = true };
        }

        // body {trainings: [{training_id, character_id, frame_id}]}: all start, or none (each is checked before any starts).
        static JToken trainingMultiStart(Call call)
        {
            var before = TrainingRunning(call).DeepClone();
            try
            {
                foreach (JObject t in call.Body["trainings"] as JArray ?? new JArray())
                    TrainingStartOne(call, (string)t["training_id"], (string)t["character_id"], (string)t["frame_id"]);
            }
            catch (ApiError)
            {
                User(call)["training"] = before;
                throw;
            }
            return new JObject { ["success"] = true };
        }

        // A character's training ends when its time (less the time cheers cut) has run: the character gains the menu's
        // intimacy points and the user the menu's rewards. Returns the rewards as given.
        static JObject TrainingEndOne(Call call, string characterId)
        {
            var running = TrainingOf(call, characterId);
            if (running == null) throw new ApiError(400, "training.not_now", "The character is not training.");
            var menu = TrainingMenu(call, (string)running["training_id"]) ?? new JObject();
            ulong end = (ulong)running["time"]["start"] + (ulong)((long?)menu["need_time"] ?? 0);
            if (end > NowMs() + (ulong)((long?)running["time"]["shortcut"] ?? 0)) throw new ApiError(400, "training.now", "The training has not ended.");
            running.Remove();

            var character = ((JArray)User(call)["characters"]).Cast<JObject>().First(c => (string)c["character_id"] == characterId);
            TrainingAddIntimacy(call, character, (int?)menu["point"] ?? 0);

            var rewards = (JObject)menu["rewards"]?.DeepClone() ?? new JObject();
            foreach (JObject item in rewards["training"]?["item"] as JArray ?? new JArray())
                GainItem(call, (string)item["item_id"], (int?)item["quantity"] ?? 0);
            foreach (JObject quartz in rewards["training"]?["quartz"] as JArray ?? new JArray())
                User(call)["quartz"]["earned"] = ((int?)User(call)["quartz"]["earned"] ?? 0) + ((int?)quartz["quantity"] ?? 0);
            return rewards;
        }

        // Intimacy exp grows by the points; each level ends at the next of the master's "training_intimacy_max".
        static void TrainingAddIntimacy(Call call, JObject character, int point)
        {
            var intimacy = (JObject)character["intimacy"];
            var max = TrainingMaster(call, "training_intimacy_max").Select(v => (int)v).ToList();
            int exp = ((int?)intimacy["exp"] ?? 0) + point, level = (int?)intimacy["level"] ?? 1;
            while (level < max.Count && exp >= max[level - 1]) level++;
            intimacy["exp"] = exp;
            intimacy["level"] = level;
            intimacy["min"] = level >= 2 ? max[level - 2] : 0;
            intimacy["max"] = max.Count > 0 ? max[Math.Min(level, max.Count) - 1] : exp;
            character["time"]["update"] = NowMs();
        }

        static JToken trainingEnd(Call call) => new JObject { ["rewards"] = TrainingEndOne(call, (string)call.Body["character_id"]) };

        // body {character_ids}: each ended training with its rewards.
        static JToken trainingMultiEnd(Call call) => new JObject
        {
            ["list"] = new JArray(((JArray)call.Body["character_ids"] ?? new JArray()).Select(id => new JObject
            {
                ["rewards"] = TrainingEndOne(call, (string)id), ["character_id"] = id,
            })),
        };

        // body {character_id}: the training stops with nothing given.
        static JToken trainingCancel(Call call)
        {
            var running = TrainingOf(call, (string)call.Body["character_id"]);
            if (running == null) throw new ApiError(400, "training.not_now", "The character is not training.");
            running.Remove();
            return new JObject { ["success"] = true };
        }

        // body {character_id, cheer_id}: the cheer cuts its time off the training for its support points. No cheer (a
        // tutorial training already run out): nothing is spent.
        static JToken trainingShortcut(Call call)
        {
            var running = TrainingOf(call, (string)call.Body["character_id"]);
            if (running == null) throw new ApiError(400, "training.not_now", "The character is not training.");
            string cheerId = (string)call.Body["cheer_id"];
            var answer = new JObject { ["success"] = true, ["consumptions"] = new JObject() };
            if (string.IsNullOrEmpty(cheerId)) return answer;
            var cheer = TrainingMaster(call, "training_cheers").Cast<JObject>().FirstOrDefault(c => (string)c["cheer_id"] == cheerId);
            if (cheer == null) throw new ApiError(400, "not_found", "No such cheer.");
            var b = (JObject)User(call)["base"];
            int need = (int?)cheer["need_point"] ?? 0, have = (int?)b["support_point"] ?? 0;
            if (have < need) throw new ApiError(400, "invalid", "Not enough support points.");
            b["support_point"] = have - need;
            running["time"]["shortcut"] = ((int?)running["time"]["shortcut"] ?? 0) + ((int?)cheer["shortcut_time"] ?? 0);
            answer["consumptions"]["point"] = new JArray(new JObject { ["type"] = "SUPPORT", ["quantity"] = need, ["current"] = have - need });
            return answer;
        }
    }
}
