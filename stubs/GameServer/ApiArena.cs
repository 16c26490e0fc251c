// Part of the server stand-in: the arena (arenaGetInfo, arenaGetRivals, arenaStart, arenaEnd). The user's arena standing and
// the season's rivals are State.Data["arena"] (data/arena.json); the grades are the master "grade" (data/master-arena.json):
// a grade's "point" is the total of arena points that reaches it. A battle costs bp_cost BP at its start; its token is kept
// in State.Data["account"]["arena_token"] (and the arena's "battle") until its end applies the result. The user starts with 2 BP
// of 5 that recover from a time still to come (user.json base.bp), so two battles leave none.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static partial class Api
    {
        static JObject Arena(Call call) => (JObject)call.State.Data["arena"];

        static JArray ArenaGrades(Call call) =>
            (JArray)(call.State.Data["master-arena"]?["grade"] ?? new JArray());

        static JObject ArenaGrade(Call call, string gradeId) =>
            ArenaGrades(call).OfType<JObject>().FirstOrDefault(g => (string)g["grade_id"] == gradeId);

        // The grade of the next sequence, or null at the top.
        static JObject ArenaNextGrade(Call call, JObject grade) =>
            ArenaGrades(call).OfType<JObject>().Where(g => (int)g["sequence"] > (int)grade["sequence"])
                .OrderBy(g => (int)g["sequence"]).FirstOrDefault();

        // The sub condition of the next grade and how far the user is with it (null when the next grade has none).
        static JObject ArenaSubCondition(Call call, JObject arena)
        {
            var next = ArenaNextGrade(call, ArenaGrade(call, (string)arena["grade_id"]));
            string type = (string)next?["sub_condition"]?["type"];
            if (string.IsNullOrEmpty(type)) return null;
            int streak = (int)arena["streak"];
            return new JObject { ["type"] = type, ["current_streak"] = streak, ["cleared"] = type == "WINNING_STREAK" && streak >= (int)next["sub_condition"]["count"] };
        }

        static JObject ArenaStanding(Call call, JObject arena) => new JObject
        {
            ["point"] = arena["point"], ["grade_id"] = arena["grade_id"], ["sub_condition"] = ArenaSubCondition(call, arena),
        };

        // {} → ArenaGetInfoResponseDto.
        static JToken arenaGetInfo(Call call)
        {
            var arena = Arena(call);
            return new JObject
            {
                ["gacha_draw_count"] = arena["gacha_draw_count"],
                ["grade_id"] = arena["grade_id"],
                ["next_grade_id"] = (string)ArenaNextGrade(call, ArenaGrade(call, (string)arena["grade_id"]))?["grade_id"],
                ["arena_token"] = call.State.Data["account"]?["arena_token"],
                ["point"] = arena["point"], ["win"] = arena["win"], ["lose"] = arena["lose"], ["draw"] = arena["draw"],
                ["banner_list"] = new JArray(),
                ["sub_condition"] = ArenaSubCondition(call, arena),
            };
        }

        // {size} → {rivals}: the season's rivals, at most size.
        static JToken arenaGetRivals(Call call)
        {
            int size = (int?)call.Body["size"] ?? 0;
            var rivals = Arena(call)["rivals"].Take(size > 0 ? size : int.MaxValue).Select(r => new JObject
            {
                ["user_id"] = r["user_id"], ["name"] = r["name"], ["rank"] = r["rank"], ["grade_id"] = r["grade_id"],
                ["average_level"] = r["average_level"], ["sum"] = r["cards"].Count(), ["cards"] = r["cards"].DeepClone(),
            });
            return new JObject { ["rivals"] = new JArray(rivals) };
        }

        // A card in battle as a quest's deck card is (ApiQuest's QuestDeckCard: its parameters at its level, no ability bonus).
        static JObject ArenaBattleCard(Call call, JToken card) => QuestDeckCard(call, (JObject)card);

        // The user's BP brought up to what the game counts (UserInfo.bpCount): one back an hour since last_recovered, up to
        // its max; last_recovered then holds the base the count goes on from (the last whole hour; now at the max). The
        // arena's start and a BP item count it here first.
        static JObject Bp(Call call)
        {
            var bp = (JObject)User(call)["base"]["bp"];
            ulong now = NowMs(), hour = 3600000UL, last = (ulong)bp["last_recovered"];
            int max = (int)bp["max"], back = now > last ? (int)((now - last) / hour) : 0;
            if ((int)bp["current"] + back >= max) { bp["current"] = max; last = now; }
            else { bp["current"] = (int)bp["current"] + back; last += (ulong)back * hour; }
            bp["last_recovered"] = last;
            return bp;
        }

        // {rival_id, deck_name} → ArenaStartResponseDto. With rival_id null the battle in progress is resumed.
        static JToken arenaStart(Call call)
        {
            var arena = Arena(call);
            var account = (JObject)(call.State.Data["account"] ?? (call.State.Data["account"] = new JObject()));
            var battle = arena["battle"] as JObject;
            string rivalId = (string)call.Body["rival_id"];
            if (rivalId == null)
            {
                if (battle == null) throw new ApiError(400, "arena.not_found", "no arena battle in progress");
            }
            else
            {
                if (arena["rivals"].All(r => (string)r["user_id"] != rivalId)) throw new ApiError(400, "arena.enemy.invalid", "no such rival");
                var bp = Bp(call);
                int cost = (int)arena["bp_cost"];
                if ((int)bp["current"] < cost) throw new ApiError(400, "arena.stamina.invalid", "not enough BP");
                bp["current"] = (int)bp["current"] - cost;
                bp["last_decreased"] = NowMs();
                string deckName = (string)call.Body["deck_name"] ?? (string)User(call)["deck"]["current"];
                battle = new JObject { ["token"] = Guid.NewGuid().ToString("N"), ["rival_id"] = rivalId, ["deck_name"] = deckName };
                arena["battle"] = battle;
                account["arena_token"] = battle["token"];
            }
            var rival = arena["rivals"].First(r => (string)r["user_id"] == (string)battle["rival_id"]);
            var userCards = User(call)["cards"];
            JObject Side(JToken set, Func<JToken, JToken> card) => new JObject
            {
                ["main"] = ArenaBattleCard(call, card(set["main"])),
                ["sub"] = new JArray(set["sub"].Select(s => ArenaBattleCard(call, card(s)))),
            };
            var deck = User(call)["deck"][(string)battle["deck_name"]]?["cards"] ?? new JArray();
            return new JObject
            {
                ["token"] = battle["token"], ["rival_id"] = battle["rival_id"],
                ["rival_cards"] = new JArray(rival["cards"].Select(c => Side(c, x => x))),
                ["deck_cards"] = new JArray(deck.Select(c => Side(c, x => userCards.FirstOrDefault(u => (string)u["user_card_id"] == (string)x["user_card_id"]) ?? x))),
                ["character_position_list"] = new JArray(),
                ["stage_model"] = null,
            };
        }

        // {status WIN|LOSE|DRAW, token, rival_id} → ArenaEndResponseDto: the battle of that token ends; a win gives
        // win_point arena points (one: the result's gauge steps once a win, ArenaUserResultContent) and win_luna luna, a loss the grade's losing_point (grade points, luna); enough points
        // promote to the next grade (its sub condition met) and give its rewards.
        static JToken arenaEnd(Call call)
        {
            var arena = Arena(call);
            var battle = arena["battle"] as JObject;
            if (battle == null || (string)battle["token"] != (string)call.Body["token"]) throw new ApiError(400, "arena.token.invalid", "no arena battle of this token");
            string status = (string)call.Body["status"];
            var before = ArenaStanding(call, arena);
            var grade = ArenaGrade(call, (string)arena["grade_id"]);
            var user = User(call);
            int luna = 0, point = 0;
            switch (status)
            {
                case "WIN":
                    arena["win"] = (int)arena["win"] + 1; arena["streak"] = (int)arena["streak"] + 1;
                    point = (int)arena["win_point"]; luna = (int)arena["win_luna"];
                    break;
                case "LOSE":
                    arena["lose"] = (int)arena["lose"] + 1; arena["streak"] = 0;
                    point = (int?)grade?["losing_point"]?["grade"] ?? 0; luna = (int?)grade?["losing_point"]?["luna"] ?? 0;
                    break;
                case "DRAW":
                    arena["draw"] = (int)arena["draw"] + 1;
                    break;
                default: throw new ApiError(400, "arena.invalid", "unknown battle end status " + status);
            }
            arena["point"] = (int)arena["point"] + point;
            user["base"]["luna"] = (int)user["base"]["luna"] + luna;
            JToken promotion = null;
            var next = grade == null ? null : ArenaNextGrade(call, grade);
            var sub = ArenaSubCondition(call, arena);
            if (next != null && (int)arena["point"] >= (int)next["point"] && (sub == null || (bool)sub["cleared"]))
            {
                arena["grade_id"] = next["grade_id"];
                arena["streak"] = 0;
                promotion = next["rewards"]?.DeepClone();
                foreach (var q in next["rewards"]?["normal"]?["quartz"] ?? new JArray())
                    user["quartz"]["earned"] = (int)user["quartz"]["earned"] + (int)q["quantity"];
            }
            arena.Remove("battle");
            ((JObject)call.State.Data["account"])?.Remove("arena_token");
            var rival = arena["rivals"].First(r => (string)r["user_id"] == (string)battle["rival_id"]);
            int exp = (int)user["base"]["exp"]["current"];
            return new JObject
            {
                ["user"] = new JObject
                {
                    ["exp"] = new JObject { ["before"] = exp, ["after"] = exp },
                    ["grade"] = new JObject { ["before"] = before, ["after"] = ArenaStanding(call, arena) },
                },
                ["card"] = new JArray(), ["character"] = new JArray(),
                ["promotion_rewards"] = promotion,
                ["battle_rewards"] = new JObject { ["normal"] = new JObject() },
                ["rival"] = new JObject
                {
                    ["name"] = rival["name"], ["user_id"] = rival["user_id"], ["rank"] = rival["rank"], ["grade_id"] = rival["grade_id"],
                    ["access"] = rival["access"], ["average_level"] = rival["average_level"],
                    ["card"] = new JObject { ["main"] = ArenaBattleCard(call, rival["cards"][0]["main"]), ["sub"] = new JArray() },
                },
                ["rival_status"] = FriendStatus(call, (string)rival["user_id"]),
            };
        }
    }
}
