using System;
using System.IO;
using System.Linq;
using Home;
using Home.Mypage;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// The home family's jobs (README, Jobs), each from the Player's start as a user runs them: taps, drags, what the screen
// and the server then hold.
[Collection("engine")]
public class HomeJobTests
{
    // A day's first login shows the bonus screen (its popup closes to the notices: StartToNotices) and puts the day's
    // reward in the gift box; a second login the same day goes straight to the notices and gives nothing more.
    [Fact]
    public void LoginBonusIsGivenOnTheDaysFirstLoginOnly()
    {
        string run = Path.Combine(Path.GetTempPath(), "home-job-" + Guid.NewGuid().ToString("N"));
        var server = StartTests.StartToNotices(out var home, run);
        try
        {
            Assert.Equal(HomeSceneManager.DisplayState.LOGINBONUS, home.prevState);
            lock (server.State)
            {
                Assert.Equal(1, (int)server.State.Data["home"]["login_bonuses"][0]["day"]);
                var gift = Gifts(server).Single(g => ((string)g["gift_id"]).StartsWith("login_bonus_normal"));
                Assert.Equal(50, (int)gift["rewards"]["normal"]["quartz"][0]["quantity"]);
            }
        }
        finally
        {
            StartTests.Stop(server);
        }
        server = StartTests.StartToNotices(out home, run);
        try
        {
            Assert.NotEqual(HomeSceneManager.DisplayState.LOGINBONUS, home.prevState);
            Assert.False(DalnomexDataManager.GetLoginbonusInfo().HasLoginbonus);
            lock (server.State) Assert.Single(Gifts(server), g => ((string)g["gift_id"]).StartsWith("login_bonus_normal"));
        }
        finally
        {
            StartTests.Stop(server);
        }
    }

    // My page's icons and buttons go where the code sends them: the gift and friend icons, the centre banner (its
    // mission), the view mode, its centre change round the favourites (a second touch while it changes is refused) and back;
    // after a return the top view refuses the centre change.
    [Fact]
    public void MyPageIconsAndButtonsGoWhereTheCodeSends()
    {
        var server = StartTests.StartToNotices(out var home);
        try
        {
            StartTests.CloseNotices(home);
            var mypage = UnityEngine.Object.FindObjectOfType<MypageDisplay>();
            WaitReady(home, HomeSceneManager.DisplayState.MY_PAGE);
            var line = Under(mypage, "_messageWindow/_myLabel").GetComponent<UILabel>();
            // The centre's greeting (the login one, or, with an earlier my page of this process, the return one).
            Assert.True(Player.RunUntil(() => line.text == "Miyu: Welcome back!" || line.text == "Miyu: Oh, you are back.", 150));
            // The ticker runs through the masters' tickers in turn.
            var ticker = Under(mypage, "_ticker").GetComponent<UILabel>();
            Assert.True(Player.RunUntil(() => ticker.text == "Welcome to my page! Your login bonus waits in the gift box.", 30));

            Tap(Icon(MypageDisplayIcon.IconType.GIFT));
            WaitReady(home, HomeSceneManager.DisplayState.GIFT_BOX);
            GoHome(home);
            Tap(Icon(MypageDisplayIcon.IconType.FRIEND));
            WaitReady(home, HomeSceneManager.DisplayState.FRIEND_TOP);
            GoHome(home);
            // The banners' cells: the centre one (of three) is the first banner, the mission one.
            Tap(Under(mypage, "_scroll").transform.GetChild(1).gameObject);
            WaitReady(home, HomeSceneManager.DisplayState.MISSION);
            CloseTutorialPage(home);
            GoHome(home);

            // The centre change starts off; the view mode offers it once every favourite has her model, and it turns the centre
            // round them, Miyu, Shiori, Sakura, Miyu (the button greyed while it changes).
            var models = TalsaRa.MonoBehaviourSingleton<MypageModelManager>.Instance;
            Assert.Equal("miy", models.GetCenterCharacterId());
            var change = Under(mypage, "_mypageViewUIContainer/_centerChangeButton");
            Assert.False(UICamera.Tap(change));
            Tap(Under(mypage, "_mypageTopUIContainer/viewModeButton"));
            CloseTutorialPage(home);
            Assert.True(Player.RunUntil(() => !home.ui.header.gameObject.activeInHierarchy && !home.ui.footer.gameObject.activeInHierarchy, 150));
            Assert.True(Player.RunUntil(() => UICamera.CanReceiveTouch(change), 450));
            foreach (var next in new[] { "sio", "sak", "miy" })
            {
                Tap(change);
                Assert.True(Player.RunUntil(() => !UICamera.CanReceiveTouch(change), 60));
                Assert.False(UICamera.Tap(change));
                Assert.True(Player.RunUntil(() => UICamera.CanReceiveTouch(change), 450));
                Assert.Equal(next, models.GetCenterCharacterId());
            }
            Tap(Under(mypage, "_mypageViewUIContainer/backButton"));
            Assert.True(Player.RunUntil(() => home.ui.header.gameObject.activeInHierarchy, 150));
            // The view UI it stands in is hidden in the top view.
            Tap(Icon(MypageDisplayIcon.IconType.GIFT));
            WaitReady(home, HomeSceneManager.DisplayState.GIFT_BOX);
            GoHome(home);
            Assert.False(UICamera.Tap(change));
        }
        finally
        {
            StartTests.Stop(server);
        }
    }

    // The gift box: one gift (today's login bonus: 50 quartz), then the rest (100 quartz and a stamina drink); the empty
    // box's "receive all" is greyed and refuses the touch.
    [Fact]
    public void GiftBoxReceivesOneGiftThenAll()
    {
        var server = StartTests.StartToNotices(out var home);
        try
        {
            StartTests.CloseNotices(home);
            WaitReady(home, HomeSceneManager.DisplayState.MY_PAGE);
            Tap(Icon(MypageDisplayIcon.IconType.GIFT));
            WaitReady(home, HomeSceneManager.DisplayState.GIFT_BOX);
            var box = UnityEngine.Object.FindObjectOfType<Home.GiftBox.GiftBoxDisplay>();
            Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectsOfType<Home.GiftBox.GiftListRealCell>().Length == 3, 150));

            Tap(Under(UnityEngine.Object.FindObjectsOfType<Home.GiftBox.GiftListRealCell>()
                .Single(c => c.GetComponentsInChildren<UILabel>().Any(l => l.text == "Your login bonus of today.")), "_receiveBtn"));
            CloseReceived("Quartz x50");
            Assert.Equal(1550, DalnomexDataManager.GetUser().quartzInfo.all);
            Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectsOfType<Home.GiftBox.GiftListRealCell>().Length == 2, 150));

            var all = Under(box, "_baseWindow/_pageReceiveBtn");
            Tap(all);
            CloseReceived("Quartz x100\nItems x1");
            Assert.Equal(1650, DalnomexDataManager.GetUser().quartzInfo.all);
            Assert.True(Player.RunUntil(() => !UICamera.CanReceiveTouch(all), 150));
            Assert.False(UICamera.Tap(all));
            lock (server.State)
            {
                Assert.All(Gifts(server), g => Assert.True((bool)g["opened"]));
                Assert.Equal(1650, (int)server.State.Data["user"]["quartz"]["earned"]);
                Assert.Equal(4, (int)((JArray)server.State.Data["user"]["items"]).Single(i => (string)i["item_id"] == "item_stamina_01")["quantity"]);
            }

            // The page selector offers the pages that the total label counts (pages of 100, as the pages' offsets go),
            // whatever limit the server's answer names: 250 gifts are three pages.
            const System.Reflection.BindingFlags hidden = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            var window = box.GetComponentInChildren<Home.GiftBox.GiftBoxWindow>();
            typeof(Home.GiftBox.GiftBoxWindow).GetField("_giftBoxListInfo", hidden).SetValue(window, new Network.GiftSortListInfo(
                new Dalnomex.Api.GiftSortListResponseDto { page = new Dalnomex.Api.GiftSortListPageResponseData { total = 250, limit = 50 } }));
            typeof(Home.GiftBox.GiftBoxWindow).GetMethod("OnClickPageSelectorBtn", hidden).Invoke(window, null);
            var pages = (Transform)typeof(PagerContent).GetField("_container", hidden).GetValue(UnityEngine.Object.FindObjectOfType<PagerContent>());
            Assert.Equal(new[] { "1", "2", "3" }, pages.GetComponentsInChildren<UILabel>().Select(l => l.text));
        }
        finally
        {
            StartTests.Stop(server);
        }
    }

    // Missions: one cleared mission's reward (10 quartz), an event's in the event's own list (an exp note), then all the
    // others, of every tab (1000 luna, a stamina drink, two exp notes); with none cleared, "receive all" is greyed and
    // refuses the touch; the server marks them received.
    [Fact]
    public void MissionsGiveOneRewardThenAll()
    {
        var server = StartTests.StartToNotices(out var home);
        try
        {
            StartTests.CloseNotices(home);
            WaitReady(home, HomeSceneManager.DisplayState.MY_PAGE);
            Tap(Under(UnityEngine.Object.FindObjectOfType<MypageDisplay>(), "_missionIcon"));
            WaitReady(home, HomeSceneManager.DisplayState.MISSION);
            CloseTutorialPage(home);
            var missions = UnityEngine.Object.FindObjectOfType<Home.Mission.MissionDisplay>();
            Assert.True(Player.RunUntil(() => !missions.busy, 150));

            Tap(Under(UnityEngine.Object.FindObjectsOfType<Home.Mission.MissionRealCell>()
                .Single(c => c.GetComponentsInChildren<UILabel>().Any(l => l.text == "Log in")), "cellNormal/button"));
            Assert.True(Player.RunUntil(() => DalnomexDataManager.GetUser().quartzInfo.all == 1510 && !missions.busy, 300));

            // The events tab's cell opens the event's missions; the cleared one's reward is received there (a second
            // touch while it goes receives nothing); back returns to the tabs, the event at "1/2".
            Tap(Under(missions, "categoryTabs[3]/button"));
            Home.Mission.MissionEventListRealCell spring = null;
            Assert.True(Player.RunUntil(() => !missions.busy && (spring = UnityEngine.Object.FindObjectOfType<Home.Mission.MissionEventListRealCell>()) != null, 150));
            Tap(spring.gameObject);
            WaitReady(home, HomeSceneManager.DisplayState.MISSION_EVENT);
            GameObject receive = null;
            Assert.True(Player.RunUntil(() => (receive = UnityEngine.Object.FindObjectsOfType<Home.Mission.MissionRealCell>()
                .SingleOrDefault(c => c.GetComponentsInChildren<UILabel>().Any(l => l.text == "Clear an event stage"))?.transform.Find("cellNormal/button").gameObject) != null
                && UICamera.CanReceiveTouch(receive), 150));
            Tap(receive);
            Tap(receive);
            Assert.True(Player.RunUntil(() => !receive.activeInHierarchy, 150));
            lock (server.State)
            {
                Assert.Equal("received", (string)server.State.Data["home"]["missions"].Single(m => (string)m["mission_id"] == "mission_event_quest_1")["status"]);
                Assert.Equal(11, (int)server.State.Data["user"]["items"].Single(i => (string)i["item_id"] == "item_exp_01")["quantity"]);
            }
            Tap(Under(home.ui.backButton, "backButton"));
            WaitReady(home, HomeSceneManager.DisplayState.MISSION);
            Assert.True(Player.RunUntil(() => !missions.busy && UnityEngine.Object.FindObjectOfType<Home.Mission.MissionEventListRealCell>()?
                .transform.Find("_progressLabel").GetComponent<UILabel>().text == "1/2", 150));
            Tap(Under(missions, "categoryTabs[0]/button"));
            Assert.True(Player.RunUntil(() => !missions.busy, 150));

            var all = Under(missions, "_allProvideButton");
            Tap(all);
            DalnomexWindowButton ok = null;
            Assert.True(Player.RunUntil(() => (ok = missions.GetComponentsInChildren<DalnomexWindowButton>().ElementAtOrDefault(1)) != null, 60));
            Tap(ok.gameObject);
            CloseReceived("Luna x1000\nItems x3");
            Assert.Equal(13000, DalnomexDataManager.GetUser().luna);
            Assert.True(Player.RunUntil(() => !UICamera.CanReceiveTouch(all), 150));
            Assert.False(UICamera.Tap(all));
            lock (server.State)
            {
                var status = ((JArray)server.State.Data["home"]["missions"]).ToDictionary(m => (string)m["mission_id"], m => (string)m["status"]);
                Assert.Equal("received", status["mission_daily_login"]);
                Assert.Equal("received", status["mission_daily_gift"]);
                Assert.Equal("received", status["mission_daily_training"]);
                Assert.Equal("open", status["mission_daily_quest_3"]);
            }
        }
        finally
        {
            StartTests.Stop(server);
        }
    }

    // Training: two characters start (the user's two frames), a third is refused (the training button greyed), a cheer
    // cuts Miyu's time for its support points, her training ends and gives its reward item and intimacy.
    [Fact]
    public void TrainingStartsTwoCheersOneAndCollectsIt()
    {
        var server = StartTests.StartToNotices(out var home);
        try
        {
            StartTests.CloseNotices(home);
            WaitReady(home, HomeSceneManager.DisplayState.MY_PAGE);
            Tap(Under(UnityEngine.Object.FindObjectOfType<MypageDisplay>(), "_traningIcon"));
            WaitReady(home, HomeSceneManager.DisplayState.TRAINING_TOP);
            CloseTutorialPage(home);
            var training = UnityEngine.Object.FindObjectOfType<Home.Training.TrainingTopDisplay>();
            Assert.True(Player.RunUntil(() => Thumbnail("sak") != null && Menu("3") != null && UICamera.CanReceiveTouch(Thumbnail("miy").gameObject), 150));

            Assert.True(Player.Drag(Thumbnail("miy").gameObject, Menu("1").gameObject));
            Assert.True(Player.Drag(Thumbnail("sio").gameObject, Menu("2").gameObject));
            Tap(UnityEngine.Object.FindObjectOfType<Home.Training.TrainingStartButton>().gameObject);
            var more = Under(training, "_topUi/_view/_trainingButton");
            var cheer = Under(training, "_topUi/_view/_cheerButton");
            // The top: Miyu's view over the left slot (her frame, "1"), the cheer button.
            var miyu = Under(training, "_imtimacyList/_list[0]");
            Assert.True(Player.RunUntil(() => UICamera.CanReceiveTouch(cheer) && miyu.activeInHierarchy, 600));
            lock (server.State) Assert.Equal(new[] { "miy", "sio" }, Running(server).Select(t => (string)t["character_id"]));
            Assert.False(UICamera.Tap(more));

            Tap(cheer);
            Home.Training.TrainingCheerIcon plum = null;
            Assert.True(Player.RunUntil(() => (plum = UnityEngine.Object.FindObjectsOfType<Home.Training.TrainingCheerIcon>().FirstOrDefault(i => i.cheerId == "PLUM")) != null
                && UICamera.CanReceiveTouch(plum.gameObject) && Under(training, "_cheerUi/_view/_itemList").transform.localPosition.x == 0, 150));
            Player.RunUntil(() => false, 15);
            Assert.True(Player.Drag(plum.gameObject, miyu));
            Assert.True(Player.RunUntil(() => DalnomexDataManager.GetUser().supportPoint == 40, 150));
            lock (server.State) Assert.Equal(600000, (int)Running(server).First()["time"]["shortcut"]);

            var back = Under(home.ui.backButton, "backButton");
            Assert.True(Player.RunUntil(() => UICamera.CanReceiveTouch(back), 300));
            Tap(back);
            var complete = Under(training, "_topUi/_view/_completeButton");
            // Back at the top (the cheers gone), its "complete" button offered.
            Assert.True(Player.RunUntil(() => UICamera.CanReceiveTouch(complete) && Under(training, "_cheerUi/_view/_itemList").transform.localPosition.x != 0, 300));
            Player.RunUntil(() => false, 30);
            Tap(complete);
            Assert.True(Player.RunUntil(() => { lock (server.State) return Running(server).Count == 1; }, 300), "not ended");
            Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectsOfType<UILabel>().Any(l => l.text == "Exp note x1"), 600));
            lock (server.State)
            {
                Assert.Equal("sio", (string)Running(server).Single()["character_id"]);
                Assert.Equal(11, (int)((JArray)server.State.Data["user"]["items"]).Single(i => (string)i["item_id"] == "item_exp_01")["quantity"]);
                Assert.Equal(130, (int)server.State.Data["user"]["characters"][0]["intimacy"]["exp"]);
            }
        }
        finally
        {
            StartTests.Stop(server);
        }
    }

    // Training's cheer list: each cheer shows its name beside the minutes it cuts ("Plum", "-10").
    [Fact]
    public void TrainingCheerListShowsEachCheersNameAndMinutes()
    {
        var server = StartTests.StartToNotices(out var home);
        try
        {
            StartTests.CloseNotices(home);
            WaitReady(home, HomeSceneManager.DisplayState.MY_PAGE);
            Tap(Under(UnityEngine.Object.FindObjectOfType<MypageDisplay>(), "_traningIcon"));
            WaitReady(home, HomeSceneManager.DisplayState.TRAINING_TOP);
            Home.Training.TrainingCheerIcon plum = null;
            Assert.True(Player.RunUntil(() => (plum = UnityEngine.Object.FindObjectsOfTypeAll<Home.Training.TrainingCheerIcon>().FirstOrDefault(i => i.cheerId == "PLUM")) != null, 300));
            var texts = plum.GetComponentsInChildren<UILabel>(true).Select(l => l.text).ToArray();
            Assert.Contains("Plum", texts);
            Assert.Contains("-10", texts);
        }
        finally
        {
            StartTests.Stop(server);
        }
    }

    static JArray Gifts(GameServer.Server server) => (JArray)server.State.Data["home"]["gifts"];

    static JArray Running(GameServer.Server server) => (JArray)server.State.Data["user"]["training"];

    static GameObject Under(Component root, string path) => root.transform.Find(path).gameObject;

    static GameObject Icon(MypageDisplayIcon.IconType type) =>
        Array.Find(UnityEngine.Object.FindObjectsOfType<MypageDisplayIcon>(), i => i.iconType == type).gameObject;

    static Home.Training.TrainingDragDropCharacter Thumbnail(string characterId) =>
        UnityEngine.Object.FindObjectsOfType<Home.Training.TrainingDragDropCharacter>().FirstOrDefault(c => c.characterId == characterId);

    static Home.Training.TrainingDragDropTraining Menu(string trainingId) =>
        UnityEngine.Object.FindObjectsOfType<Home.Training.TrainingDragDropTraining>().FirstOrDefault(m => m.TrainingId == trainingId);

    static void Tap(GameObject go) => Assert.True(StartTests.TapWhenTouchable(go), "the touch does not land on " + go.name);

    // The display has come (the manager's change is over).
    static void WaitReady(HomeSceneManager home, HomeSceneManager.DisplayState state) =>
        Assert.True(Player.RunUntil(() => home.currentState == state, 600), "no " + state);

    static void GoHome(HomeSceneManager home)
    {
        Tap(Under(home.ui.footer, "homeButton"));
        WaitReady(home, HomeSceneManager.DisplayState.MY_PAGE);
    }

    // A screen's first visit shows its tutorial page; its close button goes on.
    static void CloseTutorialPage(HomeSceneManager home)
    {
        GameObject close = null;
        Assert.True(Player.RunUntil(() => home.popupTutorialController.isShowing
            && UICamera.CanReceiveTouch(close = Under(home.popupTutorialController, "closeButton")), 300));
        Tap(close);
        Assert.True(Player.RunUntil(() => !home.popupTutorialController.isShowing, 60));
    }

    // The "received" window lists what came; its button closes it.
    static void CloseReceived(string opened)
    {
        Home.GiftBox.GiftReceiveContents contents = null;
        Assert.True(Player.RunUntil(() => (contents = UnityEngine.Object.FindObjectOfType<Home.GiftBox.GiftReceiveContents>()) != null, 150));
        Assert.Equal(opened, contents.transform.Find("_openedGiftListLbl").GetComponent<UILabel>().text);
        Tap(contents.GetComponentInParent<DalnomexCommonWindowBase>().GetComponentInChildren<DalnomexWindowButton>().gameObject);
        Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<Home.GiftBox.GiftReceiveContents>() == null, 60));
    }
}
