using System.Linq;
using UnityEngine;
using Xunit;

// The story family's jobs (README "Jobs": story playback, VR my page, VR karaoke, web pages, video), each run in-process
// from the Player's start as StartTests runs the README's start.
[Collection("engine")]
public class StoryJobTests
{
    // Web pages: the notices open on their page, loaded from the server over HTTP; a tab loads its own page (which the
    // server then counts as read: the tab's news mark goes); a tab tapped while a page loads is ignored.
    [Fact]
    public void NoticeTabsLoadTheirPages()
    {
        var server = StartTests.StartToNotices(out var home);
        try
        {
            UniWebView view = null;
            Assert.True(Player.RunUntil(() => (view = Object.FindObjectOfType<UniWebView>()) != null && view.isShowing, 150));
            Assert.Equal("Notices", view.PageTitle);
            // The page's script tells the window of the tabs' news.
            Assert.True(Player.RunUntil(() => GameObject.Find("_bugReportNoti") != null, 10));

            Assert.True(UICamera.Tap(GameObject.Find("_bugReportBtn")));
            Assert.True(UICamera.Tap(GameObject.Find("_PRBtn")));
            Assert.True(Player.RunUntil(() => view.isShowing && view.PageTitle == "Known issues", 150));
            Player.RunUntil(() => false, 10);
            Assert.Equal("Known issues", view.PageTitle);
            Assert.Null(GameObject.Find("_bugReportNoti"));
            Assert.EndsWith("/page/notice_bug", view.currentUrl);
            lock (server.State) Assert.Contains("notice_bug", server.State.Data["page"]["read"].Select(r => (string)r));
        }
        finally
        {
            StartTests.Stop(server);
        }
    }
}
