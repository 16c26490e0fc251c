using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class StartTests
{
    // The README's start, in-process: the server stand-in on a free port with its state in a temp folder, the game
    // started as the Player starts it (as on an Android device, with the sign-in SDK's stand-in), a tap on the title.
    [Fact]
    public void TapOnTitleSignsInAndReachesMyPage()
    {
        // No sound group or clip is missing (the title's music, my page's, the common SE group's sounds).
        var missing = new System.Collections.Concurrent.ConcurrentQueue<string>();
        Application.LogCallback sounds = (message, stack, type) =>
        {
            if (new[] { "bgm group is not contains", "Clip not loaded", "PlaySE Failed", "SE ERROR" }.Any(message.Contains)) missing.Enqueue(message);
        };
        Application.logMessageReceived += sounds;
        var server = StartToNotices(out var home);
        try
        {
            CloseNotices(home);
            // My page's music plays; the close button played its sound.
            Assert.Equal(DalnomexResourceDefine.BGM.Home.MYROOM, TalsaRa.SoundManager.GetPlayingBGMFile());
            Assert.Equal(DalnomexResourceDefine.SE.Common.BACK, TalsaRa.SoundManager.GetSESource(9).clip.name);
            Assert.Empty(missing);

            string token = GalleTec.API.GetUserInfo().token;
            Assert.NotEmpty(token);
            Assert.Equal(Home.HomeSceneManager.DisplayState.MY_PAGE, home.currentState);
            Assert.True(UnityEngine.Object.FindObjectOfType<Home.Mypage.MypageDisplay>().gameObject.activeInHierarchy);
            // My page shows what the answers hold: the gifts in the box (with the login bonus of today), the friend requests,
            // the six cleared missions of ten.
            Assert.Equal(3, home.ui.menu.notiCountList[Home.HomeMenuController.NotiType.GIFT]);
            Assert.Equal(1, home.ui.menu.notiCountList[Home.HomeMenuController.NotiType.FRIEND]);
            var missionIcon = Array.Find(UnityEngine.Object.FindObjectsOfType<Home.Mypage.MypageDisplayIcon>(), i => i.iconType == Home.Mypage.MypageDisplayIcon.IconType.MISSION);
            Assert.Contains(missionIcon.GetComponentsInChildren<UILabel>(), l => l.text == "6");
            lock (server.State) Assert.Equal(token, (string)server.State.Data["account"]["token"]);
        }
        finally
        {
            Application.logMessageReceived -= sounds;
            Stop(server);
        }
    }

    // The start as the README's: the server stand-in on a free port with its state in a temp folder, the game started as
    // the Player starts it, a tap on the title; home opens on the notices. The other families' tests go on from there.
    // newUser: the device's first sign-in makes a new user (the Player's --new-user), whose home opens on the tutorial.
    internal static GameServer.Server StartToNotices(out Home.HomeSceneManager home, string run = null, bool newUser = false)
    {
        // A run folder of an earlier start (a second start: the same user, the server's state kept), else a fresh one.
        run ??= Path.Combine(Path.GetTempPath(), "start-test-" + Guid.NewGuid().ToString("N"));
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var server = new GameServer.Server(port, run) { State = { NewUser = newUser } }.Start();
        Environment.SetEnvironmentVariable("GAME_API_HOST", "http://127.0.0.1:" + port);
        Environment.SetEnvironmentVariable("GAME_HTML_HOST", "http://127.0.0.1:" + port + "/page/");
        Environment.SetEnvironmentVariable("GAME_ASSET_HOST", "http://127.0.0.1:" + port + "/assets/");
        EngineLoop.Reset();
        EngineHost.RunFolder = run;
        ForgetLocalSaves();
        ForgetAssetSetup();
        Player.Start();

        Assert.True(Player.RunUntil(() => GameObject.Find("_backHitArea") != null && GameObject.Find("_backHitArea").GetComponent<Collider>().enabled, 150));
        Assert.True(UICamera.Tap(GameObject.Find("_backHitArea")));
        Home.HomeSceneManager found = null;
        Player.RunUntil(() => (found = UnityEngine.Object.FindObjectOfType<Home.HomeSceneManager>()) != null && found.currentState != Home.HomeSceneManager.DisplayState.NONE, 900);
        if (found?.currentState == Home.HomeSceneManager.DisplayState.LOGINBONUS) CloseLoginBonus(found);
        Assert.Equal(newUser ? Home.HomeSceneManager.DisplayState.TUTORIAL : Home.HomeSceneManager.DisplayState.INFORMATION, found?.currentState);
        home = found;
        return server;
    }

    // A day's first login opens on the day's login bonus: closing its reward popup goes on to the notices.
    internal static void CloseLoginBonus(Home.HomeSceneManager home)
    {
        GameObject close = null;
        Assert.True(Player.RunUntil(() => (close = Array.Find(UnityEngine.Object.FindObjectsOfType<LoginbonusGetContent>(),
            popup => popup.GetComponentInParent<DalnomexCommonWindowBase>() != null)?.GetComponentInParent<DalnomexCommonWindowBase>().GetComponentInChildren<DalnomexWindowButton>()?.gameObject) != null, 600));
        Assert.True(TapWhenTouchable(close, 600));
        Assert.True(Player.RunUntil(() => home.currentState == Home.HomeSceneManager.DisplayState.INFORMATION, 600));
    }

    // Closing the notices' window goes on to my page.
    internal static void CloseNotices(Home.HomeSceneManager home)
    {
        Assert.True(TapWhenTouchable(GameObject.Find("InformationDisplay(Clone)").GetComponentInChildren<DalnomexWindowButton>().gameObject, 60));
        Assert.True(Player.RunUntil(() => home.currentState == Home.HomeSceneManager.DisplayState.MY_PAGE, 300));
    }

    // The Player quit and started again on the same run folder: the server stand-in on the state the first start kept, the
    // game started afresh as StartToNotices starts it, a tap on the title (where it goes is the caller's to check).
    internal static GameServer.Server StartAgain(GameServer.Server first)
    {
        string run = EngineHost.RunFolder;
        Stop(first);
        var server = new GameServer.Server(first.Port, run).Start();
        Environment.SetEnvironmentVariable("GAME_API_HOST", "http://127.0.0.1:" + first.Port);
        EngineHost.RunFolder = run;
        Player.Start();
        Assert.True(Player.RunUntil(() => GameObject.Find("_backHitArea") != null && GameObject.Find("_backHitArea").GetComponent<Collider>().enabled, 150));
        Assert.True(UICamera.Tap(GameObject.Find("_backHitArea")));
        return server;
    }

    internal static void Stop(GameServer.Server server)
    {
        server.Stop();
        EngineLoop.Reset();
        EngineHost.Platform = RuntimePlatform.LinuxPlayer;
        EngineHost.JavaClasses.Clear();
        EngineHost.SceneBuilder = null;
        EngineHost.PrefabBuilder = null;
        EngineHost.AssetBuilder = null;
        EngineHost.BlankBuilder = null;
        EngineHost.ResourcesFolder = null;
        Environment.SetEnvironmentVariable("GAME_API_HOST", "http://127.0.0.1:9/");
        ForgetAssetSetup();
    }

    // As a new process on its run folder: the device's saved data (the local settings, the cached masters, a battle's
    // resume data) is this run's, not that of the folder where the process's first start made the save manager, and the
    // settings are read again from it (in a fresh folder the defaults: auto off, normal speed, auto not kept).
    internal static void ForgetLocalSaves()
    {
        typeof(TalsaRa.LocalSaveManager).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        typeof(DalnomexDataManager).GetField("_settingData", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(DalnomexDataManager.Instance, null);
    }

    // As at a process's start, the asset system is set up afresh by the next start (it keeps its server and folder).
    internal static void ForgetAssetSetup()
    {
        typeof(Evvivia.EvviviaManager).GetField("_isSetup", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        Evvivia.EvviviaManager.Internal._caching = null;
    }

    // The job tests' helpers (the quest, arena, gacha and tutorial families' tests take them with `using static StartTests`).
    // Runs frames until the condition holds (at most maxFrames), doing the action every half second.
    internal static bool Until(Func<bool> condition, int maxFrames, Action each)
    {
        for (int i = 0; i < maxFrames; i += 15)
        {
            if (condition()) return true;
            each();
            Player.RunUntil(condition, 15);
        }
        return condition();
    }

    // The Player's find (the README's tap paths).
    internal static GameObject Find(string path) =>
        (GameObject)typeof(Player).GetMethod("Find", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { path });

    internal static string Label(string path) => Find(path)?.GetComponent<UILabel>()?.text;

    // A tap that must land (once its window has faded in), then a frame for it to take.
    internal static void Tap(string path)
    {
        var go = Find(path);
        Assert.True(go != null && TapWhenTouchable(go), "tap " + path);
        Player.RunUntil(() => false, 1);
    }

    // A touch once the object can take one (a window fading in from alpha 0 takes none), within the frames given.
    internal static bool TapWhenTouchable(GameObject go, int frames = 30) =>
        Player.RunUntil(() => UICamera.CanReceiveTouch(go), frames) && UICamera.Tap(go);

    // The first of the paths that is up and takes the tap (none may).
    internal static void TapAny(params string[] paths)
    {
        foreach (var p in paths)
            if (Find(p) is GameObject go && UICamera.Tap(go)) return;
    }

    internal static T CellWith<T>(string text) where T : Component =>
        UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.gameObject.activeInHierarchy && c.GetComponentsInChildren<UILabel>().Any(l => l.text == text));

    internal static void TapCell<T>(string text) where T : Component
    {
        var cell = CellWith<T>(text);
        Assert.True(cell != null && UICamera.Tap(cell.gameObject), "cell " + text);
        Player.RunUntil(() => false, 1);
    }
}
