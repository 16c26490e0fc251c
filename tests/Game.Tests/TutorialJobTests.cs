using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static StartTests;

// The tutorial family's job (README "Jobs": the tutorial, a new user; the download), run in-process from the Player's
// start as StartTests runs the README's start, as a new user (the Player's --new-user).
[Collection("engine")]
public class TutorialJobTests
{
    // A new user's tutorial as the code leads it: the policy and sound windows, the prologue, the download's warning and
    // its gauge going up while the opening movie plays, the favourite (Miyu's confirm cancelled, then Nao), the first
    // battle from the quest map with its guide's lines (the first stage's and supporter's among them), to its result; the
    // server follows each step.
    [Fact]
    public void NewUserGoesThroughTheTutorialToItsFirstBattle()
    {
        var server = StartTests.StartToNotices(out var home, newUser: true);
        try
        {
            TapWhen("DalnomexWindowButton(Clone)");
            Story(home);

            Assert.True(Player.RunUntil(() => Label("WindowMessage")?.StartsWith("The game's data will now be downloaded") == true, 300));
            TapWhen("DalnomexWindowButton(Clone)");
            string progress = null;
            Assert.True(Player.RunUntil(() => (progress = Label("_preAssetLoading/_downloadingText")) is string p && p != "" && p != "0%" && p != "100%", 300));
            Assert.True(Player.RunUntil(() => Find("_preAssetLoading") == null, 300));
            TapWhen("_skipButton");
            // The music that the download faded out plays again as it was: my page's, with its define (name, loop points).
            Assert.Equal(DalnomexResourceDefine.BGM.Home.MYROOM, TalsaRa.SoundManager.GetPlayingBGMFile());
            Story(home);

            TapWhen("_confirmButton", 600);
            Assert.Equal("Make Miyu your favourite?", Label("_label"));
            TapWhen("DalnomexWindowButton(Clone)");
            // The team's other character (a new user holds both): chosen, she is the favourite that my page and the training's
            // guide show, one the user holds.
            TapWhen("_rightArrow[0]");
            TapWhen("_confirmButton");
            Assert.Equal("Make Nao your favourite?", Label("_label"));
            TapWhen("DalnomexWindowButton(Clone)#2");
            Story(home);
            lock (server.State)
            {
                Assert.Equal("nao", (string)server.State.Data["home"]["favorites"][0]);
                Assert.Contains(server.State.Data["user"]["characters"], c => (string)c["character_id"] == "nao" && c["dresses"].HasValues);
            }

            TapWhen("iconPrefab(Clone)/button", 300);
            TapWhen("areaPrefab(Clone)");
            Speak("This is your first battle. Tap the stage.");
            TapWhen("stagePrefab(Clone)");
            Speak("These are the members who fight with you.");
            TapWhen("deck/executeButton");
            Speak("A supporter lends you a hand. Pick one.");
            TapWhen("suppoterPrefab(Clone)");
            Speak("Ready? Start the battle!");
            TapWhen("confirm/executeButton");

            Speak("This gauge shows the order of turns.", 900);
            Speak("This is your partner's HP.");
            Speak("Choose a skill.");
            Skill(0);
            Speak("Now choose whom to hit.");
            Speak("The mark shows how well your attack suits the enemy.");
            Speak("Tap the enemy.");
            Target("_targetGroup/_anchors/_anchors[0]/iconPrefab(Clone)");
            Speak("Skills take turns to charge.", 600);
            Speak("Use this skill next.");
            Skill(1);
            Target("_targetGroup/_anchors/_anchors[1]/iconPrefab(Clone)");
            Speak("Well done! On to the next wave.", 600);
            Speak("Choose a skill again.", 600);
            Skill(0);
            Target("_targetGroup/_anchors/_anchors[0]/iconPrefab(Clone)");
            Speak("Your partner's soul link went off!", 600);
            Speak("A critical hit can link your souls.");
            Speak("Now fight as you like.");
            Skill(0);
            Target("_targetGroup/_anchors/_anchors[1]/iconPrefab(Clone)");
            Speak("This skill hits every enemy.", 600);
            Skill(3);
            TapWhen("_allTargetButton");

            Speak("You won your first battle!", 1200);
            lock (server.State)
            {
                var main = server.State.Data["user"]["base"]["tutorial"].First(t => (string)t["tutorial_id"] == "main");
                Assert.Equal(4, (int)main["step"]);
                Assert.False((bool)main["is_cleared"]);
                Assert.Contains(server.State.Data["user"]["stages"], s => (string)s["stage_id"] == "stage_tutorial_1" && s["time"]?["complete"] != null);
            }
        }
        finally
        {
            StartTests.Stop(server);
        }
    }

    static bool Touchable(GameObject go) => go != null && (go.GetComponent<Collider>() == null || go.GetComponent<Collider>().enabled);

    // Waits for the object to take a touch, then touches it as the Player's tap does.
    static void TapWhen(string path, int frames = 150)
    {
        Assert.True(Player.RunUntil(() => Touchable(Find(path)), frames), "no " + path);
        Player.RunUntil(() => false, 10);
        var go = Find(path);
        Assert.True(Player.TapUI(go) | UICamera.Tap(go), "tap " + path);
        Player.RunUntil(() => false, 1);
    }

    // The guide's line written out whole (it then waits for a touch), touched on.
    static void Speak(string line, int frames = 300)
    {
        Assert.True(Player.RunUntil(() => Label("_tutorialTextSpeak/_textLabel") == "[6d858d]" + line + "[-]", frames), line);
        Player.RunUntil(() => false, 5);
        Assert.True(UICamera.Tap(Find("_tutorialTextSpeak/_button")));
        Player.RunUntil(() => false, 15);
    }

    // The battle's skill button n (after 60 frames: the guide's line closes first), then its targets shown.
    static void Skill(int n)
    {
        Player.RunUntil(() => false, 60);
        TapWhen("_skillGroup/_buttonHolder/_anchors[" + n + "]/buttonPrefab(Clone)/_thumbnailAnchor/ThumbnailBase(Clone)", 600);
        Assert.True(Player.RunUntil(() => Find("_mainPanel/_targetGroup") != null, 150));
        Player.RunUntil(() => false, 60);
    }

    static void Target(string path)
    {
        TapWhen(path);
        Assert.True(Player.RunUntil(() => Find("_mainPanel/_targetGroup") == null, 150), "target " + path);
    }

    // A story (the tutorial's): its lines touched on until it ends.
    static void Story(Home.HomeSceneManager home)
    {
        Assert.True(Player.RunUntil(() => home.currentState == Home.HomeSceneManager.DisplayState.STORY_VIEW && Find("touchScreen") != null, 600));
        for (int i = 0; i < 10 && home.currentState == Home.HomeSceneManager.DisplayState.STORY_VIEW; i++)
        {
            var touch = Find("touchScreen");
            if (touch != null) { Player.TapUI(touch); UICamera.Tap(touch); }
            Player.RunUntil(() => home.currentState != Home.HomeSceneManager.DisplayState.STORY_VIEW, 45);
        }
        Assert.NotEqual(Home.HomeSceneManager.DisplayState.STORY_VIEW, home.currentState);
    }

    // The motion assist's hint (the training's cheer: a drag with its text at -368) stands at the height the guide gives.
    [Fact]
    public void MotionAssistPutsItsHintAtTheGivenHeight()
    {
        var controller = EngineHost.CreateSceneObject("tutorial", typeof(TutorialInfoController)).GetComponent<TutorialInfoController>();
        var start = new GameObject("start");
        controller.StartMotionAssist(start.transform, new Vector2(0f, 300f), -368f, true);

        var assist = (TutorialMotionAssist)typeof(TutorialInfoController).GetField("_tutorialMotionAssist", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(controller);
        var info = (Transform)typeof(TutorialMotionAssist).GetField("_infoTransform", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(assist);
        Assert.Equal(-368f, info.localPosition.y);
        controller.EndMotionAssist();
        Object.Destroy(controller.gameObject);
        Object.Destroy(start);
    }
}
