// Part of the server stand-in: the game's web pages under /page/ (GameDefine.MakeHtmlUrl: the notices and their tabs, help,
// terms), from data/page.json (State.Data["page"]): each page's title, text and the parameters its script hands the app
// (dalnomex.common.getPageParams(), which the information window reads: which tab it is, whether the bug report and PR
// tabs have news). The notices' page links each notice ("uniwebview://move?page=notice_detail&pid=<id>"), which the app
// opens: "notice_detail/<id>", one of "notices", whose page links back. A tab's news stands until the user opens its page
// (State.Data["page"]["read"]). Under /stat/ (the settings' stat.url, Server.cs): the movies the game plays (the opening
// movie, the stories' movies), blank placeholders of the length that data/story.json "movies" gives each (seconds).
using System;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static partial class Api
    {
        // The page at /page/<name>, as HTML; null for no such page.
        public static string Page(State state, string name)
        {
            var pages = (JObject)(state.Data["page"] ?? (state.Data["page"] = new JObject()));
            var read = (JArray)(pages["read"] ?? (pages["read"] = new JArray()));
            JToken page = name.StartsWith("notice_detail/")
                ? pages["notices"]?.FirstOrDefault(n => (string)n["notice_id"] == name.Substring("notice_detail/".Length))
                : pages["pages"]?[name];
            // help_list/<section id> and help_detail/<page id> (HelpWindow.ConvertURL): that section of "help_list", that page of "help_detail".
            string[] help = name.Split('/');
            if (help.Length == 2 && (help[0] == "help_list" || help[0] == "help_detail")) page = pages[help[0]]?[help[1]];
            if (page == null) return null;
            if (!read.Any(r => (string)r == name)) read.Add(name);
            var param = (JObject)(page["params"]?.DeepClone() ?? new JObject());
            param["result"] = "ok";
            param["hasNewReport"] = !read.Any(r => (string)r == "notice_bug");
            param["hasNewPR"] = !read.Any(r => (string)r == "notice_pr");
            string list = name == "notice"
                ? string.Concat((pages["notices"] ?? new JArray()).Select(n => "<li><a href=\"uniwebview://move?page=notice_detail&pid=" + n["notice_id"] + "\">" + WebUtility.HtmlEncode((string)n["title"]) + "</a></li>"))
                : name.StartsWith("notice_detail/") ? "<li><a href=\"../notice\">" + WebUtility.HtmlEncode((string)pages["pages"]?["notice"]?["title"]) + "</a></li>" : "";
            // The help's top lists its sections, a section its pages, as the notices list theirs.
            string links = name == "help" ? "help_list" : help[0] == "help_list" ? "help_detail" : null;
            if (links != null) list = string.Concat(((JObject)pages[links] ?? new JObject()).Properties().Where(p => name == "help" || (string)p.Value["list"] == help[1])
                .Select(p => "<li><a href=\"uniwebview://move?page=" + links + "&pid=" + p.Name + "\">" + WebUtility.HtmlEncode((string)p.Value["title"]) + "</a></li>"));
            return "<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>" + WebUtility.HtmlEncode((string)page["title"]) + "</title>\n"
                + "<script>var dalnomex = { common: { getPageParams: function () { return JSON.stringify(" + param.ToString(Newtonsoft.Json.Formatting.None) + "); } } };</script>\n"
                + "</head><body><h1>" + WebUtility.HtmlEncode((string)page["title"]) + "</h1><p>" + WebUtility.HtmlEncode((string)page["text"]) + "</p>"
                + (list.Length > 0 ? "<ul>" + list + "</ul>" : "") + "</body></html>\n";
        }
    
        // The file at /stat/<path>: a movie of story.json "movies"; null for none.
        public static byte[] Stat(State state, string path)
        {
            var seconds = (double?)state.Data["story"]?["movies"]?[path];
            return seconds == null ? null : BlankMovie(seconds.Value);
        }

        // An MP4 movie of no tracks (no picture, no sound) of the given length: its file type and its movie header.
        public static byte[] BlankMovie(double seconds)
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            void Int(uint v) { w.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }); }
            void Tag(string t) { w.Write(System.Text.Encoding.ASCII.GetBytes(t)); }
            Int(16); Tag("ftyp"); Tag("isom"); Int(512);
            Int(116); Tag("moov");
            Int(108); Tag("mvhd"); Int(0); Int(0); Int(0);
            Int(1000); Int((uint)Math.Round(seconds * 1000));
            Int(0x00010000); w.Write(new byte[] { 1, 0 }); w.Write(new byte[10]);
            foreach (uint m in new uint[] { 0x00010000, 0, 0, 0, 0x00010000, 0, 0, 0, 0x40000000 }) Int(m);
            w.Write(new byte[24]); Int(1);
            return ms.ToArray();
        }
    }
}
