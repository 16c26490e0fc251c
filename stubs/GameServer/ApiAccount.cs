// Part of the server stand-in: the paths the game calls outside /api (login and the interrupted battle, before login).
// The account (State.Data["account"]): the sign-in SDK's user token bound to the one user of the data at its first
// login, and the tokens of that user's battle in progress (arena_token / quest_token, set by the battle start, cleared
// at its end), which a resumed battle on this device must match.
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static partial class Api
    {
        static JObject Account(Call call) => (JObject)(call.State.Data["account"] ?? (call.State.Data["account"] = new JObject()));

        // LoginRequestAPI: {"token"} → LoginResponseDto {success}. The first token is bound to the user; only it logs in later.
        public static JToken Path_login(Call call)
        {
            var account = Account(call);
            string token = (string)call.Body["token"];
            if (string.IsNullOrEmpty(token)) return new JObject { ["success"] = false };
            if (account["token"] == null) account["token"] = token;
            return new JObject { ["success"] = (string)account["token"] == token };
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
