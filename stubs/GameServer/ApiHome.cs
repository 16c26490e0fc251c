// Part of the server stand-in: the API methods of the home scene's start (HomeStartConnection) and of my page's start
// (MyPageConnection), answered from data/home.json: the gift box, friend requests, missions, banners, login bonuses,
// events and the force/choice stories of the one user.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static partial class Api
    {
        static JObject Home(Call call) => (JObject)call.State.Data["home"];

        static JArray HomeList(Call call, string name) => Home(call)?[name] as JArray ?? new JArray();

        // The game's day (UTC+9) of now, as yyyy-MM-dd.
        static string GameDay() => DateTimeOffset.UtcNow.ToOffset(TimeSpan.FromHours(9)).ToString("yyyy-MM-dd");

        // The login bonuses not yet given on this game day: each goes one day on (after its last day, round on and day 1
        // again) and is kept as given today, so a second check of the same day gives none. The day's reward goes to the
        // user's gift box (the bonus screen's notice), a gift named after the bonus and its day. A user in the main tutorial
        // gets none until it is cleared: its end checks the login bonus (HomeTutorialManager.TutorialEndCoroutine).
        static JToken loginbonusCheck(Call call)
        {
            var list = new JArray();
            string today = GameDay();
            bool inTutorial = !UserTutorials(call).Any(t => (string)t["tutorial_id"] == "main" && (bool?)t["is_cleared"] == true);
            foreach (JObject bonus in inTutorial ? new JArray() : HomeList(call, "login_bonuses"))
            {
                if ((string)bonus["last_date"] == today) continue;
                var bonuses = bonus["bonuses"] as JArray ?? new JArray();
                int day = ((int?)bonus["day"] ?? 0) + 1, round = (int?)bonus["round"] ?? 1;
                if (bonuses.Count > 0 && day > bonuses.Count) { day = 1; round++; }
                bonus["day"] = day;
                bonus["round"] = round;
                bonus["last_date"] = today;
                if (bonuses.Count > 0)
                    HomeList(call, "gifts").Add(new JObject
                    {
                        ["gift_id"] = bonus["login_bonus_id"] + "_" + round + "_" + day, ["name"] = bonus["name"] + " (day " + day + ")", ["sender_id"] = "",
                        ["description"] = "Your login bonus of today.", ["gift_type"] = "OTHER", ["balloon_message"] = "Your login bonus has arrived!",
                        ["rewards"] = bonuses[day - 1]["reward"]?.DeepClone(), ["time"] = new JObject { ["start"] = 0, ["end"] = 0, ["create"] = NowMs() }, ["opened"] = false,
                    });
                list.Add(new JObject
                {
                    ["login_bonus_id"] = bonus["login_bonus_id"],
                    ["type"] = bonus["type"] ?? "NORMAL",
                    ["day"] = day,
                    ["next"] = bonuses.Count > 0 && day >= bonuses.Count ? 1 : day + 1,
                    ["round"] = round,
                    ["bonuses"] = bonuses.DeepClone(),
                    ["event_option"] = bonus["event_option"]?.DeepClone(),
                });
            }
            return new JObject { ["list"] = list };
        }

        // The gifts still in the box (not opened, not past their end) and the balloon messages of those that have one.
        static JToken giftCount(Call call)
        {
            ulong now = NowMs();
            var inBox = HomeList(call, "gifts").Cast<JObject>()
                .Where(g => !((bool?)g["opened"] ?? false) && (((ulong?)g["time"]?["end"] ?? 0) == 0 || (ulong)g["time"]["end"] > now)).ToList();
            return new JObject
            {
                ["count"] = inBox.Count,
                ["balloon_message_list"] = new JArray(inBox.Select(g => (string)g["balloon_message"]).Where(m => !string.IsNullOrEmpty(m))),
            };
        }

        // The friend requests waiting for the user.
        static JToken friendCount(Call call) => new JObject { ["count"] = HomeList(call, "friend_requests").Count };

        // The user's missions by category (event missions under their mission event), each with its progress and status.
        static JToken missionList(Call call)
        {
            var missions = new JArray();
            foreach (var byCategory in HomeList(call, "missions").Cast<JObject>().GroupBy(m => (string)m["category"] ?? "OTHER"))
            {
                var list = new JArray();
                var events = new JArray();
                foreach (JObject m in byCategory)
                {
                    string eventId = (string)m["mission_event_id"];
                    JArray target = list;
                    if (!string.IsNullOrEmpty(eventId))
                    {
                        var ev = events.Cast<JObject>().FirstOrDefault(e => (string)e["mission_event_id"] == eventId);
                        if (ev == null) events.Add(ev = new JObject { ["mission_event_id"] = eventId, ["locked"] = false, ["all_received"] = true, ["list"] = new JArray() });
                        if ((string)m["status"] != "received") ev["all_received"] = false;
                        target = (JArray)ev["list"];
                    }
                    target.Add(MissionRow(m));
                }
                missions.Add(new JObject { ["category"] = byCategory.Key, ["list"] = list, ["event_list"] = events });
            }
            return new JObject { ["missions"] = missions };
        }

        static JObject MissionRow(JObject m) => new JObject
        {
            ["mission_id"] = m["mission_id"],
            ["is_daily"] = m["is_daily"] ?? false,
            ["progress"] = m["progress"] ?? 0,
            ["status"] = m["status"] ?? "open",
            ["is_complete"] = m["is_complete"] ?? false,
        };

        // The missions cleared whose rewards wait to be received.
        static JToken missionGetReceivableCount(Call call) =>
            new JObject { ["receivable_count"] = HomeList(call, "missions").Count(m => (string)m["status"] == "cleared") };

        // The missions cleared since the last check: each is told once (kept as checked).
        static JToken missionCheck(Call call)
        {
            var list = new JArray();
            foreach (JObject m in HomeList(call, "missions"))
                if ((string)m["status"] == "cleared" && !((bool?)m["checked"] ?? false))
                {
                    m["checked"] = true;
                    list.Add(new JObject { ["mission_id"] = m["mission_id"] });
                }
            return new JObject { ["list"] = list };
        }

        // The address this server answers on (the banners' images are served below it).
        internal static string ServerUrl;

        // My page's banners; an image path of the data is on this server.
        static JToken mypageBannerList(Call call) => new JObject { ["list"] = BannersOnServer(HomeList(call, "banners")) };

        // Banners (my page's, the gacha's) as the game downloads them: an image path of the data is on this server.
        static JArray BannersOnServer(JToken banners)
        {
            var list = (JArray)banners?.DeepClone() ?? new JArray();
            foreach (JObject banner in list)
                if (!((string)banner["image_path"] ?? "").Contains("://")) banner["image_path"] = ServerUrl + banner["image_path"];
            return list;
        }

        // The events open now (no term, or now before the term's close).
        static JToken eventList(Call call)
        {
            ulong now = NowMs();
            return new JObject
            {
                ["list"] = new JArray(HomeList(call, "events").Cast<JObject>()
                    .Where(e => e["term"] == null || (((ulong?)e["term"]["start"] ?? 0) <= now && (((ulong?)e["term"]["close"] ?? 0) == 0 || (ulong)e["term"]["close"] > now)))
                    .Select(e => e.DeepClone())),
            };
        }

        // How often the user's leader was borrowed as a support since the last check and the support points that earned:
        // the points go to the user's own (user.json base.support_point) and the count starts again.
        static JToken supporterCheck(Call call)
        {
            var pending = Home(call)["supporter"] as JObject ?? new JObject();
            var b = (JObject)call.State.Data["user"]["base"];
            int gain = (int?)pending["gain_point"] ?? 0;
            b["support_point"] = ((int?)b["support_point"] ?? 0) + gain;
            var answer = new JObject { ["count"] = (int?)pending["count"] ?? 0, ["is_overflow"] = false, ["gain_point"] = gain, ["current_point"] = b["support_point"] };
            Home(call)["supporter"] = new JObject { ["count"] = 0, ["gain_point"] = 0 };
            return answer;
        }

        // The characters the user set as favorites (my page shows them); none set: the user's first character, told as
        // "actually empty" (the favorite screen then starts from no choice).
        static JToken favoriteList(Call call)
        {
            var ids = HomeList(call, "favorites").Select(f => (string)f).ToList();
            bool empty = ids.Count == 0;
            if (empty)
                ids.AddRange(((JArray)User(call)["characters"] ?? new JArray()).Take(1).Select(c => (string)c["character_id"]));
            return new JObject
            {
                ["list"] = new JArray(ids.Select(id => new JObject { ["character_id"] = id })),
                ["is_actually_empty"] = empty,
            };
        }

        static JToken storyForceStories(Call call) => new JObject { ["list"] = HomeList(call, "force_stories").DeepClone() };

        static JToken storyChoiceStories(Call call) => new JObject { ["list"] = HomeList(call, "choice_stories").DeepClone() };
    }
}
