// Part of the server stand-in: the friend screen's API methods (friendList, friendFollow, friendRemove, friendSearch,
// friendFavorite, friendUnfavorite) and the supporters of a quest (supporterList). The other users stand in
// data/friend.json ("users": each with a leader card); whom the user follows and who follows back are kept there too
// ("follows", "followers", "favorite_friends"). A user who follows the user and is not yet followed back waits in
// data/home.json's "friend_requests" (friendCount counts them): following back makes a friend of them.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static partial class Api
    {
        static JObject Friends(Call call) => (JObject)call.State.Data["friend"];

        static JArray FriendIds(Call call, string name)
        {
            var list = Friends(call)[name] as JArray;
            if (list == null) Friends(call)[name] = list = new JArray();
            return list;
        }

        static bool FriendHas(JArray ids, string userId) => ids.Any(i => (string)i == userId);

        static void FriendDrop(JArray ids, string userId)
        {
            foreach (var i in ids.Where(i => (string)i == userId).ToList()) i.Remove();
        }

        static JObject FriendUser(Call call, string userId) =>
            (Friends(call)["users"] as JArray ?? new JArray()).Cast<JObject>().FirstOrDefault(u => (string)u["user_id"] == userId);

        // FRIEND when each follows the other, FOLLOW when only the user follows, FOLLOWER when only the other does.
        static string FriendStatus(Call call, string userId)
        {
            bool follow = FriendHas(FriendIds(call, "follows"), userId);
            bool follower = FriendHas(FriendIds(call, "followers"), userId) || FriendHas(HomeList(call, "friend_requests"), userId);
            return follow && follower ? "FRIEND" : follow ? "FOLLOW" : follower ? "FOLLOWER" : "UNRELATED";
        }

        static JObject FriendCardMaster(Call call, string cardId) => MasterRow(call, "card", "card_id", cardId) ?? new JObject();

        // One row {user, card} as the friend list and the search read it: the other user and the leader card.
        static JObject FriendRow(Call call, JObject user)
        {
            string userId = (string)user["user_id"];
            var leader = (JObject)user["leader"] ?? new JObject();
            var master = FriendCardMaster(call, (string)leader["card_id"]);
            return new JObject
            {
                ["user"] = new JObject
                {
                    ["user_id"] = userId,
                    ["name"] = user["name"],
                    ["message"] = user["message"],
                    ["birthday"] = user["birthday"],
                    ["grade_id"] = user["grade_id"],
                    ["friend_status"] = FriendStatus(call, userId),
                    ["rank"] = user["rank"],
                    ["last_login"] = user["last_login"],
                    ["is_favorite"] = FriendHas(FriendIds(call, "favorite_friends"), userId),
                    ["is_new_friend"] = FriendHas(HomeList(call, "friend_requests"), userId),
                },
                ["card"] = new JObject
                {
                    ["card_id"] = leader["card_id"],
                    ["user_card_id"] = leader["user_card_id"],
                    ["attribute"] = master["attribute"],
                    ["card_type"] = master["card_type"],
                    ["rarity"] = master["rarity"],
                    ["phase"] = leader["phase"],
                    ["level"] = leader["level"],
                    ["skill_levels"] = leader["skill_levels"]?.DeepClone(),
                },
            };
        }

        // The users the user follows, and the users who follow the user (friends are in both).
        static JToken friendList(Call call)
        {
            var users = (Friends(call)["users"] as JArray ?? new JArray()).Cast<JObject>().ToList();
            return new JObject
            {
                ["follows"] = new JArray(users.Where(u => FriendStatus(call, (string)u["user_id"]) is "FOLLOW" or "FRIEND").Select(u => FriendRow(call, u))),
                ["followers"] = new JArray(users.Where(u => FriendStatus(call, (string)u["user_id"]) is "FOLLOWER" or "FRIEND").Select(u => FriendRow(call, u))),
                ["follow_limit"] = Friends(call)["follow_limit"] ?? 30,
                ["follower_limit"] = Friends(call)["follower_limit"] ?? 30,
            };
        }

        // body {user_id}: the user follows the other; one who asked (a friend request) becomes a friend and the request is answered.
        static JToken friendFollow(Call call)
        {
            string userId = (string)call.Body["user_id"];
            // An arena rival (data/arena.json) the user follows from the arena's result joins the other users.
            var rival = (call.State.Data["arena"]?["rivals"] as JArray ?? new JArray()).Cast<JObject>().FirstOrDefault(r => (string)r["user_id"] == userId);
            if (FriendUser(call, userId) == null && rival != null)
                ((JArray)Friends(call)["users"]).Add(new JObject
                {
                    ["user_id"] = userId, ["invitation_id"] = "", ["name"] = rival["name"], ["message"] = "", ["birthday"] = "", ["grade_id"] = rival["grade_id"],
                    ["rank"] = rival["rank"], ["last_login"] = rival["access"], ["average_level"] = rival["average_level"], ["leader"] = rival["cards"]?[0]?["main"]?.DeepClone(),
                });
            if (FriendUser(call, userId) == null) throw new ApiError(400, "not_found", "No such user.");
            string status = FriendStatus(call, userId);
            if (status == "FRIEND") throw new ApiError(400, "friend.already_friend", "Already friends.");
            if (status == "FOLLOW") throw new ApiError(400, "friend.already_follow", "Already following.");
            var follows = FriendIds(call, "follows");
            if (follows.Count >= ((int?)Friends(call)["follow_limit"] ?? 30)) throw new ApiError(400, "friend.follow_limit", "Follow limit.");
            follows.Add(userId);
            if (FriendHas(HomeList(call, "friend_requests"), userId))
            {
                FriendDrop((JArray)Home(call)["friend_requests"], userId);
                FriendIds(call, "followers").Add(userId);
            }
            return new JObject { ["target_user_id"] = userId, ["friend_status"] = FriendStatus(call, userId) };
        }

        // body {user_id}: the game sends it to unfollow the other and to remove him as a follower: neither follows the other
        // any more (no longer a friend, a follower, a friend request or a favorite).
        static JToken friendRemove(Call call)
        {
            string userId = (string)call.Body["user_id"];
            FriendDrop(FriendIds(call, "follows"), userId);
            FriendDrop(FriendIds(call, "followers"), userId);
            FriendDrop(HomeList(call, "friend_requests"), userId);
            FriendDrop(FriendIds(call, "favorite_friends"), userId);
            return new JObject { ["target_user_id"] = userId, ["friend_status"] = FriendStatus(call, userId) };
        }

        // body {search_id}: the other user of that user id or invitation id.
        static JToken friendSearch(Call call)
        {
            string id = (string)call.Body["search_id"];
            var user = (Friends(call)["users"] as JArray ?? new JArray()).Cast<JObject>()
                .FirstOrDefault(u => (string)u["user_id"] == id || (string)u["invitation_id"] == id);
            if (user == null) throw new ApiError(400, "not_found", "No such user.");
            return FriendRow(call, user);
        }

        // body {user_id}: a followed user marked as a favorite, or no longer.
        static JToken friendFavorite(Call call)
        {
            string userId = (string)call.Body["user_id"];
            var favorites = FriendIds(call, "favorite_friends");
            if (FriendHas(favorites, userId)) throw new ApiError(400, "friend.already_favorite", "Already a favorite.");
            favorites.Add(userId);
            return new JObject { ["success"] = true };
        }

        static JToken friendUnfavorite(Call call)
        {
            string userId = (string)call.Body["user_id"];
            var favorites = FriendIds(call, "favorite_friends");
            if (!FriendHas(favorites, userId)) throw new ApiError(400, "friend.already_unfavorite", "Not a favorite.");
            FriendDrop(favorites, userId);
            return new JObject { ["success"] = true };
        }

        // body {deck_name, is_tutorial_bot, is_force_bot}: the other users whose leader may support the quest, friends first,
        // each leader with its parameters from the card master.
        static JToken supporterList(Call call)
        {
            var users = (Friends(call)["users"] as JArray ?? new JArray()).Cast<JObject>()
                .OrderBy(u => FriendStatus(call, (string)u["user_id"]) == "FRIEND" ? 0 : 1);
            var list = new JArray();
            foreach (var user in users)
            {
                var leader = (JObject)user["leader"] ?? new JObject();
                var master = FriendCardMaster(call, (string)leader["card_id"]);
                var parameter = (JObject)master["initial_parameter"]?.DeepClone() ?? new JObject();
                string status = FriendStatus(call, (string)user["user_id"]);
                list.Add(new JObject
                {
                    ["name"] = user["name"],
                    ["user_id"] = user["user_id"],
                    ["rank"] = user["rank"],
                    ["grade_id"] = user["grade_id"],
                    ["average_level"] = user["average_level"] ?? leader["level"],
                    ["access"] = user["last_login"],
                    ["status"] = status,
                    ["card"] = new JObject
                    {
                        ["main"] = new JObject
                        {
                            ["user_card_id"] = leader["user_card_id"],
                            ["card_id"] = leader["card_id"],
                            ["name"] = master["name"],
                            ["level"] = leader["level"],
                            ["phase"] = leader["phase"],
                            ["skill_levels"] = leader["skill_levels"]?.DeepClone(),
                            ["parameter"] = parameter,
                            ["ability_parameter"] = new JObject { ["health"] = 0, ["attack"] = 0, ["defense"] = 0, ["speed"] = 0, ["critical_rate"] = 0, ["agility"] = 0, ["accuracy"] = 0 },
                            ["resource_ids"] = new JArray(),
                            ["voice"] = new JArray(),
                        },
                        ["sub"] = new JArray(),
                    },
                });
            }
            return new JObject { ["supporters"] = list };
        }
    }
}
