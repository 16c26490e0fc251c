// Part of the server stand-in: the game's web pages under /page/ (GameDefine.MakeHtmlUrl: the notices and their tabs, help,
// terms), from data/page.json (State.Data["page"]): each page's title, text and the parameters its script hands the app
// (dalnomex.common.getPageParams(), which the information window reads: which tab it is, whether the bug report and PR
// tabs have news). "notice_detail/<id>" is one notice of "notices". A tab's news stands until the user opens its page
// (State.Data["page"]["read"]).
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
            if (page == null) return null;
            if (!read.Any(r => (string)r == name)) read.Add(name);
            var param = (JObject)(page["params"]?.DeepClone() ?? new JObject());
            param["result"] = "ok";
            param["hasNewReport"] = !read.Any(r => (string)r == "notice_bug");
            param["hasNewPR"] = !read.Any(r => (string)r == "notice_pr");
            string list = name == "notice"
                ? string.Concat((pages["notices"] ?? new JArray()).Select(n => "<li><a href=\"uniwebview://move?page=notice_detail&pid=" + n["notice_id"] + "\">" + WebUtility.HtmlEncode((string)n["title"]) + "</a></li>"))
                : "";
            return "<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>" + WebUtility.HtmlEncode((string)page["title"]) + "</title>\n"
                + "<script>var dalnomex = { common: { getPageParams: function () { return JSON.stringify(" + param.ToString(Newtonsoft.Json.Formatting.None) + "); } } };</script>\n"
                + "</head><body><h1>" + WebUtility.HtmlEncode((string)page["title"]) + "</h1><p>" + WebUtility.HtmlEncode((string)page["text"]) + "</p>"
                + (list.Length > 0 ? "<ul>" + list + "</ul>" : "") + "</body></html>\n";
        }
    }
}
