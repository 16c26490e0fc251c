using System;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static StartTests;

// The quest family's jobs, in-process from the Player's start (StartTests' start): quest map → quest select → battle (left
// mid-way, resumed at the next start) → result → home; a lost battle's continue popup and its retire, then a quest refused
// for too little stamina.
[Collection("engine")]
public class QuestJobTests
{
    // My page → quest top → the main quest → Area 1 → Stage 1-2 (opened: 1-1 is cleared) → the deck → a supporter → the
    // confirm's start (stamina spent) → the battle on auto at double speed; the Player quits after its first turn and
    // starts again on the same run folder: the title's tap resumes the battle (the server still holds its token), which
    // goes on to the result (rank up, card exp, drops, first clear; the supporter's follow refused, the follow list full)
    // → back to the stages → home. The server keeps the cleared stage, the exp and rank, the first clear's quartz.
    [Fact]
    public void AQuestFromTheMapRunsThroughTheBattleLeftMidwayAndResumedToItsResultAndHome()
    {
        var server = StartTests.StartToNotices(out var home);
        try
        {
            StartTests.CloseNotices(home);
            ToStage(home, "Stage 1-2");
            Tap("deck/executeButton");
            Assert.True(Player.RunUntil(() => Find("suppoterPrefab(Clone)") != null, 300));
            Player.RunUntil(() => false, 30);
            Tap("suppoterPrefab(Clone)");
            Assert.True(Player.RunUntil(() => Label("afterStamina") == "55", 300));
            Player.RunUntil(() => false, 60);
            Tap("confirm/executeButton");
            StartBattleOnAuto(tapASkill: true);

            // A turn saved (the battle's resume data), the Player quits; the next start's title goes back to the battle, which
            // opens paused on its menu (the stage, the luna so far); closing it goes on from that turn, on auto as before.
            Assert.True(Player.RunUntil(() => DalnomexDataManager.LoadBattleResumeData(out _, out var saved) && saved?.currentWave?.turnInWave > 0, 900));
            lock (server.State) Assert.NotNull(server.State.Data["account"]["quest_token"]);
            server = StartTests.StartAgain(server);
            Assert.True(Player.RunUntil(() => Label("BattleUIPauseContent(Clone)/_battleNameLabel") == "Stage 1-2", 900));
            Player.RunUntil(() => false, 15);
            Tap("DalnomexWindowButton(Clone)");

            // The header counts the drops found so far: after the last, the stage's 400 luna and 4 treasures.
            string luna = null, treasures = null;
            Assert.True(Player.RunUntil(() =>
            {
                luna = Label("_headerPanel/_lunaCountLabel") ?? luna;
                treasures = Label("_headerPanel/_treasureCountLabel") ?? treasures;
                return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "HomeScene";
            }, 3000));
            Assert.Equal(("400", "4"), (luna, treasures));
            var found = UnityEngine.Object.FindObjectOfType<Home.HomeSceneManager>();
            Assert.True(Player.RunUntil(() => Label("headlineTitle") == "Stage 1-2", 600));
            Assert.Equal("150", Label("expLabel"));
            // The supporter's follow offer with the follow list full: its OK gets the server's refusal, whose Cancel closes both.
            lock (server.State) server.State.Data["friend"]["follow_limit"] = 0;
            Assert.True(Until(() => UnityEngine.Object.FindObjectOfType<Home.Quest.QuestResultSupporterWindow>() != null, 2400,
                () => TapAny("touchScreen", "memberResultContent/executeButton", "DalnomexWindowButton(Clone)")));
            Player.RunUntil(() => false, 30);
            TapButton<Home.Quest.QuestResultSupporterWindow>(1);
            Func<UILabel> refusal = () => UnityEngine.Object.FindObjectsOfType<UILabel>().FirstOrDefault(l => l.name == "WindowMessage" && l.text == "Follow limit.");
            Assert.True(Player.RunUntil(() => refusal() != null, 120));
            var cancel = refusal().GetComponentInParent<DalnomexCommonWindowBase>().GetComponentInChildren<DalnomexWindowButton>();
            Assert.Equal("Cancel", cancel.GetComponentInChildren<UILabel>().text);
            Assert.True(StartTests.TapWhenTouchable(cancel.gameObject));
            Assert.True(Player.RunUntil(() => found.currentState == Home.HomeSceneManager.DisplayState.QUEST_SELECT, 300));
            ThroughTheResult(found);
            Tap("homeButton");
            Assert.True(Player.RunUntil(() => found.currentState == Home.HomeSceneManager.DisplayState.MY_PAGE, 300));

            lock (server.State)
            {
                var user = (JObject)server.State.Data["user"];
                Assert.Equal(6, (int)user["base"]["rank"]);
                Assert.Equal(600, (int)user["base"]["exp"]["current"]);
                Assert.Equal(1550, (int)user["quartz"]["earned"]);
                Assert.NotEqual(0UL, (ulong)user["stages"].First(s => (string)s["stage_id"] == "stage_1_2")["time"]["complete"]);
                Assert.Null(server.State.Data["account"]["quest_token"]);
                Assert.Empty((JArray)server.State.Data["friend"]["follows"]);
            }
        }
        finally
        {
            StartTests.Stop(server);
        }
    }

    // A deck edited from the card top (a swipe to team 2; a leader missing; two cards in, one taken out) is the one the next
    // quest starts with: Stage 1-3's dragon wins: the continue popup offers a revive for quartz (1500 → 1450), its "no" and
    // the dropout confirm retire, the result shows the loss; with 20 stamina left the stage (40) is refused by the short
    // stamina window.
    [Fact]
    public void AnEditedDeckGoesToTheQuestWhoseLostBattleOffersTheContinuePopupItsRetireAndThenTooLittleStaminaIsRefused()
    {
        var server = StartTests.StartToNotices(out var home);
        try
        {
            StartTests.CloseNotices(home);
            EditTeam2(server, home);
            ToStage(home, "Stage 1-3");
            Assert.Equal("Team 2", Label("deck/teamNumLabel"));
            Tap("deck/executeButton");
            Assert.True(Player.RunUntil(() => Find("suppoterPrefab(Clone)") != null, 300));
            Player.RunUntil(() => false, 30);
            Tap("suppoterPrefab(Clone)");
            Assert.True(Player.RunUntil(() => Label("afterStamina") == "20", 300));
            Player.RunUntil(() => false, 60);
            Tap("confirm/executeButton");
            StartBattleOnAuto();
            lock (server.State) Assert.Equal("DECK2", (string)server.State.Data["quest"]["battle"]["deck_name"]);
            lock (server.State) Assert.Equal("DECK2", (string)server.State.Data["user"]["deck"]["current"]);

            Assert.True(Player.RunUntil(() => Find("BattleUIContinuePopups(Clone)") != null && Label("_after") == "1450", 3000));
            Assert.Equal("1500", Label("_before"));
            // The use-quartz window's "no" (its second button), then the dropout confirm's "yes" (its second).
            TapButton<Game.BattleUIContinuePopups>(1);
            Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<Game.BattleUIDropoutConfirmWindow>() != null, 150));
            Player.RunUntil(() => false, 15);
            TapButton<Game.BattleUIDropoutConfirmWindow>(1);
            Assert.True(Player.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "HomeScene", 900));
            Assert.Equal("HomeScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            var found = UnityEngine.Object.FindObjectOfType<Home.HomeSceneManager>();
            ThroughTheResult(found);
            lock (server.State)
            {
                Assert.Equal(20, (int)server.State.Data["user"]["base"]["stamina"]["current"]);
                Assert.Equal(0UL, (ulong?)server.State.Data["user"]["stages"].FirstOrDefault(s => (string)s["stage_id"] == "stage_1_3")?["time"]?["complete"] ?? 0UL);
            }

            // The stage again, with too little stamina: the short stamina window, and no battle.
            TapCell<Home.Quest.QuestSelectStageRealCell>("Stage 1-3");
            Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<Home.Quest.QuestShortStaminaWindow>() != null, 150));
            lock (server.State) Assert.Null(server.State.Data["account"]["quest_token"]);
        }
        finally
        {
            StartTests.Stop(server);
        }
    }

    // Quest top → the main quest's map icon → (the quest select's popup tutorial closed) → Area 1 → the stage's cell → its deck.
    static void ToStage(Home.HomeSceneManager home, string stage)
    {
        Tap("questButton");
        Assert.True(Player.RunUntil(() => home.currentState == Home.HomeSceneManager.DisplayState.QUEST_TOP, 300));
        Player.RunUntil(() => false, 30);
        Tap("iconPrefab(Clone)/button");
        Assert.True(Player.RunUntil(() => Find("_popupTutorialController/closeButton") != null, 300));
        Tap("_popupTutorialController/closeButton");
        Player.RunUntil(() => false, 30);
        TapCell<Home.Quest.QuestSelectAreaRealCell>("Area 1");
        Assert.True(Player.RunUntil(() => CellWith<Home.Quest.QuestSelectStageRealCell>(stage) != null, 300));
        Player.RunUntil(() => false, 30);
        TapCell<Home.Quest.QuestSelectStageRealCell>(stage);
        Assert.True(Player.RunUntil(() => Find("deck/executeButton") != null, 300));
        Player.RunUntil(() => false, 30);
    }

    // Card top → the deck screen (team 1) → a swipe across the members to team 2 (empty) → its first member: back with no
    // leader is refused → Sakura (the list's second card) → back (saved) → the second member: Miyu's second card (the
    // fourth) → back (saved: two) → the second member again: the same card taken out → back (saved: one).
    static void EditTeam2(GameServer.Server server, Home.HomeSceneManager home)
    {
        Tap("cardButton");
        Assert.True(Player.RunUntil(() => home.currentState == Home.HomeSceneManager.DisplayState.CARD_TOP, 300));
        Player.RunUntil(() => false, 30);
        Tap("deck");
        Assert.True(Player.RunUntil(() => Find("_popupTutorialController/closeButton") != null, 300));
        Tap("_popupTutorialController/closeButton");
        Player.RunUntil(() => false, 15);
        Assert.True(Player.Drag(Find("member2Button"), Find("member1Button")));
        Assert.True(Player.RunUntil(() => Label("teamNumLabel") == "Team 2", 150));
        int Cards() { lock (server.State) return ((JArray)server.State.Data["user"]["deck"]["DECK2"]["cards"]).Count; }
        void Member(string button, string card)
        {
            Player.RunUntil(() => false, 30);
            Tap(button);
            Assert.True(Player.RunUntil(() => Find(card) != null && Find("backButton") != null, 300));
            Player.RunUntil(() => false, 15);
        }
        Member("member1Button", "cellPrefab(Clone)#2/container/ThumbnailBase(Clone)");
        Tap("backButton");
        Assert.True(Player.RunUntil(() => Label("WindowMessage") == "A team needs a leader: choose a card for its first member.", 60));
        TapButton<DalnomexCommonWindowBase>(0);
        Tap("cellPrefab(Clone)#2/container/ThumbnailBase(Clone)");
        Assert.Equal("Sakura", Label("characterName"));
        Tap("backButton");
        Assert.True(Player.RunUntil(() => Cards() == 1 && Find("member2Button") != null, 300));
        Member("member2Button", "cellPrefab(Clone)#4/container/ThumbnailBase(Clone)");
        Tap("cellPrefab(Clone)#4/container/ThumbnailBase(Clone)");
        Assert.Equal("Miyu", Label("characterName"));
        Tap("backButton");
        Assert.True(Player.RunUntil(() => Cards() == 2, 300));
        Member("member2Button", "cellPrefab(Clone)#4/container/ThumbnailBase(Clone)");
        Tap("cellPrefab(Clone)#4/container/ThumbnailBase(Clone)");
        Tap("backButton");
        Assert.True(Player.RunUntil(() => Cards() == 1, 300));
        lock (server.State) Assert.Equal("sak_0001", (string)server.State.Data["user"]["deck"]["DECK2"]["cards"][0]["main"]["card_id"]);
        Player.RunUntil(() => false, 60);
    }

    // The battle scene's start: the auto button (it takes touches once the first wave shows the header), then the other speed.
    // With tapASkill, first the user's own turn: a skill by tap, then the enemy by its target icon; the battle goes on (a
    // turn is saved) only on the user's command.
    static void StartBattleOnAuto(bool tapASkill = false)
    {
        Assert.True(Player.RunUntil(() => Find("_headerPanel/_autoButton") is GameObject b && b.GetComponent<Collider>().enabled, 900));
        if (tapASkill)
        {
            const string skill = "_mainPanel/_skillGroup/_buttonHolder/_anchors[1]/buttonPrefab(Clone)/_thumbnailAnchor/ThumbnailBase(Clone)";
            Assert.True(Player.RunUntil(() => Find(skill) is GameObject s && s.GetComponent<Collider>().enabled, 900));
            int Turns() => DalnomexDataManager.LoadBattleResumeData(out _, out var saved) && saved != null ? saved.turnCount : 0;
            int turns = Turns();
            Player.RunUntil(() => false, 15);
            Tap(skill);
            Assert.True(Player.RunUntil(() => Find("_targetGroup/_anchors/_anchors[0]/iconPrefab(Clone)") != null, 60));
            Assert.Equal("Hits one enemy.", Label("_selectedSkillInfoPanel/_descriptionLabel"));
            Player.RunUntil(() => false, 15);
            Tap("_targetGroup/_anchors/_anchors[0]/iconPrefab(Clone)");
            Assert.True(Player.RunUntil(() => Turns() > turns, 600));
        }
        Tap("_headerPanel/_autoButton");
        string speed = Label("_speedLabel");
        Tap("_headerPanel/_speedButton");
        Assert.NotEqual(speed, Label("_speedLabel"));
    }

    // The result's steps, each waiting for a touch (level up window, the user's and the members' results, reward and
    // supporter windows), until it goes back to the stages.
    static void ThroughTheResult(Home.HomeSceneManager home)
    {
        Assert.True(Until(() => home.currentState == Home.HomeSceneManager.DisplayState.QUEST_SELECT, 2400,
            () => TapAny("touchScreen", "memberResultContent/executeButton", "DalnomexWindowButton(Clone)")));
        Player.RunUntil(() => false, 60);
    }

    // The window's n-th button (DalnomexCommonWindowBase's, in the order it added them).
    static void TapButton<T>(int n) where T : Component
    {
        var buttons = UnityEngine.Object.FindObjectOfType<T>().GetComponentsInChildren<DalnomexWindowButton>();
        Assert.True(buttons.Length > n && StartTests.TapWhenTouchable(buttons[n].gameObject), "button " + n + " of " + typeof(T).Name);
        Player.RunUntil(() => false, 1);
    }
}
