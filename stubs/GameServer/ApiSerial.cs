// Part of the server stand-in: serial codes (serialList, serialRegister, userRedeemCode), answered from data/serial.json:
// the serial campaigns open now, each with its valid codes and what a code gives. A code's rewards arrive as a gift in
// the gift box (data/home.json "gifts"). The settings master's stat.url, the host of the serial banner and the other
// static files, is set to the server's own /stat/, whose files are blank images.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static partial class Api
    {
        // A 1x1 PNG: the blank art of every static file.
        public static readonly byte[] BlankImage = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        // The row "stat.url" of the settings master (in the data file that holds the table, else a new one in master.json), as the game's
        // SettingsMasterResponseData holds it.
        public static void SetStatUrl(State state, string url)
        {
            var settings = MasterTable(new Call { State = state }, "settings");
            if (settings.Parent == null) state.Data["master"]["settings"] = settings;
            foreach (var row in settings.Where(r => (string)r["key"] == "stat.url").ToList()) row.Remove();
            settings.Add(new JObject { ["key"] = "stat.url", ["int_value"] = 0, ["str_value"] = url, ["bool_value"] = false });
        }

        static JArray SerialCampaigns(Call call) => call.State.Data["serial"]?["campaigns"] as JArray ?? new JArray();

        // The campaigns the user can enter a code for.
        static JToken serialList(Call call) => new JObject
        {
            ["list"] = new JArray(SerialCampaigns(call).Cast<JObject>().Select(c => new JObject
            {
                ["serial_id"] = c["serial_id"], ["name"] = c["name"], ["conditions"] = c["conditions"]?.DeepClone() ?? new JObject(),
            })),
        };

        // body {serial_id, serial_code}: a valid code of the campaign, once per user, sends its rewards to the gift box.
        static JToken serialRegister(Call call)
        {
            var campaign = SerialCampaigns(call).Cast<JObject>().FirstOrDefault(c => (string)c["serial_id"] == (string)call.Body["serial_id"]);
            string code = (string)call.Body["serial_code"];
            if (campaign == null || !(campaign["codes"] as JArray ?? new JArray()).Any(c => (string)c == code))
                throw new ApiError(400, "serial.invalid", "no such serial code");
            if (campaign["registered"] is JArray done && done.Count >= ((int?)campaign["limit_per_user"] ?? 1))
                throw new ApiError(400, (int?)campaign["limit_per_user"] > 1 ? "serial.limit_per_user" : "serial.already_registered", "serial code already used");
            if (!(campaign["registered"] is JArray registered)) campaign["registered"] = registered = new JArray();
            registered.Add(code);
            ulong now = NowMs();
            if (!(Home(call)["gifts"] is JArray gifts)) Home(call)["gifts"] = gifts = new JArray();
            gifts.Add(new JObject
            {
                ["gift_id"] = "gift_serial_" + campaign["serial_id"] + "_" + registered.Count, ["name"] = campaign["name"], ["sender_id"] = "",
                ["description"] = campaign["gift_description"] ?? campaign["name"], ["gift_type"] = "OTHER", ["balloon_message"] = "",
                ["rewards"] = campaign["rewards"]?.DeepClone() ?? new JObject(), ["time"] = new JObject { ["start"] = now, ["end"] = 0, ["create"] = now }, ["opened"] = false,
            });
            return new JObject { ["success"] = true };
        }

        // body {redeem_code_data}: a code of any campaign, registered as serialRegister does; the message the game shows.
        static JToken userRedeemCode(Call call)
        {
            string code = (string)call.Body["redeem_code_data"];
            var campaign = SerialCampaigns(call).Cast<JObject>().FirstOrDefault(c => (c["codes"] as JArray ?? new JArray()).Any(x => (string)x == code));
            if (campaign == null) return new JObject { ["status"] = 1, ["message"] = "This code is not valid." };
            try
            {
                call.Body = new JObject { ["serial_id"] = campaign["serial_id"], ["serial_code"] = code };
                serialRegister(call);
            }
            catch (ApiError e)
            {
                return new JObject { ["status"] = 1, ["message"] = e.Message };
            }
            return new JObject { ["status"] = 0, ["message"] = (string)campaign["name"] + ": your gift is in the gift box." };
        }
    }
}
