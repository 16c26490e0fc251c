// Part of the server stand-in: masterGet, the game's master tables (data/master.json and data/master-*.json, one table under each key).
using System;
using System.Linq;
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
            JToken rows = MasterTable(call, key);
            string hash = MasterHash(rows);
            if ((string)call.Body["hash"] != hash)
                call.Response[key] = new JObject { ["hash"] = hash, ["data"] = rows.DeepClone() };
            return new JObject();
        }

        // A master table: master.json's, else the one in a data/master-*.json; no table has no rows.
        static JArray MasterTable(Call call, string table)
        {
            JToken rows = call.State.Data["master"]?[table];
            foreach (var file in call.State.Data.Properties())
                if (rows == null && file.Name.StartsWith("master-")) rows = file.Value[table];
            return rows as JArray ?? new JArray();
        }

        static JObject MasterRow(Call call, string table, string idName, string id) =>
            MasterTable(call, table).OfType<JObject>().FirstOrDefault(r => (string)r[idName] == id);

        // The hash of a table is the hash of its rows, so a changed table is sent again.
        static string MasterHash(JToken rows) =>
            Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(rows.ToString(Formatting.None)))).ToLowerInvariant();
    }
}
