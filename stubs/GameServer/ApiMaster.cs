// Part of the server stand-in: masterGet, the game's master tables (data/master.json and data/master-*.json, one table under each key).
using System;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static partial class Api
    {
        // body {"key": table, "hash": the client's cached hash}. A table the client holds already (same hash) is not sent
        // again; otherwise it goes under its key as {"hash", "data": rows}. A key with no table has no rows.
        static JToken masterGet(Call call)
        {
            string key = (string)call.Body["key"];
            JToken rows = call.State.Data["master"]?[key];
            // Tables of other families stand in their own data/master-<family>.json.
            foreach (var file in call.State.Data.Properties())
                if (rows == null && file.Name.StartsWith("master-")) rows = file.Value[key];
            rows = rows ?? new JArray();
            string hash = MasterHash(rows);
            if ((string)call.Body["hash"] != hash)
                call.Response[key] = new JObject { ["hash"] = hash, ["data"] = rows.DeepClone() };
            return new JObject();
        }

        // The hash of a table is the hash of its rows, so a changed table is sent again.
        static string MasterHash(JToken rows) =>
            Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(rows.ToString(Formatting.None)))).ToLowerInvariant();
    }
}
