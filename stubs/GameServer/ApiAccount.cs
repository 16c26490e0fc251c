// Part of the server stand-in: the paths the game calls outside /api (login and the interrupted battle, before login).
// The account (State.Data["account"]): the sign-in SDK's user token of the signed-in user (whose data the other calls
// read: State.Data["user"] and ["home"]), and the tokens of that user's battle in progress (arena_token / quest_token, set
// by the battle start, cleared at its end), which a resumed battle on this device must match. The other users wait in
// "users" under their tokens.
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static partial class Api
    {
        static JObject Account(Call call) => (JObject)(call.State.Data["account"] ?? (call.State.Data["account"] = new JObject()));

        // LoginRequestAPI: {"token"} → LoginResponseDto {success}. A token logs in the user it was bound to at its first
        // login, as on the game's server; a token new to the server makes a new user (data/newuser.json: no tutorial row).
        // The first token of a fresh state takes the seeded user (data/user.json) instead, unless the server was started
        // for a new user (State.NewUser).
        public static JToken Path_login(Call call)
        {
            var account = Account(call);
            string token = (string)call.Body["token"];
            if (string.IsNullOrEmpty(token)) return new JObject { ["success"] = false };
            if (account["token"] == null && !call.State.NewUser) account["token"] = token;
            if ((string)account["token"] != token)
            {
                var users = account["users"] as JObject ?? (JObject)(account["users"] = new JObject());
                if (account["token"] != null)
                    users[(string)account["token"]] = new JObject { ["user"] = User(call), ["home"] = call.State.Data["home"], ["arena_token"] = account["arena_token"], ["quest_token"] = account["quest_token"] };
                var next = users[token] as JObject ?? NewUser(call);
                users.Remove(token);
                call.State.Data["user"] = next["user"];
                call.State.Data["home"] = next["home"];
                account["arena_token"] = next["arena_token"];
                account["quest_token"] = next["quest_token"];
                account["token"] = token;
            }
            return new JObject { ["success"] = true };
        }

        // A new user, as data/newuser.json starts one ({"user", "home"}), with the next user id (300000001 on) made now.
        static JObject NewUser(Call call)
        {
            var made = (JObject)call.State.Data["newuser"].DeepClone();
            int n = (int?)Account(call)["users_made"] ?? 0;
            Account(call)["users_made"] = n + 1;
            var b = (JObject)made["user"]["base"];
            b["user_id"] = (300000001 + n).ToString();
            b["created_time"] = NowMs();
            made["user"]["access"] = new JObject { ["access"] = new JObject { ["time"] = NowMs() }, ["login"] = 1, ["login_continuous"] = 1, ["login_interval"] = 0 };
            return made;
        }

        // BattleCheckInterruptedConnection: {"token", "arena_token", "quest_token", "game_uid"} → {is_valid}: the device's
        // resume tokens (null when it has none) are those of the user's battle in progress (none: null).
        public static JToken Path_checkInterruptedData(Call call)
        {
            var account = Account(call);
            bool valid = (string)call.Body["arena_token"] == (string)account["arena_token"] && (string)call.Body["quest_token"] == (string)account["quest_token"];
            return new JObject { ["is_valid"] = valid };
        }

        // BattleRemoveInterruptedConnection: same body → {success}: the user's battle in progress is dropped.
        public static JToken Path_removeInterruptedData(Call call)
        {
            var account = Account(call);
            if (account["token"] == null || (string)account["token"] != (string)call.Body["token"]) throw new ApiError(404, "user.notFound", "no user for this token");
            account.Remove("arena_token");
            account.Remove("quest_token");
            return new JObject { ["success"] = true };
        }
    }
}
