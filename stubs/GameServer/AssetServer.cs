// Part of the server stand-in: the asset server, as the game's asset system (Evvivia/EvviviaAPI.cs) asks it.
// {appId}/{version}/revisions/{rev} answers a UrlList of the catalogue revisions after rev (none when the game
// already has the latest); {appId}/{version}/databases/{rev} the catalogue Database, both written with the game's
// EvmeLor; {appId}/assetbundles/{objectName} one blank bundle for each listed asset (the engine stand-in makes a
// blank asset of any type from any bundle). Listed (data/assets.json): each asset name among the constants of the
// class "constants" and its nested classes; "names"; and under "each", for each value at a JSON path of the state
// (e.g. master.dress[*].resource_id), its patterns with "{}" replaced by that value.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Evvivia.Proto;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static class AssetServer
    {
        static readonly byte[] Blank = Encoding.ASCII.GetBytes("blank bundle\n");
        // An asset's name: its kind's prefix, "_", what it shows (not a bare group name, a name prefix or a Resources path).
        static readonly Regex AssetName = new Regex("^[a-z]+_[a-z0-9_-]*[a-z0-9]$");

        // path: what follows /assets/; null answers 404.
        public static byte[] Answer(string path, State state)
        {
            var parts = path.Split(new[] { '/' }, 4);
            var names = Names(state);
            int revision = Revision(state, names), asked;
            if (parts.Length == 4 && parts[2] == "revisions" && int.TryParse(parts[3], out asked))
            {
                var list = new UrlList();
                if (asked < revision)
                    list.url.Add(new Url { revision = revision, url = parts[0] + "/" + parts[1] + "/databases/" + revision });
                return Write(list);
            }
            if (parts.Length == 4 && parts[2] == "databases" && parts[3] == revision.ToString())
                return Write(Catalogue(state, names, revision));
            if (parts.Length == 3 && parts[1] == "assetbundles" && names.Contains(parts[2]))
                return Blank;
            return null;
        }

        static SortedSet<string> Names(State state)
        {
            var assets = (JObject)state.Data["assets"];
            var names = new SortedSet<string>(assets["names"].Values<string>(), StringComparer.Ordinal);
            var holder = typeof(Database).Assembly.GetType((string)assets["constants"]);
            foreach (var type in new[] { holder }.Concat(holder.GetNestedTypes()).Concat(holder.GetNestedTypes().SelectMany(t => t.GetNestedTypes())))
                foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Static))
                    if (field.IsLiteral && field.FieldType == typeof(string) && AssetName.IsMatch((string)field.GetRawConstantValue())) names.Add((string)field.GetRawConstantValue());
            foreach (var each in (JObject)assets["each"])
                foreach (var value in state.Data.SelectTokens(each.Key).Select(t => (string)t))
                    foreach (var pattern in each.Value.Values<string>()) names.Add(pattern.Replace("{}", value));
            return names;
        }

        // The catalogue's revision goes up each time the listed names change. The state keeps every name ever listed, in
        // the order first listed (its place gives its id), so that a later revision marks the names no longer listed DELETE.
        static int Revision(State state, SortedSet<string> names)
        {
            var assets = (JObject)state.Data["assets"];
            string digest = Md5(Encoding.UTF8.GetBytes(string.Join("\n", names)));
            if ((string)assets["digest"] != digest)
            {
                var listed = assets["listed"] as JArray ?? (JArray)(assets["listed"] = new JArray());
                foreach (var name in names.Except(listed.Values<string>()).ToList()) listed.Add(name);
                assets["revision"] = ((int?)assets["revision"] ?? 0) + 1;
                assets["digest"] = digest;
                state.Save();
            }
            return (int)assets["revision"];
        }

        static Database Catalogue(State state, SortedSet<string> names, int revision)
        {
            var database = new Database { revision = revision };
            int id = 0;
            foreach (var name in state.Data["assets"]["listed"].Values<string>())
                database.assetBundleList.Add(new Data { id = ++id, filepath = name, name = name, objectName = name, size = Blank.Length, md5 = Md5(Blank), state = names.Contains(name) ? Data.State.NONE : Data.State.DELETE });
            return database;
        }

        static string Md5(byte[] content) => string.Concat(MD5.HashData(content).Select(b => b.ToString("x2")));

        static byte[] Write(object value)
        {
            using (var stream = new MemoryStream())
            {
                new EvmeLor().Serialize(stream, value);
                return stream.ToArray();
            }
        }
    }
}
