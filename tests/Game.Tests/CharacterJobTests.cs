using System;
using System.Linq;
using Home;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// The characters family's jobs, in-process from the Player's start (StartTests' start), as the README's Jobs section
// runs them: characters and dressing, profile, friends, invitation, options, serial code, migration and back to title
// (with the title's text).
[Collection("engine")]
public class CharacterJobTests
{
    // Characters: the list's balloon follows the centred character (the arrows step one each); a character's detail and
    // her intimacy rewards; a dress dropped onto her is saved by the server; a second character's change left unsaved
    // raises the leave alert.
    [Fact]
    public void ACharacterDetailAndADressChangedOnTheDressingScreen()
    {
        var server = StartTests.StartToNotices(out var home);
        try
        {
            StartTests.CloseNotices(home);
            Tap(Find("characterButton"));
            Assert.True(Player.RunUntil(() => Label("_charaName") == "Miyu" && Label("_intimacyLevel") == "Lv 2", 300));
            // The first visit's tips ("Characters"), closed.
            Assert.True(Player.RunUntil(() => Find("_popupTutorialController/closeButton") != null, 60));
            Assert.Equal("Characters", Label("_popupTutorialController/modulePrefab(Clone)/titleLabel"));
            Tap(Find("_popupTutorialController/closeButton"));
            // Each arrow steps one character its way, round the master's four (Nao, whom the user lacks, shows "???").
            foreach (var (arrow, name) in new[] { ("_moveLeftButton", "???"), ("_moveLeftButton", "Sakura"), ("_moveRightButton", "???"),
                ("_moveRightButton", "Miyu"), ("_moveRightButton", "Shiori") })
            {
                Tap(Find(arrow));
                Assert.True(Player.RunUntil(() => Label("_charaName") == name, 120), arrow + ": " + Label("_charaName") + ", not " + name);
            }
            Tap(Cell<Home.Character.CharacterListCell>(c => c.CharacterId == "sio"));
            Assert.True(Player.RunUntil(() => home.currentState == HomeSceneManager.DisplayState.CHARACTER && Label("_charaNameJa") == "Shiori", 300));
            Assert.Equal("8/12", Label("_birthday"));
            // Her CHARACTER_TOP voice (data/master-home.json) is found, fetched and played.
            Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectsOfType<AudioSource>().Any(s => s.clip?.name == "vo_cmn_sio_chrtop-01"), 60));
            Tap(Find("_intimacyListBtn"));
            Assert.True(Player.RunUntil(() => Labels("_level").SequenceEqual(new[] { "Lv 2", "Lv 3" }), 120));
            Tap(WindowButton("Close", Find("_intimacyLv")));

            Tap(Find("_dressBtn"));
            Assert.True(Player.RunUntil(() => home.currentState == HomeSceneManager.DisplayState.CHARACTER_DETAIL && Dress("sio_dress_02") != null, 300));
            Drag(Dress("sio_dress_02").gameObject, Find("_displayContainer"));
            Assert.True(Player.RunUntil(() => Label("_dressNameLabel") == "Casual" && Find("_decideButton").GetComponent<DalnomexButtonBase>().enabledCollider, 120));
            Tap(Find("_decideButton"));
            Assert.True(Player.RunUntil(() => home.currentState == HomeSceneManager.DisplayState.CHARACTER, 300));
            lock (server.State) Assert.Equal("sio_dress_02", Worn(server, "sio"));

            home.SwitchDisplayBlack(HomeSceneManager.DisplayState.CHARACTER_DETAIL, new Home.Dressing.DressingDisplayParameter { selectedCharacterId = "miy" });
            Assert.True(Player.RunUntil(() => home.currentState == HomeSceneManager.DisplayState.CHARACTER_DETAIL && Dress("miy_dress_02") != null, 300));
            Drag(Dress("miy_dress_02").gameObject, Find("_displayContainer"));
            Player.RunUntil(() => false, 60);
            Tap(Find("_backButton/backButton"));
            Assert.True(Player.RunUntil(() => Message() == "Leave without saving the outfit?", 60));
            Tap(WindowButton("Cancel", MessageLabel("Leave without saving the outfit?")));
            Assert.Equal(HomeSceneManager.DisplayState.CHARACTER_DETAIL, home.currentState);
            lock (server.State) Assert.Equal("miy_dress_01", Worn(server, "miy"));
        }
        finally
        {
            StartTests.Stop(server);
        }
    }

    // Profile: the user's arena grade shown; a name and a message typed and saved; an empty name sends nothing and the name stays.
    [Fact]
    public void TheProfilesNameAndMessageAreSavedAndAnEmptyNameIsNot()
    {
        var server = StartTests.StartToNotices(out var home);
        try
        {
            StartTests.CloseNotices(home);
            FromMenu("profileButton");
            Assert.True(Player.RunUntil(() => Label("_userNameLbl") == "Player" && Label("_userMessage") == "Nice to meet you!", 300));
            Assert.Equal("Bronze", Label("_gradeLbl"));
            Tap(Find("_nameChangeBtn"));
            Assert.True(Player.RunUntil(() => Find("_nameInput") != null, 60));
            TypeInto("_nameInput", "Ayaka");
            Tap(WindowButton("OK", Find("_nameInput")));
            Assert.True(Player.RunUntil(() => Label("_userNameLbl") == "Ayaka", 120));
            Tap(Find("_userMessageEditBtn"));
            Assert.True(Player.RunUntil(() => Find("_messageEditInput") != null, 60));
            TypeInto("_messageEditInput", "See you in the arena!");
            Tap(WindowButton("OK", Find("_messageEditInput")));
            Assert.True(Player.RunUntil(() => Label("_userMessage") == "See you in the arena!", 120));
            Tap(Find("_nameChangeBtn"));
            Assert.True(Player.RunUntil(() => Find("_nameInput") != null, 60));
            TypeInto("_nameInput", "");
            Tap(WindowButton("OK", Find("_nameInput")));
            Assert.True(Player.RunUntil(() => Find("_nameInput") == null, 120));
            Assert.Equal("Ayaka", Label("_userNameLbl"));
            lock (server.State)
            {
                Assert.Equal("Ayaka", (string)server.State.Data["user"]["base"]["name"]);
                Assert.Equal("See you in the arena!", (string)server.State.Data["user"]["base"]["message"]);
            }
        }
        finally
        {
            StartTests.Stop(server);
        }
    }

    // Friends: the follower who asked is followed back from her profile; a user found by his id is followed and
    // unfollowed, then refused with the follow list full; an id no one has gets the server's answer.
    [Fact]
    public void AFollowerIsFollowedBackAndAUserFoundByIdIsFollowedAndUnfollowed()
    {
        var server = StartTests.StartToNotices(out var home);
        try
        {
            StartTests.CloseNotices(home);
            FromMenu("friendButton");
            Assert.True(Player.RunUntil(() => Label("_detailLabel") == "Following" && Label("_detailValLabel") == "0/30", 300));
            Tap(Find("followerBarbutton"));
            Assert.True(Player.RunUntil(() => Label("_detailValLabel") == "1/30" && Label("_friendUserNameVal") == "Kaede", 120));
            Player.RunUntil(() => false, 30);
            Tap(Find("friendModulePrefab(Clone)"));
            Assert.True(Player.RunUntil(() => Label("_userNameLbl") == "Kaede" && Label("_friendStatusChangeLbl") == "Follow", 300));
            Tap(Find("_friendStatusChangeBtn"));
            Tap(WindowButton("OK", MessageLabel("Follow this player?")));
            Assert.True(Player.RunUntil(() => Label("_friendStatusChangeLbl") == "Unfollow" && MessageLabel("You now follow this player.") != null, 120));
            Tap(WindowButton("Close", MessageLabel("You now follow this player.")));
            Assert.True(Player.RunUntil(() => MessageLabel("You now follow this player.") == null, 60));

            Tap(Find("_backButton/backButton"));
            Assert.True(Player.RunUntil(() => home.currentState == HomeSceneManager.DisplayState.FRIEND_TOP && Find("_IDSearchBtn") != null, 300));
            Tap(Find("_IDSearchBtn"));
            Assert.True(Player.RunUntil(() => Find("_idInput") != null, 60));
            TypeInto("_idInput", "100000003");
            Tap(WindowButton("Search", Find("_idInput")));
            Assert.True(Player.RunUntil(() => home.currentState == HomeSceneManager.DisplayState.FRIEND_SEARCH_RESULT && Label("_friendUserNameVal") == "Ren", 300));
            Tap(Find("friendModulePrefab(Clone)"));
            Assert.True(Player.RunUntil(() => Label("_userNameLbl") == "Ren" && Label("_friendStatusChangeLbl") == "Follow", 300));
            Tap(Find("_friendStatusChangeBtn"));
            Tap(WindowButton("OK", MessageLabel("Follow this player?")));
            Assert.True(Player.RunUntil(() => Label("_friendStatusChangeLbl") == "Unfollow", 120));
            Tap(Find("_friendStatusChangeBtn"));
            Assert.True(Player.RunUntil(() => Message() == "Stop following this player?", 60));
            Tap(WindowButton("OK", MessageLabel("Stop following this player?")));
            Assert.True(Player.RunUntil(() => Label("_friendStatusChangeLbl") == "Follow" && MessageLabel("You no longer follow this player.") != null, 120));
            Tap(WindowButton("Close", MessageLabel("You no longer follow this player.")));
            // With the follow list full the server refuses: its window's Cancel ends the follow (no retry) on Ren's profile.
            lock (server.State) server.State.Data["friend"]["follow_limit"] = 1;
            Tap(Find("_friendStatusChangeBtn"));
            Tap(WindowButton("OK", MessageLabel("Follow this player?")));
            Assert.True(Player.RunUntil(() => Message() == "Follow limit.", 120));
            Tap(WindowButton("Cancel", MessageLabel("Follow limit.")));
            Assert.True(Player.RunUntil(() => MessageLabel("Follow limit.") == null, 60));
            Assert.Equal("Follow", Label("_friendStatusChangeLbl"));
            lock (server.State)
            {
                Assert.Equal(new[] { "100000002" }, ((JArray)server.State.Data["friend"]["follows"]).Select(i => (string)i));
                Assert.Empty((JArray)server.State.Data["home"]["friend_requests"]);
            }

            Tap(Find("_backButton/backButton"));
            Assert.True(Player.RunUntil(() => home.currentState == HomeSceneManager.DisplayState.FRIEND_TOP && Find("_IDSearchBtn") != null, 300));
            Tap(Find("_IDSearchBtn"));
            Assert.True(Player.RunUntil(() => Find("_idInput") != null, 60));
            TypeInto("_idInput", "999999999");
            Tap(WindowButton("Search", Find("_idInput")));
            Assert.True(Player.RunUntil(() => Message() == "No such user.", 120));
            // Its window ends the search (no retry of an id no one has): the id window stays.
            Tap(WindowButton("Cancel", MessageLabel("No such user.")));
            Assert.True(Player.RunUntil(() => MessageLabel("No such user.") == null, 60));
            Assert.Equal(HomeSceneManager.DisplayState.FRIEND_TOP, home.currentState);
            Assert.NotNull(Find("_idInput"));
        }
        finally
        {
            StartTests.Stop(server);
        }
    }

    // Invitation (a my page banner opens it): the OK of an empty code takes no touch; a code no user has is refused; a code
    // is registered once and gives its quartz; the screen then says a code is registered.
    [Fact]
    public void AnInvitationCodeIsRegisteredOnce()
    {
        var server = StartTests.StartToNotices(out var home);
        try
        {
            StartTests.CloseNotices(home);
            // The banners' scroll holds the last, the first and the second banner (the invitation's), left to right.
            Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<BannerInfiniteScroll>()?.transform.childCount == 3, 120));
            Tap(UnityEngine.Object.FindObjectOfType<BannerInfiniteScroll>().transform.GetChild(2).gameObject);
            Assert.True(Player.RunUntil(() => home.currentState == HomeSceneManager.DisplayState.INVITATION && Label("_myInvitationIDValLbl") == "INV0001", 300));
            Tap(Find("_invitationInputBtn"));
            Assert.True(Player.RunUntil(() => UICamera.CanReceiveTouch(WindowButton("Cancel", Find("_idInput"))), 60));
            Assert.False(UICamera.Tap(WindowButton("OK", Find("_idInput"))));
            // A code no user has: the server refuses it, its window ends the request and the input stays open.
            TypeInto("_idInput", "INV0009");
            Tap(WindowButton("OK", Find("_idInput")));
            Assert.True(Player.RunUntil(() => Message() == "No user has this invitation code.", 120));
            Tap(WindowButton("Cancel", MessageLabel("No user has this invitation code.")));
            Assert.True(Player.RunUntil(() => MessageLabel("No user has this invitation code.") == null && Find("_idInput") != null, 60));
            TypeInto("_idInput", "inv0002");
            Assert.Equal("INV0002", Find("_idInput").GetComponent<UIInput>().value);
            Tap(WindowButton("OK", Find("_idInput")));
            Assert.True(Player.RunUntil(() => Message() == "The invitation code was registered.", 120));
            Tap(WindowButton("OK", MessageLabel("The invitation code was registered.")));
            Assert.True(Player.RunUntil(() => Label("_alreadyInputLbl") == "A code is registered already." && Label("quartzLabel") == "1550", 300));
            lock (server.State) Assert.Equal("INV0002", (string)server.State.Data["invitation"]["registered_code"]);
        }
        finally
        {
            StartTests.Stop(server);
        }
    }

    // Options: two options changed and saved to the device's local data; a third changed and the screen left: the alert,
    // and the unsaved change is not kept.
    [Fact]
    public void TwoOptionsAreSavedAndAnUnsavedChangeRaisesTheAlert()
    {
        var server = StartTests.StartToNotices(out var home);
        try
        {
            StartTests.CloseNotices(home);
            FromMenu("optionButton");
            Assert.True(Player.RunUntil(() => home.currentState == HomeSceneManager.DisplayState.OPTION && Toggles().Length == 8, 300));
            Player.RunUntil(() => false, 30);
            Tap(ToggleButton(0, 1));
            Tap(ToggleButton(4, 0));
            // The chosen button shows plain and its sibling dimmed, past the touch's release (no press colour to restore).
            Player.RunUntil(() => false, 30);
            Assert.Equal(new[] { 0.4f, 1f }, new[] { 0, 1 }.Select(b => ToggleButton(0, b).GetComponent<UIWidget>().alpha));
            Tap(Find("_saveBtn"));
            Assert.True(Player.RunUntil(() => Message() == "The options were saved.", 120));
            Tap(WindowButton("OK", MessageLabel("The options were saved.")));
            // The device's saved data, read back as the game reads it at a start.
            Assert.True(TalsaRa.LocalSaveManager.Load<LocalSettingData>(GameDefine.LOCAL_SETTINGS_PATH, out var saved));
            Assert.False(saved.enableMetamorphoseScene);
            Assert.True(saved.gameAutoKeep);

            Tap(ToggleButton(1, 1));
            Tap(Find("homeButton"));
            Assert.True(Player.RunUntil(() => Message() == "Leave without saving the options?", 60));
            Tap(WindowButton("OK", MessageLabel("Leave without saving the options?")));
            Assert.True(Player.RunUntil(() => home.currentState == HomeSceneManager.DisplayState.MY_PAGE, 300));
            Assert.True(DalnomexDataManager.GetLocalSetting().enableAttackEffect);
            Assert.True(TalsaRa.LocalSaveManager.Load<LocalSettingData>(GameDefine.LOCAL_SETTINGS_PATH, out saved) && saved.enableAttackEffect);
        }
        finally
        {
            StartTests.Stop(server);
        }
    }

    // Serial code (the menu's window): an empty field is refused by the game, a code no campaign has by the server, a
    // campaign's code sends its gift to the box and is used on the server.
    [Fact]
    public void SerialCodesEmptyWrongAndRight()
    {
        var server = StartTests.StartToNotices(out var home);
        try
        {
            StartTests.CloseNotices(home);
            FromMenu("serialButton");
            Assert.True(Player.RunUntil(() => Find("_serialNumberInput") != null, 60));
            Tap(WindowButton("OK", Find("_serialNumberInput")));
            Assert.True(Player.RunUntil(() => Message() == "欄位不可為空白！", 30));
            Tap(WindowButton("Close", MessageLabel("欄位不可為空白！")));
            TypeInto("_serialNumberInput", "WRONGCODE1");
            Tap(WindowButton("OK", Find("_serialNumberInput")));
            Assert.True(Player.RunUntil(() => Message() == "This code is not valid.", 120));
            Tap(WindowButton("OK", MessageLabel("This code is not valid.")));
            TypeInto("_serialNumberInput", "WELCOME2026");
            Tap(WindowButton("OK", Find("_serialNumberInput")));
            Assert.True(Player.RunUntil(() => Message() == "Launch campaign: your gift is in the gift box.", 120));
            lock (server.State)
            {
                Assert.Equal("WELCOME2026", (string)server.State.Data["serial"]["campaigns"][0]["registered"][0]);
                Assert.Contains(server.State.Data["home"]["gifts"], g => (string)g["gift_id"] == "gift_serial_serial_0001_1");
            }
        }
        finally
        {
            StartTests.Stop(server);
        }
    }

    // Migration: the transfer asks the sign-in SDK, whose stand-in fails, and the screen shows it. Back to title from
    // the menu: the title's text and its cache clear window, and a tap logs in again.
    [Fact]
    public void MigrationFailsAsTheSdkAnswersAndBackToTitleLogsInAgain()
    {
        var server = StartTests.StartToNotices(out var home);
        try
        {
            StartTests.CloseNotices(home);
            FromMenu("dataButton");
            Assert.True(Player.RunUntil(() => home.currentState == HomeSceneManager.DisplayState.MIGRATION && Find("_changeDeviceInputBtn") != null, 300));
            Tap(Find("_changeDeviceInputBtn"));
            Assert.True(Player.RunUntil(() => Message() == "帳號移轉失敗，請稍候再試", 60));
            Tap(WindowButton("Close", MessageLabel("帳號移轉失敗，請稍候再試")));

            FromMenu("titleButton");
            Assert.True(Player.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "TitleScene" && Label("_touchToStartTxt") == "Touch to start", 600));
            Assert.Equal("Clear cache", Label("_cacheClearLbl"));
            Assert.Equal("Transfer", Label("_migrationLbl"));
            Tap(Find("_cacheClearBtn"));
            Assert.True(Player.RunUntil(() => Message() == "Delete the downloaded data?", 30));
            Tap(WindowButton("Cancel", MessageLabel("Delete the downloaded data?")));
            Assert.True(Player.RunUntil(() => Find("_backHitArea") != null && Find("_backHitArea").GetComponent<Collider>().enabled, 150));
            Tap(Find("_backHitArea"));
            Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<HomeSceneManager>() is HomeSceneManager h && h.currentState != HomeSceneManager.DisplayState.NONE, 900));
        }
        finally
        {
            StartTests.Stop(server);
        }
    }

    static GameObject Find(string path) => GameObject.Find(path);

    static string Label(string name) => Find(name)?.GetComponent<UILabel>()?.text;

    static string[] Labels(string name) =>
        UnityEngine.Object.FindObjectsOfType<UILabel>().Where(l => l.name == name && l.gameObject.activeInHierarchy).Select(l => l.text).ToArray();

    static void Tap(GameObject go)
    {
        Assert.True(go != null && StartTests.TapWhenTouchable(go), "tap " + go?.name);
        Player.RunUntil(() => false, 1);
    }

    static void FromMenu(string button)
    {
        Tap(Find("menuButton"));
        Assert.True(Player.RunUntil(() => Find(button) != null, 60));
        Tap(Find(button));
    }

    // The message of the window opened last.
    static string Message() => UnityEngine.Object.FindObjectsOfType<UILabel>().LastOrDefault(l => l.name == "WindowMessage" && l.gameObject.activeInHierarchy)?.text;

    // The button of that label in the window that holds the object (its content, or its message).
    static GameObject WindowButton(string label, GameObject inWindow) => inWindow?.GetComponentInParent<DalnomexCommonWindowBase>()
        ?.GetComponentsInChildren<DalnomexWindowButton>().FirstOrDefault(b => b.GetComponentsInChildren<UILabel>().Any(l => l.text == label))?.gameObject;

    static GameObject MessageLabel(string message) =>
        UnityEngine.Object.FindObjectsOfType<UILabel>().FirstOrDefault(l => l.name == "WindowMessage" && l.text == message && l.gameObject.activeInHierarchy)?.gameObject;

    // As the Player's type command: a tap on the input, the text as the keyboard gives it, Done.
    static void TypeInto(string name, string text)
    {
        var input = Find(name).GetComponentInChildren<UIInput>();
        Assert.True(StartTests.TapWhenTouchable(input.gameObject));
        input.Type(text);
        UICamera.selectedObject = null;
        Player.RunUntil(() => false, 1);
    }

    static GameObject Cell<T>(Func<T, bool> which) where T : Component =>
        UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.gameObject.activeInHierarchy && which(c))?.gameObject;

    static Home.Dressing.DressRealCell Dress(string id) =>
        UnityEngine.Object.FindObjectsOfType<Home.Dressing.DressRealCell>().FirstOrDefault(c => c.dressInfo?.dressId == id);

    // As the Player's drag command: the finger down on the object a frame, moved onto the other, up there.
    static void Drag(GameObject from, GameObject to)
    {
        var view = UICamera.FindCameraForLayer(from.layer).cachedCamera;
        EngineInput.SetMousePosition(view.WorldToScreenPoint(from.transform.position));
        EngineInput.SetMouseButton(0, true);
        Player.RunUntil(() => false, 1);
        Assert.True(UICamera.Drag(from, view.WorldToScreenPoint(to.transform.position) - view.WorldToScreenPoint(from.transform.position)));
        Player.RunUntil(() => false, 1);
    }

    static string Worn(GameServer.Server server, string character) => (string)((JArray)server.State.Data["user"]["characters"])
        .First(c => (string)c["character_id"] == character)["dresses"].First(d => (string)d["dress_type"] == "BODY")["dress_id"];

    static Home.Option.OptionContentToggle[] Toggles() => UnityEngine.Object.FindObjectsOfType<Home.Option.OptionContentToggle>();

    static GameObject ToggleButton(int toggle, int button) =>
        Toggles()[toggle].GetComponentsInChildren<DalnomexButtonBase>().Where(b => b.name == "_buttonPrefab(Clone)").ElementAt(button).gameObject;
}
