using System.Linq;
using UnityEngine;
using Xunit;

// The story family's jobs (README "Jobs": story playback, VR my page, VR karaoke, web pages, video), each run in-process
// from the Player's start as StartTests runs the README's start.
[Collection("engine")]
public class StoryJobTests
{
    // Web pages: the notices open on their page, loaded from the server over HTTP; the tab shown takes no touch; another
    // tab loads its own page (which the server then counts as read: the tab's news mark goes).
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

            Assert.False(UICamera.Tap(GameObject.Find("_noticeBtn")));
            Assert.True(UICamera.Tap(GameObject.Find("_bugReportBtn")));
            Assert.True(Player.RunUntil(() => view.isShowing && view.PageTitle == "Known issues", 150));
            Assert.True(Player.RunUntil(() => GameObject.Find("_bugReportNoti") == null, 10));
            Assert.EndsWith("/page/notice_bug", view.currentUrl);
            lock (server.State) Assert.Contains("notice_bug", server.State.Data["page"]["read"].Select(r => (string)r));
        }
        finally
        {
            StartTests.Stop(server);
        }
    }

    // The active object that shows the text (a label below it).
    static GameObject Showing(string text) =>
        Object.FindObjectsOfType<UILabel>().First(l => l.text == text && l.gameObject.activeInHierarchy).gameObject;

    // Character stories (menu → story → character stories): a character with none shows the code's "no story" message;
    // Miyu's first story plays its lines in turn as the screen is touched, back to the list with its first reward, and
    // the server has it read (no longer new) and gives the reward.
    [Fact]
    public void CharacterStoryPlaysItsLinesAndIsRead()
    {
        var server = StartTests.StartToNotices(out var home);
        try
        {
            StartTests.CloseNotices(home);
            Tap("menuButton", 60);
            Tap("storyButton", 150);
            Tap("_charaStoryBtn", 150);
            Tap("closeButton", 60);
            Tap(Showing("Sakura").transform.parent.gameObject, 90);
            Assert.Equal("No stories yet.", GameObject.Find("_messageText").GetComponent<UILabel>().text);
            Tap("_btnChangeCharacter", 60);
            Tap(Showing("Miyu").transform.parent.gameObject, 90);
            Tap(Showing("Extra practice").transform.parent.gameObject, 150);
            Assert.Equal(Home.HomeSceneManager.DisplayState.STORY_VIEW, home.currentState);

            var lines = new System.Collections.Generic.List<string>();
            for (int i = 0; i < 20 && home.currentState == Home.HomeSceneManager.DisplayState.STORY_VIEW; i++)
            {
                var text = Object.FindObjectOfType<ScriptEngine.Story.UIMessageWindow>()?.transform.Find("_messageText")?.GetComponent<UnityEngine.UI.Text>();
                if (text != null && !string.IsNullOrEmpty(text.text) && !lines.Contains(text.text)) lines.Add(text.text);
                var screen = GameObject.Find("touchScreen");
                if (screen != null) Player.TapUI(screen);
                Player.RunUntil(() => false, 30);
            }
            Assert.Contains("Do you have a minute? I want to practise more.", lines);
            Assert.Contains("Thank you for staying with me!", lines);
            Assert.True(lines.IndexOf("Do you have a minute? I want to practise more.") < lines.IndexOf("Thank you for staying with me!"));
            Assert.True(Player.RunUntil(() => home.currentState == Home.HomeSceneManager.DisplayState.STORY_MAP && GameObject.Find("BattleResultRewardContent(Clone)") != null, 300));
            lock (server.State)
            {
                Assert.False((bool)server.State.Data["story"]["character_stories"]["miy"]["character_stories"][0]["is_new"]);
                Assert.Equal(1505, (int)server.State.Data["user"]["quartz"]["earned"]);
            }
            // Each of her stories in the master data keeps its own story id.
            Assert.Equal("cs_miy_01", DalnomexDataManager.GetMaster().GetCharaStoryInfo("cs_miy_01").storyId);
            Assert.Equal("cs_miy_02", DalnomexDataManager.GetMaster().GetCharaStoryInfo("cs_miy_02").storyId);
        }
        finally
        {
            StartTests.Stop(server);
        }
    }

    // End content stories (menu → story → end content stories; Miyu's door open): Shiori's list is empty, with the empty
    // message; Miyu's, picked after hers, lists her two stories and hides the message.
    [Fact]
    public void EndContentStoriesShowTheEmptyMessageForAnEmptyListAlone()
    {
        var server = StartTests.StartToNotices(out var home);
        try
        {
            lock (server.State) server.State.Data["ec"]["ecs"][0]["unlock"] = true;
            StartTests.CloseNotices(home);
            Tap("menuButton", 60);
            Tap("storyButton", 150);
            Tap("_ecStoryBtn", 150);
            Tap(Showing("Shiori").transform.parent.gameObject, 150);
            Assert.NotNull(GameObject.Find("_emptyMessage"));
            Tap("_btnChangeCharacter", 60);
            Tap(Showing("Miyu").transform.parent.gameObject, 150);
            Assert.NotNull(Showing("One at a time"));
            Assert.Null(GameObject.Find("_emptyMessage"));
        }
        finally
        {
            StartTests.Stop(server);
        }
    }

    // A touch as the Player's tap gives it (the engine's own UI and NGUI), then the frames that the screen needs.
    static void Tap(GameObject go, int frames)
    {
        Assert.NotNull(go);
        Player.TapUI(go);
        UICamera.Tap(go);
        Player.RunUntil(() => false, frames);
    }

    static void Tap(string name, int frames) => Tap(GameObject.Find(name), frames);

    // The buttons of the open window that holds the named content (in the order the code added them).
    static DalnomexWindowButton[] WindowButtons(string content) =>
        GameObject.Find(content).transform.parent.GetComponentsInChildren<DalnomexWindowButton>();

    // The device's warning before a VR mode (this device's model sends the game to the standard gyro), then the play mode:
    // gyro.
    static void PassWarningToGyroMode()
    {
        Assert.True(Player.RunUntil(() => GameObject.Find("WindowMessage") != null, 60));
        Tap(GameObject.Find("WindowMessage").transform.parent.parent.GetComponentInChildren<DalnomexWindowButton>().gameObject, 60);
        Assert.True(Player.RunUntil(() => GameObject.Find("_gyroButton") != null, 60));
        Tap("_gyroButton", 30);
    }

    // VR my page: the VR icon, my page's VR (a cancelled popup first leaves my page as it was), the gyro mode, where the
    // device's turn turns the VR camera, before and after the gaze scenes and a character change; the back button leaves
    // for my page.
    [Fact]
    public void VRMyPageTurnsWithTheGyroAndLeaves()
    {
        var server = StartTests.StartToNotices(out var home);
        try
        {
            StartTests.CloseNotices(home);
            Tap("_vrIcon", 60);
            Tap("_mypageVRButton", 60);
            Tap(WindowButtons("MypageVRContent(Clone)")[1].gameObject, 60);
            Assert.Null(GameObject.Find("MypageVRContent(Clone)"));
            Assert.Equal(Home.HomeSceneManager.DisplayState.MY_PAGE, home.currentState);

            Tap("_vrIcon", 60);
            Tap("_mypageVRButton", 60);
            Tap(WindowButtons("MypageVRContent(Clone)")[0].gameObject, 200);
            Tap("closeButton", 150);
            PassWarningToGyroMode();
            Assert.Equal(Home.HomeSceneManager.DisplayState.MYPAGE_VR, home.currentState);

            var eye = GameObject.Find("_leftCamera").transform;
            Assert.Equal(Quaternion.identity, eye.rotation);
            EngineInput.SetGyroAttitude(Quaternion.Euler(0, 30, 0));
            Player.RunUntil(() => false, 1);
            Assert.Equal(330f, eye.eulerAngles.y, 1);

            // A look at Miyu's neck (above and behind) for the game's 2 s plays one of her scenes; a touch ends it. The
            // scene's clear keeps the gyro mode: the same camera turns again, and a second look plays her other scene.
            var engine = Object.FindObjectOfType<ScriptEngine.MypageVR.MypageVREngine>();
            var scenes = new[] { "You keep looking at me.", "Is there something on my face?" };
            var said = new System.Collections.Generic.List<string>();
            for (int n = 0; n < 2; n++)
            {
                EngineInput.SetGyroAttitude(Quaternion.Euler(70.6f, 180, 0));
                var text = engine.MypageVRUI.MessageWindow.transform.Find("_messageText").GetComponent<UnityEngine.UI.Text>();
                Assert.True(Player.RunUntil(() => engine.IsPlaying && scenes.Contains(text.text), 200));
                said.Add(text.text);
                Player.RunUntil(() => false, 30);
                Player.TapUI(GameObject.Find("touchScreen"));
                EngineInput.SetGyroAttitude(Quaternion.Euler(0, 30 + n * 10, 0));
                Assert.True(Player.RunUntil(() => !engine.IsPlaying, 100));
                Player.RunUntil(() => false, 1);
                Assert.True(eye.gameObject.activeInHierarchy);
                Assert.Equal(330f - n * 10, eye.eulerAngles.y, 1);
            }
            Assert.Equal(scenes.OrderBy(t => t), said.OrderBy(t => t));

            // The character change keeps the mode too.
            var models = TalsaRa.MonoBehaviourSingleton<Home.Mypage.MypageModelManager>.Instance;
            string centre = models.GetCenterCharacterId();
            Tap("gyroModeCharacterChangeButtonContainer/UIButton", 0);
            Assert.True(Player.RunUntil(() => models.GetCenterCharacterId() != centre, 200));
            Player.RunUntil(() => false, 60);
            Assert.Equal(GameCameraController.VRMode.SIMPLE, GameCameraController.Instance.GetVRMode());
            EngineInput.SetGyroAttitude(Quaternion.Euler(20, 0, 0));
            Player.RunUntil(() => false, 1);
            Assert.Equal(340f, eye.eulerAngles.x, 1);

            Tap("gyroModeBackButtonContainer/UIButton", 0);
            Assert.True(Player.RunUntil(() => home.currentState == Home.HomeSceneManager.DisplayState.MY_PAGE, 150));
        }
        finally
        {
            EngineInput.SetGyroAttitude(Quaternion.identity);
            StartTests.Stop(server);
        }
    }

    // VR karaoke and video: of the two songs, the left arrow wraps round from the first to the second, which plays its
    // video on the stage's screen (opened, played to its end, closed) and ends back at the select; the server keeps the
    // song sung.
    [Fact]
    public void VRKaraokePlaysTheSecondSongWithItsVideo()
    {
        var server = StartTests.StartToNotices(out var home);
        try
        {
            StartTests.CloseNotices(home);
            Tap("_vrIcon", 60);
            Tap("_vrKaraokeButton", 150);
            Assert.Equal("Morning Run", GameObject.Find("_songTitle").GetComponent<UILabel>().text);
            Tap("_arrowLeft", 60);
            Assert.Equal("Quiet Pages", GameObject.Find("_songTitle").GetComponent<UILabel>().text);
            Tap("_decideButton", 200);
            PassWarningToGyroMode();

            RenderHeads.Media.AVProVideo.MediaPlayer video = null;
            Assert.True(Player.RunUntil(() => (video = Object.FindObjectOfType<RenderHeads.Media.AVProVideo.MediaPlayer>()) != null && video.Control != null, 60));
            Assert.Equal(2500f, video.Info.GetDurationMs());
            Assert.True(Player.RunUntil(() => video.Control.IsFinished(), 150));
            // The song's lines go on as the screen is touched, to the song's end.
            System.Func<bool> back = () => home.currentState == Home.HomeSceneManager.DisplayState.VR_KARAOKE_SELECT && video == null;
            for (int i = 0; i < 20 && !back(); i++)
            {
                var screen = GameObject.Find("touchScreen");
                if (screen != null) Player.TapUI(screen);
                Player.RunUntil(back, 30);
            }
            Assert.True(back());
            lock (server.State) Assert.Equal(new[] { "karaoke_02" }, server.State.Data["user"]["vr_karaoke"].Select(k => (string)k["vr_karaoke_id"]));
        }
        finally
        {
            StartTests.Stop(server);
        }
    }
}
