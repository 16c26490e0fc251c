// Part of the server stand-in: the API methods of the title's start (after /login): the user's data that the title
// loads with the master tables (data/user.json, one user), the API cache key, the ban check.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static partial class Api
    {
        static JObject User(Call call) => (JObject)call.State.Data["user"];

        static JToken UserPart(Call call, string name) => User(call)[name]?.DeepClone();

        static ulong NowMs() => (ulong)DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        // The next daily change: the user's own when set, else the next midnight (UTC+9, the game's day) from now.
        static ulong NextDayTime(JObject user)
        {
            ulong set = (ulong?)user["base"]?["next_day_time"] ?? 0;
            if (set > NowMs()) return set;
            var now = DateTimeOffset.UtcNow.ToOffset(TimeSpan.FromHours(9));
            return (ulong)new DateTimeOffset(now.Date.AddDays(1), now.Offset).ToUnixTimeMilliseconds();
        }

        static JToken userBase(Call call)
        {
            var user = User(call);
            var b = (JObject)user["base"].DeepClone();
            b["next_day_time"] = NextDayTime(user);
            b["card_limit"] = b["card_limit"] ?? 100;
            return b;
        }

        static JToken userQuartz(Call call) => UserPart(call, "quartz") ?? new JObject { ["paid"] = 0, ["earned"] = 0 };

        static JToken userAccess(Call call) => UserPart(call, "access") ?? new JObject { ["access"] = new JObject { ["time"] = NowMs() } };

        static JToken userCharacter(Call call) => new JObject { ["characters"] = UserPart(call, "characters") ?? new JArray() };

        static JToken userDress(Call call) => new JObject { ["dresses"] = UserPart(call, "dresses") ?? new JArray() };

        static JToken userAbility(Call call) => new JObject { ["abilities"] = UserPart(call, "abilities") ?? new JArray() };

        static JToken userCard(Call call) => new JObject
        {
            ["limit"] = User(call)["base"]?["card_limit"] ?? 100,
            ["cards"] = UserPart(call, "cards") ?? new JArray(),
        };

        static JToken userDeck(Call call) => new JObject { ["deck"] = UserPart(call, "deck") ?? new JObject { ["current"] = "DECK1" } };

        // body {"category": an item category's name, or null for all}: the items the user holds (a spent one's row, at 0,
        // is left out) with what the item master says of them.
        static JToken itemList(Call call)
        {
            string category = (string)call.Body["category"];
            var list = new JArray();
            foreach (JObject owned in (JArray)User(call)["items"] ?? new JArray())
            {
                if (((int?)owned["quantity"] ?? 0) <= 0) continue;
                JObject master = null;
                foreach (JObject row in (JArray)call.State.Data["master"]?["item"] ?? new JArray())
                    if ((string)row["item_id"] == (string)owned["item_id"]) master = row;
                var effect = (JObject)master?["effect"]?.DeepClone() ?? new JObject();
                effect["rarity"] = master?["rarity"] ?? 0;
                if (category != null && (string)effect["category"] != category) continue;
                list.Add(new JObject
                {
                    ["item_id"] = owned["item_id"],
                    ["name"] = master?["name"],
                    ["quantity"] = owned["quantity"] ?? 0,
                    ["description"] = master?["description"],
                    ["term"] = master?["term"]?.DeepClone() ?? new JObject { ["start"] = 0, ["end"] = 0 },
                    ["effect"] = effect,
                    ["time"] = owned["time"]?.DeepClone() ?? new JObject { ["create"] = 0, ["update"] = 0 },
                });
            }
            return new JObject { ["list"] = list };
        }

        static JToken userKeyItem(Call call) => new JObject { ["key_items"] = UserPart(call, "key_items") ?? new JArray() };

        static JToken userStage(Call call) => new JObject { ["stages"] = UserPart(call, "stages") ?? new JArray() };

        static JToken userAlbum(Call call) => new JObject { ["album_cards"] = UserPart(call, "album_cards") ?? new JArray() };

        static JToken userVoice(Call call) => new JObject { ["voices"] = UserPart(call, "voices") ?? new JArray() };

        static JToken userChargeBonus(Call call) => new JObject { ["charge_bonuses"] = UserPart(call, "charge_bonuses") ?? new JArray() };

        static JToken vrkaraokeGet(Call call) => new JObject { ["vr_karaoke"] = UserPart(call, "vr_karaoke") ?? new JArray() };

        // The key of a battle the server still holds for the user: the x-cache-key of the answered start (Server.cs "answered")
        // of the quest's or the arena's battle in progress, else user.json's "api_cache" ({"key_type": "QUEST"|"ARENA", "api_cache_key": ...}).
        static JToken apicachekeyGet(Call call)
        {
            string quest = (string)Quest(call)["battle"]?["start"]?["token"], arena = (string)call.State.Data["arena"]?["battle"]?["token"];
            var held = (call.State.Data["answered"] as JObject)?.Properties().LastOrDefault(p =>
                quest != null && (string)p.Value["questStart"]?["token"] == quest || arena != null && (string)p.Value["arenaStart"]?["token"] == arena);
            var cache = held == null ? User(call)["api_cache"] as JObject
                : new JObject { ["key_type"] = held.Value["questStart"] != null ? "QUEST" : "ARENA", ["api_cache_key"] = held.Name };
            return new JObject
            {
                ["key_type"] = cache?["key_type"] ?? "NONE",
                ["api_cache_key"] = cache?["api_cache_key"] ?? "",
                ["success"] = true,
            };
        }

        // The user's ban state: user.json's "ban" when set, else none.
        static JToken userBan(Call call) => UserPart(call, "ban") ?? new JObject
        {
            ["ban_type"] = "NORMAL",
            ["ban_message"] = "",
            ["term"] = new JObject { ["start"] = 0, ["end"] = 0 },
            ["mark"] = false,
        };
    }
}
