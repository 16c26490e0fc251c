// Part of the server stand-in: the tower (towerGetByTowerId, towerGetRanking, towerGetStageScore; its master table "tower" is
// data/master-tower.json). State.Data["tower"] (data/tower.json) keeps per tower the user's best score per stage (what a
// tower battle's end writes: TowerStageEnd), the other users' totals, and the rank reward the user received. The user's total
// score is the sum of the stage bests; the ranking orders every total, the user's included once the user has a score.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static partial class Api
    {
        static JObject Tower(Call call, string towerId)
        {
            var tower = call.State.Data["tower"]?["towers"]?.FirstOrDefault(t => (string)t["tower_id"] == towerId) as JObject;
            if (tower == null) throw new ApiError(404, "tower.not_found", "no tower " + towerId);
            return tower;
        }

        static int TowerTotal(JObject tower) => tower["scores"].Sum(s => (int)s["score"]);

        // Every ranked entry, best first: the others' and (with a score) the user's.
        static JObject[] TowerRanking(Call call, JObject tower)
        {
            var list = tower["ranking"].Select(r => (JObject)r.DeepClone()).ToList();
            int total = TowerTotal(tower);
            if (total > 0)
            {
                var user = User(call);
                var deck = user["deck"][(string)user["deck"]["current"]]?["cards"];
                string leader = (string)deck?.FirstOrDefault()?["main"]?["user_card_id"];
                list.Add(new JObject
                {
                    ["user_id"] = user["base"]["user_id"], ["name"] = user["base"]["name"], ["rank"] = user["base"]["rank"], ["score"] = total,
                    ["card"] = user["cards"].FirstOrDefault(c => (string)c["user_card_id"] == leader)?.DeepClone(),
                });
            }
            var ordered = list.OrderByDescending(r => (int)r["score"]).ToArray();
            for (int i = 0; i < ordered.Length; i++) ordered[i]["ranking"] = i + 1;
            return ordered;
        }

        // The best scores of the tower whose area holds the stage (null: not a tower floor).
        static JArray TowerScores(Call call, string stageId)
        {
            string areaId = (string)MasterRow(call, "stage", "stage_id", stageId)?["area_id"];
            var master = MasterTable(call, "tower").FirstOrDefault(t => areaId != null && (string)t["area_id"] == areaId);
            return master == null ? null : (JArray)Tower(call, (string)master["tower_id"])["scores"];
        }

        // A tower floor's end (questEnd): a won battle on a floor of a tower's area scores the floor's points (tower.json
        // "stage_points") and the battle's own score, which stands as the floor's best when it is (questEnd's score).
        static void TowerStageEnd(Call call, string stageId, ref int score, string grade)
        {
            score += (int?)call.State.Data["tower"]?["stage_points"]?[stageId] ?? 0;
            var scores = TowerScores(call, stageId);
            if (scores != null) KeepBestScore(scores, stageId, score, grade);
        }

        // A stage's score and grade stand in the scores ({stage_id, score, grade}) when they are its first or its best.
        static void KeepBestScore(JArray scores, string stageId, int score, string grade)
        {
            var best = scores.FirstOrDefault(b => (string)b["stage_id"] == stageId);
            if (best == null) scores.Add(new JObject { ["stage_id"] = stageId, ["score"] = score, ["grade"] = grade });
            else if (score >= (int)best["score"]) { best["score"] = score; best["grade"] = grade; }
        }

        // {tower_id} → TowerGetByTowerIdResponseDto: the user's total, rank (0 without a score) and the count of ranked
        // users (the ranking's pages stop there).
        static JToken towerGetByTowerId(Call call)
        {
            var tower = Tower(call, (string)call.Body["tower_id"]);
            string userId = (string)User(call)["base"]["user_id"];
            var ranking = TowerRanking(call, tower);
            var me = ranking.FirstOrDefault(r => (string)r["user_id"] == userId);
            return new JObject
            {
                ["tower_id"] = tower["tower_id"], ["tower_story_id"] = tower["tower_story_id"],
                ["total_rank"] = (int?)me?["ranking"] ?? 0, ["total_score"] = TowerTotal(tower),
                ["total_count"] = ranking.Length,
                ["received_rank_reward"] = tower["received_rank_reward"]?.DeepClone(),
            };
        }

        // {offset, limit, tower_id} → {list}: the ranking's entries from offset.
        static JToken towerGetRanking(Call call)
        {
            var tower = Tower(call, (string)call.Body["tower_id"]);
            int offset = (int?)call.Body["offset"] ?? 0, limit = (int?)call.Body["limit"] ?? 0;
            var page = TowerRanking(call, tower).Skip(offset).Take(limit > 0 ? limit : int.MaxValue);
            return new JObject { ["list"] = new JArray(page) };
        }

        // {stage_id, tower_id} → TowerGetStageScoreResponseDto: the user's best score and grade on the stage.
        static JToken towerGetStageScore(Call call)
        {
            var tower = Tower(call, (string)call.Body["tower_id"]);
            string stageId = (string)call.Body["stage_id"];
            var best = tower["scores"].FirstOrDefault(s => (string)s["stage_id"] == stageId);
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
