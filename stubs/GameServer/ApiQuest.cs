// Part of the server stand-in: quests (the stage's battle: its start and end), the story lists and story starts and the
// API cache key. Data: data/quest.json (State.Data["quest"]: the enemies, the enemy groups a stage's
// waves name, stage drops and stories; "battle": the battle in progress) and data/master-quest.json (skill, skill_effect).
// The battle's token is also State.Data["account"]["quest_token"] (ApiAccount.cs: /checkInterruptedData).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static partial class Api
    {
        static JObject Quest(Call call) => (JObject)(call.State.Data["quest"] ?? (call.State.Data["quest"] = new JObject()));

        // The stories' data (data/story.json, State.Data["story"]): the stories' scripts ("stories"), each character's
        // stories with the user's state of each ("character_stories"), the assets the scripts name ("assets").
        static JObject StoryData(Call call) => (JObject)(call.State.Data["story"] ?? (call.State.Data["story"] = new JObject()));

        // The script the story engine reads (ScriptEngine.Parser: one [command param=value] a line): a story's own
        // from story.json (or quest.json) "stories"; a story without one is refused (the game takes no content as a failure).
        static string QuestScript(Call call, string storyId) =>
            (string)StoryData(call)["stories"]?[storyId ?? ""] ?? (string)Quest(call)["stories"]?[storyId ?? ""]
                ?? throw new ApiError(400, "story.not_found", "no story " + storyId);

        // The story's reward (story.json "rewards"[id]), given to the user; none: an empty reward.
        static JObject StoryReward(Call call, string storyId)
        {
            var reward = (JObject)(StoryData(call)["rewards"]?[storyId ?? ""]?.DeepClone() ?? new JObject());
            QuestGive(call, QuestNormal(reward));
            return reward;
        }

        static bool InTerm(JToken term, ulong now) =>
            term == null || (((ulong?)term["start"] ?? 0) <= now && (((ulong?)term["end"] ?? 0) == 0 || (ulong)term["end"] > now));

        // A skill as the quest start sends an enemy's (its level 1 with its effects, from the skill masters).
        static JObject QuestEnemySkill(Call call, string skillId)
        {
            var skill = MasterRow(call, "skill", "skill_id", skillId);
            if (skill == null) return null;
            var level = skill["skill_level_list"]?.FirstOrDefault();
            var effects = (level?["effect_list"] as JArray ?? new JArray())
                .Select(e => MasterRow(call, "skill_effect", "skill_effect_id", (string)e)?.DeepClone()).Where(e => e != null);
            return new JObject
            {
                ["skill_id"] = skillId, ["name"] = skill["name"], ["description"] = skill["description"] ?? "",
                ["battle_target"] = skill["battle_target"], ["skill_type"] = skill["skill_type"], ["resource_id"] = skill["resource_id"] ?? "",
                ["icon_resource_id"] = skill["icon_resource_id"] ?? "", ["max_level"] = 1,
                ["effect"] = new JObject { ["effect_list"] = new JArray(effects), ["cool_down"] = level?["cool_down"] ?? 0 },
            };
        }

        // The enemy of quest.json "enemies" as the battle gets it.
        static JObject QuestEnemy(Call call, string enemyId)
        {
            var row = Quest(call)["enemies"]?.OfType<JObject>().FirstOrDefault(e => (string)e["enemy_id"] == enemyId);
            if (row == null) throw new ApiError(400, "quest.enemy.invalid", "no enemy " + enemyId);
            var enemy = (JObject)row.DeepClone();
            enemy["skills"] = new JArray(((JArray)row["skills"] ?? new JArray()).Select(s => QuestEnemySkill(call, (string)s)).Where(s => s != null));
            enemy["rewards"] = enemy["rewards"] ?? new JArray();
            enemy["inherences"] = enemy["inherences"] ?? new JArray();
            return enemy;
        }

        // The enemy group set ids of the stage's waves: the stage master's mode.waves, else quest.json "stage_waves".
        static List<string> QuestWaveGroups(Call call, JObject stage)
        {
            var waves = stage["mode"]?["waves"] as JArray ?? Quest(call)["stage_waves"]?[(string)stage["stage_id"]] as JArray ?? new JArray();
            return waves.Select(w => w is JObject o ? (string)o["enemy_group_set_id"] : (string)w).ToList();
        }

        // A deck card in battle: its parameters at its level (master initial_parameter × the level's card_parameter rate per mille,
        // rounded up as the game's MasterParameterInfo.Calc does).
        static JObject QuestDeckCard(Call call, JObject card)
        {
            var master = MasterRow(call, "card", "card_id", (string)card["card_id"]);
            var levels = MasterRow(call, "card_parameter", "card_parameter_id", (string)master?["card_parameter_id"])?["levels"];
            int rate = (int?)levels?.LastOrDefault(l => (int)l["level"] <= (int)card["level"])?["value"] ?? 1000;
            int P(string name) => (int)Math.Ceiling(((int?)master?["initial_parameter"]?[name] ?? 0) * rate / 1000d);
            var zero = new JObject { ["health"] = 0, ["attack"] = 0, ["defense"] = 0, ["speed"] = 0, ["critical_rate"] = 0, ["agility"] = 0, ["accuracy"] = 0 };
            return new JObject
            {
                ["user_card_id"] = card["user_card_id"], ["card_id"] = card["card_id"], ["name"] = master?["name"] ?? "",
                ["level"] = card["level"], ["phase"] = card["phase"] ?? 0, ["skill_levels"] = card["skill_levels"]?.DeepClone(),
                ["parameter"] = new JObject { ["health"] = P("health"), ["attack"] = P("attack"), ["defense"] = P("defense"), ["speed"] = P("speed"),
                    ["critical_rate"] = 0, ["agility"] = 0, ["accuracy"] = 0 },
                ["ability_parameter"] = zero, ["resource_ids"] = new JArray(), ["voice"] = new JArray(),
            };
        }

        // The user's stamina brought up to what the game counts (UserStaminaInfo.lifecount): below its max, one point back every
        // five minutes up to the max, from last_recovered, or from last_decreased where last_recovered is more than five
        // minutes old. Both times then hold the base the count goes on from (the last whole step; now at or past the max),
        // so the game counts on the same whichever it takes. Each check or change of the stamina goes through here first (the
        // user's data answers the stored fields: the game counts from them itself).
        static JObject Stamina(Call call)
        {
            var st = (JObject)User(call)["base"]["stamina"];
            ulong now = NowMs(), step = GameDefine.LIFE_RECOVER_TIME, last = (ulong)st["last_recovered"], at = now;
            int max = (int)st["max"];
            if ((int)st["current"] < max)
            {
                ulong full = (last < now - step ? (ulong)st["last_decreased"] : last) + (ulong)(max - (int)st["current"]) * step;
                int counted = now >= full ? max : max - (int)((full - now) / step) - 1;
                st["current"] = counted;
                if (counted < max) at = full - (ulong)(max - counted) * step;
            }
            st["last_recovered"] = at;
            st["last_decreased"] = at;
            return st;
        }

        // {stage_id, deck_name, supporter_id} → QuestStartResponseDto: the stage's waves of enemies, the deck's cards and the
        // supporter (the leader of friend.json's user of supporter_id, but on a tutorial stage); the deck becomes the current one; spends the stage's
        // stamina and its keys (too few: item.not_have) and keeps the battle (quest.json "battle", account quest_token) until questEnd.
        // With stage_id null (a start fetched again after its answer was lost) the battle in progress is answered.
        static JToken questStart(Call call)
        {
            var quest = Quest(call);
            string stageId = (string)call.Body["stage_id"];
            if (stageId == null)
                return quest["battle"]?["start"]?.DeepClone() ?? throw new ApiError(400, "quest.not_found", "no battle in progress");
            var stage = MasterRow(call, "stage", "stage_id", stageId) ?? throw new ApiError(400, "quest.not_found", "no stage " + stageId);
            var user = User(call);

            string deckName = (string)call.Body["deck_name"] ?? (string)user["deck"]?["current"] ?? "DECK1";
            var slots = user["deck"]?[deckName]?["cards"] as JArray ?? new JArray();
            var deckCards = new JArray();
            foreach (JObject slot in slots)
            {
                var owned = OwnedList(call, "cards").OfType<JObject>().FirstOrDefault(c => (string)c["user_card_id"] == (string)slot["main"]?["user_card_id"]);
                if (owned == null) continue;
                var subs = (slot["sub"] as JArray ?? new JArray()).Select(s => OwnedList(call, "cards").OfType<JObject>().FirstOrDefault(c => (string)c["user_card_id"] == (string)s["user_card_id"]))
                    .Where(c => c != null).Select(c => { var s = QuestDeckCard(call, c); s.Remove("ability_parameter"); s.Remove("voice"); return s; });
                deckCards.Add(new JObject { ["main"] = QuestDeckCard(call, owned), ["sub"] = new JArray(subs) });
            }
            if (deckCards.Count == 0) throw new ApiError(400, "quest.invalid", "deck " + deckName + " has no cards");
            user["deck"]["current"] = deckName;
            // The tutorial's battle (BattleTutorial: a checkpoint at each turn's start) is led for the partner and the enemies
            // alone, so a supporter picked there does not fight.
            var supporter = (string)MasterRow(call, "area", "area_id", (string)stage["area_id"])?["type"] == "TUTORIAL" ? null : FriendUser(call, (string)call.Body["supporter_id"]);

            int stamina = (int?)stage["stamina"] ?? (int?)stage["mode"]?["stamina"] ?? 0;
            var st = Stamina(call);
            if ((int)st["current"] < stamina) throw new ApiError(400, "quest.stamina.invalid", "not enough stamina");
            // A key stage (mode.key_item_quantity) takes that many of its area's key_item_id from the user's key_items.
            int keys = (int?)stage["mode"]?["key_item_quantity"] ?? 0;
            string keyId = (string)MasterRow(call, "area", "area_id", (string)stage["area_id"])?["key_item_id"];
            var key = OwnedList(call, "key_items").OfType<JObject>().FirstOrDefault(k => (string)k["key_item_id"] == keyId);
            if (keys > 0 && ((int?)key?["quantity"] ?? 0) < keys) throw new ApiError(400, "item.not_have", "not enough " + keyId);
            if (keys > 0) key["quantity"] = (int)key["quantity"] - keys;
            st["current"] = (int)st["current"] - stamina;

            var waves = new JArray();
            foreach (string group in QuestWaveGroups(call, stage))
            {
                var ids = Quest(call)["enemy_group_sets"]?[group] as JArray ?? throw new ApiError(400, "quest.enemy.invalid", "no enemy group " + group);
                waves.Add(new JObject { ["bgm"] = "", ["enemies"] = new JArray(ids.Select(id => QuestEnemy(call, (string)id))), ["character_position_list"] = new JArray() });
            }
            var model = MasterRow(call, "stage_model", "stage_model_id", (string)stage["stage_model_id"]);
            var start = new JObject
            {
                ["stage_id"] = stageId, ["token"] = Guid.NewGuid().ToString("N"), ["return_stamina"] = (bool?)stage["is_tower_stage"] == true ? stamina : 0, ["waves"] = waves,
                ["deck_cards"] = deckCards, ["supporter"] = supporter == null ? null : new JObject { ["main"] = QuestDeckCard(call, (JObject)supporter["leader"]), ["sub"] = new JArray() },
                ["stage_model"] = model?.DeepClone() ?? new JObject { ["stage_model_id"] = stage["stage_model_id"] ?? "", ["resource_id"] = "" },
            };
            quest["battle"] = new JObject { ["start"] = start, ["deck_name"] = deckName, ["supporter_id"] = supporter?["user_id"] };
            Account(call)["quest_token"] = start["token"];

            // The stage joins the user's stages at its first start (cleared at its first win).
            var stages = OwnedList(call, "stages");
            var mine = stages.OfType<JObject>().FirstOrDefault(s => (string)s["stage_id"] == stageId);
            if (mine == null)
                stages.Add(mine = new JObject { ["stage_id"] = stageId, ["time"] = new JObject { ["create"] = NowMs(), ["update"] = NowMs(), ["complete"] = 0 },
                    ["score"] = 0, ["turn"] = 0, ["max_boss_damage"] = 0, ["remain_hp_percentage"] = 0, ["total_damage"] = 0, ["grade"] = "None" });
            mine["time"]["latest_start"] = NowMs();
            return start.DeepClone();
        }

        // Rank by the rank master: the highest whose exp the user has reached; a new rank fills the stamina to its max.
        static void QuestGainUserExp(Call call, int exp)
        {
            var b = (JObject)User(call)["base"];
            var e = (JObject)b["exp"];
            e["current"] = (int)e["current"] + exp;
            var ranks = MasterTable(call, "rank").OfType<JObject>().OrderBy(r => (int)r["rank"]).ToList();
            var rank = ranks.LastOrDefault(r => (int)r["exp"] <= (int)e["current"]);
            if (rank == null) return;
            var next = ranks.FirstOrDefault(r => (int)r["rank"] > (int)rank["rank"]);
            e["start"] = rank["exp"];
            e["end"] = next?["exp"] ?? rank["exp"];
            if ((int)rank["rank"] > (int)b["rank"])
            {
                b["rank"] = rank["rank"];
                Stamina(call);
                b["stamina"]["max"] = rank["max_stamina"];
                b["stamina"]["current"] = Math.Max((int)b["stamina"]["current"], (int)rank["max_stamina"]);
            }
        }

        // Intimacy by the intimacy_exp master (level → exp it starts at) when there is one; else the level's own span.
        static void QuestGainIntimacy(Call call, JObject intimacy, int point)
        {
            intimacy["exp"] = (int)intimacy["exp"] + point;
            var table = MasterTable(call, "intimacy_exp").OfType<JObject>().OrderBy(r => (int)r["level"]).ToList();
            if (table.Count > 0)
            {
                var level = table.LastOrDefault(r => (int)r["exp"] <= (int)intimacy["exp"]) ?? table[0];
                intimacy["level"] = level["level"];
                intimacy["min"] = level["exp"];
                intimacy["max"] = table.FirstOrDefault(r => (int)r["level"] > (int)level["level"])?["exp"] ?? level["exp"];
            }
            else while ((int)intimacy["exp"] >= (int)intimacy["max"] && (int)intimacy["max"] > (int)intimacy["min"])
            {
                int span = (int)intimacy["max"] - (int)intimacy["min"];
                intimacy["level"] = (int)intimacy["level"] + 1;
                intimacy["min"] = intimacy["max"];
                intimacy["max"] = (int)intimacy["max"] + span;
            }
        }

        // The rewards a quest gives (RewardDto.normal): quartz, luna, items, cards.
        static void QuestGive(Call call, JObject normal)
        {
            var user = User(call);
            ulong now = NowMs();
            foreach (var q in normal["quartz"] ?? new JArray()) user["quartz"]["earned"] = (int)user["quartz"]["earned"] + (int)q["quantity"];
            foreach (var p in (normal["point"] ?? new JArray()).Where(p => (string)p["type"] == "LUNA"))
                user["base"]["luna"] = (int)user["base"]["luna"] + (int)(float)p["quantity"];
            foreach (var i in normal["item"] ?? new JArray()) GainItem(call, (string)i["item_id"], (int)i["quantity"]);
            foreach (var c in normal["card"] ?? new JArray())
                for (int k = 0; k < Math.Max(1, (int?)c["quantity"] ?? 1); k++)
                {
                    var cards = OwnedList(call, "cards");
                    int next = cards.Select(o => int.TryParse(((string)o["user_card_id"] ?? "").TrimStart('u', 'c'), out int v) ? v : 0).DefaultIfEmpty(0).Max() + 1;
                    cards.Add(new JObject { ["user_card_id"] = "uc" + next.ToString("D4"), ["card_id"] = c["card_id"], ["exp"] = 0, ["level"] = 1, ["phase"] = 0, ["locked"] = false,
                        ["skill_levels"] = new JObject { ["skill1"] = 1, ["skill2"] = 1, ["skill3"] = 1 }, ["time"] = new JObject { ["create"] = now, ["update"] = now } });
                }
        }

        // A card's level by the card_exp master: the count of level thresholds its exp has reached (exp stops at the last).
        static void QuestGainCardExp(Call call, JObject card, int rarity, int exp)
        {
            var table = (MasterRow(call, "card_exp", "rarity", rarity.ToString())?["levels"] as JArray ?? new JArray()).Select(l => (int)l["exp"]).ToList();
            int total = (int)card["exp"] + exp;
            if (table.Count > 0) total = Math.Min(total, table[^1]);
            card["exp"] = total;
            card["level"] = Math.Max(1, table.Count(t => t <= total));
            card["time"]["update"] = NowMs();
        }

        // The stage grades, best first (GameEnum.QuestStageGrade's order: None below every grade).
        static readonly string[] QuestGrades = { "SSS", "SS", "S", "A", "B", "C", "None" };

        static JObject QuestNormal(JObject rewards) => rewards?["normal"] as JObject ?? new JObject();

        // {stage_id, token, waves (enemy ids of each wave reached), ..., player_remain_hp_list, attack_score} →
        // QuestEndResponseDto. A win (every wave reached, someone standing) gives the user and the deck's cards the stage's
        // exp, the characters its intimacy, the enemies' luna and drops, the first clear's rewards, and marks the stage
        // cleared with its score; a lost one gives back the start's return_stamina. The battle in progress ends either way.
        static JToken questEnd(Call call)
        {
            var quest = Quest(call);
            var battle = quest["battle"] as JObject;
            var start = battle?["start"] as JObject;
            if (start == null || (string)start["token"] != (string)call.Body["token"] || (string)start["stage_id"] != (string)call.Body["stage_id"])
                throw new ApiError(400, "quest.token.invalid", "no such battle in progress");
            var stage = MasterRow(call, "stage", "stage_id", (string)start["stage_id"]);
            var user = User(call);
            var hps = (call.Body["player_remain_hp_list"] as JArray ?? new JArray()).Select(h => (int)h).ToList();
            var startWaves = (JArray)start["waves"];
            int reached = (call.Body["waves"] as JArray)?.Count ?? 0;
            bool win = reached >= startWaves.Count && hps.Any(h => h > 0);
            string status = win ? "WIN" : hps.Any(h => h > 0) ? "DRAW" : "LOSE";

            var expBefore = (int)user["base"]["exp"]["current"];
            var cardRows = new JArray();
            var characterRows = new JArray();
            var enemyRewards = new JObject();
            var lunaRewards = new JObject();
            var firstTime = new JObject();
            var mine = OwnedList(call, "stages").OfType<JObject>().First(s => (string)s["stage_id"] == (string)start["stage_id"]);
            var beforeData = new JObject
            {
                ["score"] = TowerScores(call, (string)start["stage_id"])?.FirstOrDefault(s => (string)s["stage_id"] == (string)start["stage_id"])?["score"] ?? mine["score"] ?? 0,
                ["grade"] = mine["grade"] ?? "None", ["total_damage"] = mine["total_damage"] ?? 0,
                ["max_boss_damage"] = mine["max_boss_damage"] ?? 0, ["hp_remain_percentage"] = mine["remain_hp_percentage"] ?? 0, ["turn"] = mine["turn"] ?? 0,
            };
            int maxHp = start["deck_cards"].Append(start["supporter"]).OfType<JObject>().Sum(c => (int)c["main"]["parameter"]["health"]);
            int hpPercent = maxHp > 0 ? Math.Min(100, hps.Sum() * 100 / maxHp) : 0;
            string grade = !win ? "None" : hpPercent >= 80 ? "S" : hpPercent >= 50 ? "A" : hpPercent >= 20 ? "B" : "C";
            int score = (int?)call.Body["attack_score"] ?? 0;
            var scoreEvent = new JObject { ["before_total"] = 0, ["after_total"] = 0, ["reward_list"] = new JArray() };
            // The supporter the start took (friend.json's user) and how the user stands to it: a win gives the support points of
            // that status (the settings master's supporter.reward_support_point.<status>, else the game's own defaults).
            var supporter = FriendUser(call, (string)battle["supporter_id"]);
            string supporterStatus = supporter == null ? "UNRELATED" : FriendStatus(call, (string)supporter["user_id"]);
            if (win && supporter != null)
                user["base"]["support_point"] = (int)user["base"]["support_point"] + SettingInt(call, "supporter.reward_support_point." + supporterStatus,
                    supporterStatus == "FRIEND" ? 10 : supporterStatus == "FOLLOW" ? 3 : 2);

            int exp = win ? (int?)stage?["mode"]?["exp"] ?? 0 : 0;
            QuestGainUserExp(call, exp);
            foreach (var slot in start["deck_cards"])
            {
                var card = OwnedList(call, "cards").OfType<JObject>().FirstOrDefault(c => (string)c["user_card_id"] == (string)slot["main"]["user_card_id"]);
                if (card == null) continue;
                int before = (int)card["exp"];
                int rarity = (int?)MasterRow(call, "card", "card_id", (string)card["card_id"])?["rarity"] ?? 1;
                if (exp > 0) QuestGainCardExp(call, card, rarity, exp);
                cardRows.Add(new JObject { ["user_card_id"] = card["user_card_id"], ["exp"] = new JObject { ["before"] = before, ["after"] = card["exp"] } });
                string characterId = (string)MasterRow(call, "card", "card_id", (string)card["card_id"])?["character_id"];
                var character = OwnedList(call, "characters").OfType<JObject>().FirstOrDefault(c => (string)c["character_id"] == characterId);
                if (character == null || characterRows.Any(r => (string)r["character_id"] == characterId)) continue;
                var intimacy = (JObject)character["intimacy"];
                int iBefore = (int)intimacy["exp"], lBefore = (int)intimacy["level"];
                if (win) QuestGainIntimacy(call, intimacy, (int?)stage?["intimacy"] ?? 0);
                characterRows.Add(new JObject
                {
                    ["character_id"] = characterId,
                    ["intimacy"] = new JObject { ["before"] = iBefore, ["after"] = intimacy["exp"], ["before_level"] = lBefore, ["after_level"] = intimacy["level"] },
                });
            }
            if (win)
            {
                var enemies = startWaves.SelectMany(w => w["enemies"]).ToList();
                int luna = enemies.Sum(e => (int?)e["luna"] ?? 0);
                lunaRewards["normal"] = new JObject { ["point"] = new JArray(new JObject { ["type"] = "LUNA", ["quantity"] = luna }) };
                var drops = new JObject
                {
                    ["item"] = new JArray(enemies.SelectMany(e => e["rewards"]).Where(r => (string)r["reward_type"] == "item")
                        .Select(r => new JObject { ["item_id"] = r["item_id"], ["quantity"] = r["quantity"] })),
                    ["card"] = new JArray(enemies.SelectMany(e => e["rewards"]).Where(r => (string)r["reward_type"] == "card")
                        .Select(r => new JObject { ["card_id"] = r["card_id"], ["quantity"] = r["quantity"] })),
                };
                enemyRewards["normal"] = drops;
                bool first = ((ulong?)mine["time"]?["complete"] ?? 0) == 0;
                if (first) firstTime = (JObject)(stage?["first_time_rewards"] ?? Quest(call)["first_time_rewards"]?[(string)start["stage_id"]] ?? new JObject()).DeepClone();
                foreach (var normal in new[] { QuestNormal(lunaRewards), drops, QuestNormal(firstTime) })
                    QuestGive(call, normal);
                // A tower floor's or an event stage's score (ApiTower.cs, ApiEvent.cs): the battle's score and the stage's points.
                TowerStageEnd(call, (string)start["stage_id"], ref score, grade);
                scoreEvent = EventStageEnd(call, (string)start["stage_id"], ref score, grade);

                mine["time"]["complete"] = mine["time"]["complete"] is JValue v && (ulong)v != 0 ? v : NowMs();
                if (score >= (int)mine["score"]) mine["score"] = score;
                int turn = (int?)call.Body["battle_turn"] ?? 0;
                if ((int)mine["turn"] == 0 || turn < (int)mine["turn"]) mine["turn"] = turn;
                mine["total_damage"] = Math.Max((int)mine["total_damage"], (int?)call.Body["total_damage"] ?? 0);
                mine["max_boss_damage"] = Math.Max((int)mine["max_boss_damage"], (int?)call.Body["max_boss_damage"] ?? 0);
                mine["remain_hp_percentage"] = Math.Max((int)mine["remain_hp_percentage"], hpPercent);
                if (Array.IndexOf(QuestGrades, grade) < Array.IndexOf(QuestGrades, (string)mine["grade"])) mine["grade"] = grade;
            }
            // A lost tower floor gives back the stamina its start named (the tower's loser window shows it).
            if (!win) { var st = Stamina(call); st["current"] = (int)st["current"] + (int)start["return_stamina"]; }
            mine["time"]["update"] = NowMs();
            quest.Remove("battle");
            Account(call).Remove("quest_token");

            return new JObject
            {
                ["user"] = new JObject { ["exp"] = new JObject { ["before"] = expBefore, ["after"] = user["base"]["exp"]["current"] } },
                ["card"] = cardRows, ["character"] = characterRows, ["status"] = status,
                ["enemy_rewards"] = enemyRewards, ["luna_rewards"] = lunaRewards, ["first_time_rewards"] = firstTime, ["intimacy_rewards"] = new JObject(),
                ["score_event_result"] = scoreEvent,
                ["grade_reward_list"] = new JArray(), ["supporter_status"] = supporterStatus,
                ["supporter"] = supporter == null ? null : new JObject { ["name"] = supporter["name"], ["user_id"] = supporter["user_id"], ["rank"] = supporter["rank"],
                    ["grade_id"] = supporter["grade_id"], ["average_level"] = supporter["average_level"], ["access"] = supporter["last_login"], ["card"] = start["supporter"].DeepClone() },
                ["score"] = win ? score : 0, ["bonus_score"] = 0, ["stage_grade"] = grade, ["before_stage_grade"] = beforeData["grade"],
                ["before_data"] = beforeData,
            };
        }

        // The quest top's banners (quest.json "banners").
        static JToken questBannerList(Call call) => new JObject { ["list"] = Quest(call)["banners"]?.DeepClone() ?? new JArray() };

        // {stage_ids} → what each stage can drop: its enemies' rewards (quest.json).
        static JToken questGetDropRewardsList(Call call)
        {
            var list = new JArray();
            foreach (var id in call.Body["stage_ids"] as JArray ?? new JArray())
            {
                var stage = MasterRow(call, "stage", "stage_id", (string)id);
                if (stage == null) continue;
                var rewards = QuestWaveGroups(call, stage).SelectMany(g => Quest(call)["enemy_group_sets"]?[g] as JArray ?? new JArray())
                    .Select(e => Quest(call)["enemies"]?.FirstOrDefault(r => (string)r["enemy_id"] == (string)e))
                    .SelectMany(e => e?["rewards"] as JArray ?? new JArray()).ToList();
                var items = rewards.Where(r => (string)r["reward_type"] == "item").Select(r => (string)r["item_id"]).Distinct()
                    .Select(i => new JObject { ["item_id"] = i, ["quantity"] = 1 });
                var cards = rewards.Where(r => (string)r["reward_type"] == "card").Select(r => (string)r["card_id"]).Distinct()
                    .Select(c => new JObject { ["card_id"] = c, ["quantity"] = 1 });
                list.Add(new JObject { ["stage_id"] = id, ["drop_rewards"] = new JObject { ["normal"] = new JObject { ["item"] = new JArray(items), ["card"] = new JArray(cards) } } });
            }
            return new JObject { ["list"] = list };
        }

        // {stage_id} → a story stage's script; its first reading clears it and gives its first clear's rewards.
        static JToken questStory(Call call)
        {
            string stageId = (string)call.Body["stage_id"];
            var stage = MasterRow(call, "stage", "stage_id", stageId) ?? throw new ApiError(400, "quest.not_found", "no stage " + stageId);
            var stages = OwnedList(call, "stages");
            var mine = stages.OfType<JObject>().FirstOrDefault(s => (string)s["stage_id"] == stageId);
            var firstTime = new JObject();
            if (mine == null || ((ulong?)mine["time"]?["complete"] ?? 0) == 0)
            {
                firstTime = (JObject)(stage["first_time_rewards"] ?? Quest(call)["first_time_rewards"]?[stageId] ?? new JObject()).DeepClone();
                QuestGive(call, QuestNormal(firstTime));
                if (mine == null) stages.Add(mine = new JObject { ["stage_id"] = stageId, ["time"] = new JObject { ["create"] = NowMs() },
                    ["score"] = 0, ["turn"] = 0, ["max_boss_damage"] = 0, ["remain_hp_percentage"] = 0, ["total_damage"] = 0, ["grade"] = "None" });
                mine["time"]["complete"] = NowMs();
            }
            mine["time"]["update"] = NowMs();
            return new JObject { ["content"] = QuestScript(call, (string)stage["mode"]?["story_data_id"] ?? stageId), ["stage_rewards"] = new JObject(), ["first_time_rewards"] = firstTime };
        }

        // The main story's chapters read so far: the story stages the user has cleared.
        static JToken storyMainStories(Call call)
        {
            var cleared = OwnedList(call, "stages").Where(s => ((ulong?)s["time"]?["complete"] ?? 0) != 0).Select(s => (string)s["stage_id"]).ToList();
            var stories = MasterTable(call, "stage").Where(s => cleared.Contains((string)s["stage_id"]) && !string.IsNullOrEmpty((string)s["mode"]?["story_data_id"]))
                .Select(s => new JObject { ["area_id"] = s["area_id"], ["stage_id"] = s["stage_id"], ["story_id"] = s["mode"]["story_data_id"] });
            return new JObject { ["stories"] = new JArray(stories) };
        }

        // The stories of the events (event.json) and towers (tower.json, the tower master's term) open now: each with its
        // banner (image_path, on this server) and stories ("stories": stage_id, story_id, name, sub_title, background; a tower's stage_id is its tower story's id).
        static JToken storyEventStories(Call call)
        {
            ulong now = NowMs();
            var events = (call.State.Data["event"]?["events"] ?? new JArray()).OfType<JObject>().Select(e => (e, (string)e["event_id"], e["term"], false))
                .Concat((call.State.Data["tower"]?["towers"] ?? new JArray()).OfType<JObject>()
                    .Select(t => (t, (string)t["tower_id"], MasterRow(call, "tower", "tower_id", (string)t["tower_id"])?["term"], true)))
                .Where(e => e.Item1["stories"] is JArray a && a.Count > 0 && InTerm(e.Item3, now));
            return new JObject
            {
                ["events"] = new JArray(events.Select(e => new JObject
                {
                    ["event_id"] = e.Item2, ["image_path"] = ServerUrl + e.Item1["image_path"], ["is_tower"] = e.Item4,
                    ["term"] = new JObject { ["start"] = e.Item3?["start"] ?? 0, ["end"] = e.Item3?["end"] ?? 0 }, ["stages"] = e.Item1["stories"].DeepClone(),
                })),
            };
        }

        // {character_id} → the character's stories (story.json, else quest.json "character_stories"[id]) and card stories.
        static JToken storyCharacterStories(Call call)
        {
            string characterId = (string)call.Body["character_id"] ?? "";
            var own = StoryData(call)["character_stories"]?[characterId] ?? Quest(call)["character_stories"]?[characterId];
            return new JObject { ["character_stories"] = own?["character_stories"]?.DeepClone() ?? new JArray(), ["card_stories"] = own?["card_stories"]?.DeepClone() ?? new JArray() };
        }

        // The end content stories open to the user: those of each unlocked door (ec.json), by the door's character.
        static JToken storyEcStories(Call call) => new JObject
        {
            ["stories"] = new JArray(EcMaster(call, "ec").Where(e => (bool?)EcDoor(call, (string)e["ec_id"])["unlock"] == true)
                .Select(e => new JObject { ["character_id"] = e["character_id"],
                    ["ec_story_ids"] = new JArray(EcMaster(call, "ec_story").Where(s => (string)s["ec_id"] == (string)e["ec_id"]).Select(s => s["ec_story_id"])) })),
        };

        // The birthday story (home.json force_stories, type BIRTHDAY) in its term: its script; none: no content.
        static JObject BirthdayStory(Call call) =>
            HomeList(call, "force_stories").OfType<JObject>().FirstOrDefault(s => (string)s["type"] == "BIRTHDAY" && InTerm(s["term"], NowMs()));

        static JToken storyCheckBirthday(Call call) => new JObject { ["content"] = BirthdayStory(call) is JObject s ? QuestScript(call, (string)s["force_story_id"]) : "" };

        // The forced story of an unlocked door (ec_story is_forced_story) the user has not read: it is read now (as
        // storyStartEcStory); none: no content.
        static JToken storyCheckEcForceStory(Call call)
        {
            var read = Ec(call)["read_stories"] as JArray ?? new JArray();
            var story = EcMaster(call, "ec_story").FirstOrDefault(s => (bool?)s["is_forced_story"] == true && (bool?)EcDoor(call, (string)s["ec_id"])["unlock"] == true
                && !read.Any(r => (string)r == (string)s["ec_story_id"]));
            return story == null ? new JObject { ["content"] = "", ["first_time_rewards"] = new JObject() } : EcStoryRead(call, story);
        }

        // An end content story's script (its story_data_id); its first reading gives its first_time_reward (ec.json read_stories).
        static JObject EcStoryRead(Call call, JObject story)
        {
            var read = (JArray)(Ec(call)["read_stories"] ?? (Ec(call)["read_stories"] = new JArray()));
            var firstTime = new JObject();
            if (!read.Any(r => (string)r == (string)story["ec_story_id"]))
            {
                firstTime = (JObject)(story["first_time_reward"]?.DeepClone() ?? new JObject());
                QuestGive(call, QuestNormal(firstTime));
                read.Add(story["ec_story_id"]);
            }
            return new JObject { ["content"] = QuestScript(call, (string)story["story_data_id"]), ["first_time_rewards"] = firstTime };
        }

        // {stage_id} → the script of the stage's story (the stage master's mode.story_data_id).
        static string StageStoryId(Call call) =>
            (string)MasterRow(call, "stage", "stage_id", (string)call.Body["stage_id"])?["mode"]?["story_data_id"] ?? (string)call.Body["stage_id"];

        static JToken storyStartMain(Call call) => new JObject { ["content"] = QuestScript(call, StageStoryId(call)) };

        static JToken storyStartEvent(Call call) => new JObject { ["content"] = QuestScript(call, StageStoryId(call)) };

        // {character_story_id} → its script (the character_story master's story_data_id). An unlocked story is read: it is
        // no longer new, and its first reading gives the master's first_time_rewards; a locked or unknown one is refused.
        static JToken storyStartCharacter(Call call)
        {
            string id = (string)call.Body["character_story_id"];
            var master = MasterRow(call, "character_story", "character_story_id", id);
            var mine = (StoryData(call)["character_stories"] as JObject)?.Properties()
                .SelectMany(c => c.Value["character_stories"] as JArray ?? new JArray()).FirstOrDefault(s => (string)s["character_story_id"] == id);
            if (master == null || mine == null) throw new ApiError(400, "story.not_found", "no story " + id);
            if ((bool?)mine["locked"] == true) throw new ApiError(400, "story.locked", "story " + id + " is locked");
            var firstTime = new JObject();
            if ((bool?)mine["is_new"] != false)
            {
                firstTime = (JObject)(master["first_time_rewards"]?.DeepClone() ?? new JObject());
                QuestGive(call, QuestNormal(firstTime));
                mine["is_new"] = false;
            }
            return new JObject { ["content"] = QuestScript(call, (string)master["story_data_id"] ?? id), ["first_time_rewards"] = firstTime };
        }

        // {card_story_id} → its script (the card_story master's story_data_id); the user's card story is then not new.
        static JToken storyStartCard(Call call)
        {
            string id = (string)call.Body["card_story_id"];
            var master = MasterRow(call, "card_story", "card_story_id", id) ?? throw new ApiError(400, "story.not_found", "no story " + id);
            foreach (var mine in (StoryData(call)["character_stories"] as JObject)?.Properties().SelectMany(c => c.Value["card_stories"] as JArray ?? new JArray())
                .Where(s => (string)s["card_story_id"] == id) ?? Enumerable.Empty<JToken>()) mine["is_new"] = false;
            return new JObject { ["content"] = QuestScript(call, (string)master["story_data_id"]) };
        }

        // A choice or force story (home.json) is played: its first playing gives its reward (story.json "rewards").
        static JToken StoryStartMyPage(Call call, string list, string idName)
        {
            string id = (string)call.Body[idName];
            var story = HomeList(call, list).OfType<JObject>().FirstOrDefault(s => (string)s[idName] == id) ?? throw new ApiError(400, "story.not_found", "no story " + id);
            var rewards = (bool?)story["is_played"] == true ? new JObject() : StoryReward(call, id);
            story["is_played"] = true;
            return new JObject { ["content"] = QuestScript(call, id), ["rewards"] = rewards };
        }

        static JToken storyStartChoice(Call call) => StoryStartMyPage(call, "choice_stories", "choice_story_id");

        static JToken storyStartForce(Call call) => StoryStartMyPage(call, "force_stories", "force_story_id");

        static JToken storyStartBirthday(Call call)
        {
            var story = BirthdayStory(call) ?? throw new ApiError(400, "story.not_found", "no birthday story");
            story["is_played"] = true;
            return new JObject { ["content"] = QuestScript(call, (string)story["force_story_id"]) };
        }

        // {ec_story_id} → the end content story (ec_story master) of an unlocked door.
        static JToken storyStartEcStory(Call call)
        {
            string id = (string)call.Body["ec_story_id"];
            var story = EcMaster(call, "ec_story").FirstOrDefault(s => (string)s["ec_story_id"] == id);
            if (story == null || (bool?)EcDoor(call, (string)story["ec_id"])["unlock"] != true) throw new ApiError(400, "story.not_found", "no story " + id);
            return EcStoryRead(call, story);
        }

        static JToken storyStartTower(Call call) => new JObject { ["content"] = QuestScript(call, (string)call.Body["tower_story_id"]) };

        // {vr_karaoke_id} → the song's script; the song joins the user's songs (vrkaraokeGet: no longer new). A song the
        // vr_karaoke master lacks is refused.
        static JToken vrkaraokeStart(Call call)
        {
            string id = (string)call.Body["vr_karaoke_id"];
            if (MasterRow(call, "vr_karaoke", "vr_karaoke_id", id) == null) throw new ApiError(400, "vr_karaoke.not_found", "no song " + id);
            var sung = OwnedList(call, "vr_karaoke");
            if (!sung.Any(k => (string)k["vr_karaoke_id"] == id)) sung.Add(new JObject { ["vr_karaoke_id"] = id });
            return new JObject { ["content"] = QuestScript(call, id) };
        }

        // {character_id} → the VR my page's scenes of the character (quest.json "mypage_stories"[id]), each with its script.
        static JToken mypageStoryList(Call call) => new JObject
        {
            ["list"] = new JArray((Quest(call)["mypage_stories"]?[(string)call.Body["character_id"] ?? ""] ?? new JArray()).OfType<JObject>()
                .Select(s => new JObject { ["story_data_id"] = s["story_data_id"], ["gadget"] = s["gadget"]?.DeepClone() ?? new JArray(),
                    ["content"] = QuestScript(call, (string)s["story_data_id"]) })),
        };

        // The battle start's cached answer is dropped (user.json's api_cache and the kept answers of the starts, Server.cs
        // "answered": apicachekeyGet then answers none).
        static JToken apicachekeyRemove(Call call)
        {
            User(call).Remove("api_cache");
            (call.State.Data["answered"] as JObject)?.Properties().Where(p => p.Value["questStart"] != null || p.Value["arenaStart"] != null).ToList().ForEach(p => p.Remove());
            return new JObject { ["success"] = true };
        }
    }
}
