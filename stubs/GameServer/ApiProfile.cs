// Part of the server stand-in: the profile (profileGet, of the user or of another user of data/friend.json), the user's
// own settings kept in the user's base (name, message, birthday, notice options, the store review mark), the favorite
// characters (data/home.json "favorites"), and the check of an interrupted battle's tokens from inside the game.
using System;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static partial class Api
    {
        static JObject ProfileBase(Call call) => (JObject)User(call)["base"];

        static JObject ProfileFavorite(JObject character) => character == null ? null : new JObject
        {
            ["character_id"] = character["character_id"],
            ["feeling"] = character["feeling"],
            ["intimacy"] = character["intimacy"]?.DeepClone(),
            ["dresses"] = character["dresses"]?.DeepClone(),
        };

        // body {user_id}: the user's own profile (its current deck's leaders, its first favorite character) or another's.
        static JToken profileGet(Call call)
        {
            string userId = (string)call.Body["user_id"];
            var b = ProfileBase(call);
            if (string.IsNullOrEmpty(userId) || userId == (string)b["user_id"])
            {
                var user = User(call);
                var deck = user["deck"]?[(string)user["deck"]?["current"] ?? "DECK1"]?["cards"] as JArray ?? new JArray();
                var cards = ((JArray)user["cards"] ?? new JArray()).Cast<JObject>().ToList();
                string favoriteId = HomeList(call, "favorites").Select(f => (string)f).FirstOrDefault();
                var favorite = ((JArray)user["characters"] ?? new JArray()).Cast<JObject>().FirstOrDefault(c => (string)c["character_id"] == favoriteId);
                return new JObject
                {
                    ["name"] = b["name"],
                    ["message"] = b["message"] ?? "",
                    ["rank"] = b["rank"],
                    ["invitation_id"] = b["invitation_id"],
                    ["last_access_time"] = user["access"]?["access"]?["time"] ?? NowMs(),
                    ["friend_status"] = "UNRELATED",
                    ["grade_id"] = Arena(call)["grade_id"],
                    ["deck"] = new JArray(deck.Select(d => cards.FirstOrDefault(c => (string)c["user_card_id"] == (string)d["main"]?["user_card_id"]))
                        .Where(c => c != null).Select(c => c.DeepClone())),
                    ["favorite"] = ProfileFavorite(favorite),
                };
            }
            var other = FriendUser(call, userId);
            if (other == null) throw new ApiError(400, "not_found", "No such user.");
            return new JObject
            {
                ["name"] = other["name"],
                ["message"] = other["message"],
                ["rank"] = other["rank"],
                ["invitation_id"] = other["invitation_id"],
                ["last_access_time"] = other["last_login"],
                ["friend_status"] = FriendStatus(call, userId),
                ["grade_id"] = other["grade_id"] ?? "",
                ["deck"] = new JArray(other["leader"]?.DeepClone()),
                ["favorite"] = ProfileFavorite((JObject)other["favorite"]),
            };
        }

        static JToken userChangeName(Call call)
        {
            string name = (string)call.Body["name"];
            if (string.IsNullOrWhiteSpace(name)) throw new ApiError(400, "invalid", "No name.");
            ProfileBase(call)["name"] = name;
            return new JObject { ["success"] = true };
        }

        static JToken userChangeMessage(Call call)
        {
            ProfileBase(call)["message"] = (string)call.Body["message"] ?? "";
            return new JObject { ["success"] = true };
        }

        // body {birthday: yyyy-MM-dd}: a day not after today (the game's day).
        static JToken userChangeBirthday(Call call)
        {
            string birthday = (string)call.Body["birthday"];
            if (!DateTime.TryParseExact(birthday, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var day)
                || string.CompareOrdinal(day.ToString("yyyy-MM-dd"), GameDay()) > 0)
                throw new ApiError(400, "invalid", "Invalid birthday.");
            ProfileBase(call)["birthday"] = birthday;
            return new JObject { ["success"] = true };
        }

        // body {notice: {other}}: the user's notice options.
        static JToken userChangeOption(Call call)
        {
            var b = ProfileBase(call);
            if (b["options"] == null) b["options"] = new JObject();
            b["options"]["notice"] = call.Body["notice"]?.DeepClone() ?? new JObject();
            return new JObject { ["success"] = true };
        }

        // The store review was offered: my page does not offer it again.
        static JToken userMarkStoreReview(Call call)
        {
            ProfileBase(call)["display_store_review"] = false;
            return new JObject { ["success"] = true };
        }

        // body {arena_token, quest_token}: the device's resume tokens are those of the user's battle in progress.
        static JToken userCheckInterruptedData(Call call)
        {
            var account = Account(call);
            return new JObject
            {
                ["is_valid"] = (string)call.Body["arena_token"] == (string)account["arena_token"] && (string)call.Body["quest_token"] == (string)account["quest_token"],
            };
        }

        // body {character_ids}: the user's favorite characters (each one the user has), in that order.
        static JToken favoriteSet(Call call)
        {
            var owned = ((JArray)User(call)["characters"] ?? new JArray()).Select(c => (string)c["character_id"]).ToList();
            var ids = (call.Body["character_ids"] as JArray ?? new JArray()).Select(i => (string)i).ToList();
            if (ids.Any(i => !owned.Contains(i))) throw new ApiError(400, "not_found", "No such character.");
            Home(call)["favorites"] = new JArray(ids);
            return new JObject { ["success"] = true };
        }
    }
}
