using System;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static StartTests;

// The arena family's jobs (arena, tower, events and their box gacha, end content), in-process from the Player's start
// (StartTests' start), each as the README's Jobs commands run it, through the game's own screens and the quest's battle.
[Collection("engine")]
public class ArenaJobTests
{
    // My page → arena top → its rewards (the grades) and back → the rivals → the first rival → its confirm's start (a BP
    // spent) → the battle on auto → the result with arenaEnd's points and grade → the arena top, a point nearer the next
    // grade. The server keeps the win, the points and the BP.
    [Fact]
    public void ArenaRivalFoughtFromItsListEndsOnTheResultAndBackOnTheTop()
    {
        var server = StartTests.StartToNotices(out var home);
        try
        {
            StartTests.CloseNotices(home);
            Tap("arenaButton");
            Assert.True(Player.RunUntil(() => Label("_arenaPointLabel") == "2", 300));
            Player.RunUntil(() => false, 30);
            Tap("_rewardPageButton");
            Assert.True(Player.RunUntil(() => CellWith<Home.ArenaRewardListRealCell>("Gold") != null, 300));
            Player.RunUntil(() => false, 30);
            Tap("backButton");
            Assert.True(Player.RunUntil(() => home.currentState == Home.HomeSceneManager.DisplayState.ARENA, 300));
            Player.RunUntil(() => false, 60);
            Tap("_rivalPageButton");
            Assert.True(Player.RunUntil(() => CellWith<Home.ArenaRivalListRealCell>("Rival Aki") != null, 300));
            Player.RunUntil(() => false, 30);
            TapCell<Home.ArenaRivalListRealCell>("Rival Aki");
            Assert.True(Player.RunUntil(() => home.currentState == Home.HomeSceneManager.DisplayState.ARENA_CONFIRM, 300));
            Player.RunUntil(() => false, 30);
            Tap("_confirmButton");
            Battle();
            Assert.True(Player.RunUntil(() => Find("ArenaResultDisplay(Clone)") != null, 900));
            Assert.Equal("Bronze", Label("userRank"));
            Assert.Equal("200", Label("lunaLabel"));
            Assert.True(Player.RunUntil(() => Label("nextRankWinCondition") == "1 more wins to the next grade", 300));
            var found = UnityEngine.Object.FindObjectOfType<Home.HomeSceneManager>();
            Assert.True(Until(() => found.currentState == Home.HomeSceneManager.DisplayState.ARENA, 2400,
                () => TapAny("userResultContent/executeButton", "memberResultContent/executeButton", "DalnomexWindowButton(Clone)")));
            Assert.True(Player.RunUntil(() => Label("_arenaPointLabel") == "1", 300));
            lock (server.State)
            {
                var arena = (JObject)server.State.Data["arena"];
                Assert.Equal(1, (int)arena["win"]);
                Assert.Equal(1, (int)arena["point"]);
                Assert.Equal(1, (int)server.State.Data["user"]["base"]["bp"]["current"]);
                Assert.Null(server.State.Data["account"]["arena_token"]);
            }
        }
        finally
        {
            StartTests.Stop(server);
        }
    }

    // Quest top → the tower's icon → its floors: Floor 2 is locked (a tap does nothing), Floor 1 → its deck's start
    // (stamina spent) → the battle → the result and the tower's result window (1,000 pt) → the floors, Floor 2 open, rank 3
    // of three → Floor 2 the same way (a two-wave battle, left alone: its window 1,500 pt, the floor's points and nothing
    // more) → the floors, and the ranking lists the rivals and the user.
    // The server keeps the cleared floors and their scores.
    [Fact]
    public void TowerFloorFoughtOpensTheNextAndScores()
    {
        var server = StartTests.StartToNotices(out var home);
        try
        {
            StartTests.CloseNotices(home);
            Tap("questButton");
            Assert.True(Player.RunUntil(() => home.currentState == Home.HomeSceneManager.DisplayState.QUEST_TOP, 300));
            Player.RunUntil(() => false, 30);
            Tap("iconPrefab(Clone)#5/button");
            Assert.True(Player.RunUntil(() => CellWith<Home.Tower.TowerFloorRealCell>("Floor 1") != null, 300));
            Player.RunUntil(() => false, 30);
            TapCell<Home.Tower.TowerFloorRealCell>("Floor 2");
            Player.RunUntil(() => false, 30);
            Assert.NotEqual("Floor 2", Label("deck/stageName"));
            Assert.True(CellWith<Home.Tower.TowerFloorRealCell>("Floor 2").transform.Find("_lockedScreen/root").gameObject.activeInHierarchy);
            // A floor's cell → its deck's start → the battle → the result → the tower's window, which counts up questEnd's
            // score (the floor's score the server keeps: its points and the battle's) → the floors.
            void Fight(string floor, string score)
            {
                TapCell<Home.Tower.TowerFloorRealCell>(floor);
                Assert.True(Player.RunUntil(() => Label("deck/stageName") == floor, 300));
                Player.RunUntil(() => false, 30);
                Tap("deck/executeButton");
                Battle();
                var found = UnityEngine.Object.FindObjectOfType<Home.HomeSceneManager>();
                Assert.True(Player.RunUntil(() => Label("headlineTitle") == floor, 600));
                Assert.True(Until(() => Find("TowerResultContent(Clone)") != null, 2400, () => TapAny("touchScreen", "memberResultContent/executeButton", "DalnomexWindowButton(Clone)")));
                Assert.True(Player.RunUntil(() => Label("content/_stageScore") == score, 300), floor + ": " + Label("content/_stageScore"));
                Assert.True(Until(() => found.currentState == Home.HomeSceneManager.DisplayState.TOWER_SETTING, 2400,
                    () => TapAny("touchScreen", "memberResultContent/executeButton", "DalnomexWindowButton(Clone)")));
            }
            Fight("Floor 1", "1,000 pt");
            Assert.True(Player.RunUntil(() => Label("floor/totalRank") == "3", 300));
            Assert.True(CellWith<Home.Tower.TowerFloorRealCell>("Floor 2").transform.Find("_lockedScreen/root")?.gameObject.activeInHierarchy != true);
            Player.RunUntil(() => false, 30);
            Fight("Floor 2", "1,500 pt");
            Assert.True(Player.RunUntil(() => Label("floor/totalRank") == "3", 300));
            Player.RunUntil(() => false, 30);
            Tap("rankingBtn");
            Assert.True(Player.RunUntil(() => CellWith<Home.BattleSetting.BattleRankingRealCell>("Rival Ren") != null && CellWith<Home.BattleSetting.BattleRankingRealCell>("Player") != null, 300));
            lock (server.State)
            {
                var scores = server.State.Data["tower"]["towers"][0]["scores"];
                foreach (var stage in new[] { "stage_tower_01_1", "stage_tower_01_2" })
                    Assert.NotEqual(0UL, (ulong)server.State.Data["user"]["stages"].First(s => (string)s["stage_id"] == stage)["time"]["complete"]);
                Assert.Equal(1000, (int)scores.First(s => (string)s["stage_id"] == "stage_tower_01_1")["score"]);
                Assert.Equal(1500, (int)scores.First(s => (string)s["stage_id"] == "stage_tower_01_2")["score"]);
                // Each floor's start costs 3: 60 - 3 - 3.
                Assert.Equal(54, (int)server.State.Data["user"]["base"]["stamina"]["current"]);
            }
        }
        finally
        {
            StartTests.Stop(server);
        }
    }

    // Quest top → the event's icon → its area → its stages → the event top (points, box gacha material) → the box gacha: its
    // skip to the next box refused (the special prize still in the box), a draw spends a medal and a prize of the box lands
    // → the event top → its quest: Festival 1 → deck, supporter, confirm → the battle → the result (its points) → the
    // stages; the event's points (120) reach its first score reward (30 quartz).
    [Fact]
    public void EventBoxGachaDrawsAndItsQuestScoresPointsAndRewards()
    {
        var server = StartTests.StartToNotices(out var home);
        try
        {
            StartTests.CloseNotices(home);
            Tap("questButton");
            Assert.True(Player.RunUntil(() => home.currentState == Home.HomeSceneManager.DisplayState.QUEST_TOP, 300));
            Player.RunUntil(() => false, 30);
            Tap("iconPrefab(Clone)#3/button");
            Assert.True(Player.RunUntil(() => Find("areaPrefab(Clone)") != null, 300));
            Player.RunUntil(() => false, 30);
            Tap("areaPrefab(Clone)");
            Assert.True(Player.RunUntil(() => CellWith<Home.Event.EventStageRealCell>("Festival 1") != null, 300));
            Player.RunUntil(() => false, 30);
            Tap("eventStage/eventTopBtn");
            Assert.True(Player.RunUntil(() => Label("_materialContainer/_gacha/_countGacha") == "30" && Label("_questEventView/_totalScore/_totalScore") == "0pt", 300));
            Player.RunUntil(() => false, 30);
            Tap("_goBoxGachaButton");
            Assert.True(Player.RunUntil(() => home.currentState == Home.HomeSceneManager.DisplayState.GACHA_BOX, 300));
            Player.RunUntil(() => false, 60);
            // The first of the two boxes: the game counts the rounds from 1.
            Assert.Equal("Box 1", Label("_contentView/_title"));
            Assert.Equal("Box 1 prizes", Label("_contentView/_detailBtnLabel"));
            // The next box can't be had while this one still holds its special prize: the skip button takes no touch.
            Assert.False(UICamera.Tap(Find("_contentView/_skipGachaBtn")));
            Tap("_contentView/_gachaOnceBtn");
            Assert.True(Player.RunUntil(() => Label("_contentView/_gachaMultiBtn/_itemCount") == "9", 300));
            lock (server.State)
            {
                Assert.Equal(29, (int)server.State.Data["exchange"]["materials"]["medal_01"]);
                Assert.Equal(1, ((JArray)server.State.Data["gacha"]["box_state"]["box_gacha_event_01"]["drawn"]["box_gacha_event_01_1"]).Sum(n => (int)n));
            }
            // Back from the prize to the box (once its animation has played), then to the event top.
            Assert.True(Until(() => Find("_eventTopBtn") != null, 600, () => TapAny("_backButton/backButton")));
            Player.RunUntil(() => false, 30);
            Tap("_eventTopBtn");
            Assert.True(Player.RunUntil(() => Label("_materialContainer/_gacha/_countGacha") == "29", 300));
            Player.RunUntil(() => false, 30);
            Tap("_goQuestButton");
            Assert.True(Player.RunUntil(() => CellWith<Home.Event.EventStageRealCell>("Festival 1") != null, 300));
            Player.RunUntil(() => false, 30);
            TapCell<Home.Event.EventStageRealCell>("Festival 1");
            Assert.True(Player.RunUntil(() => Label("eventDeck/stageName") == "Festival 1", 300));
            Player.RunUntil(() => false, 30);
            Tap("eventDeck/executeButton");
            Assert.True(Player.RunUntil(() => Find("suppoterPrefab(Clone)") != null, 300));
            Player.RunUntil(() => false, 30);
            Tap("suppoterPrefab(Clone)");
            Player.RunUntil(() => false, 90);
            Tap("eventConfirm/executeButton");
            Battle();
            var found = UnityEngine.Object.FindObjectOfType<Home.HomeSceneManager>();
            Assert.True(Player.RunUntil(() => Label("headlineTitle") == "Festival 1", 600));
            // The result goes back to the event's stages in the quest select (the code returns to the event settings only
            // for an event area shown as NORMAL).
            Assert.True(Until(() => found.currentState == Home.HomeSceneManager.DisplayState.QUEST_SELECT, 2400,
                () => TapAny("touchScreen", "memberResultContent/executeButton", "DalnomexWindowButton(Clone)")));
            lock (server.State)
            {
                Assert.Equal(120, (int)server.State.Data["event"]["points"]["event_01"]);
                // 1500, the stage's first clear (20) and the 100 points' reward (30), and the box's 100 quartz when the draw
                // (the server's random pick) was that prize, the box's first.
                int quartzDrawn = (int)server.State.Data["gacha"]["box_state"]["box_gacha_event_01"]["drawn"]["box_gacha_event_01_1"][0];
                Assert.Equal(1550 + 100 * quartzDrawn, (int)server.State.Data["user"]["quartz"]["earned"]);
            }
        }
        finally
        {
            StartTests.Stop(server);
        }
    }

    // A box whose special prize is a title (an honor reward, which the game's reward list leaves out, so the prize has no
    // reward): the box's prizes window still lists the box's prizes.
    [Fact]
    public void BoxGachaPrizesListWhenTheSpecialPrizeIsATitle()
    {
        var server = StartTests.StartToNotices(out var home);
        try
        {
            lock (server.State)
                server.State.Data["gacha"]["box_gachas"][0]["boxes"][0]["prizes"][0]["reward"] = JObject.Parse("{\"normal\":{\"honor\":[{\"honor_id\":\"honor_01\"}]}}");
            StartTests.CloseNotices(home);
            Tap("questButton");
            Assert.True(Player.RunUntil(() => home.currentState == Home.HomeSceneManager.DisplayState.QUEST_TOP, 300));
            Player.RunUntil(() => false, 30);
            Tap("iconPrefab(Clone)#3/button");
            Assert.True(Player.RunUntil(() => Find("areaPrefab(Clone)") != null, 300));
            Player.RunUntil(() => false, 30);
            Tap("areaPrefab(Clone)");
            Assert.True(Player.RunUntil(() => Find("eventStage/eventTopBtn") != null, 300));
            Player.RunUntil(() => false, 30);
            Tap("eventStage/eventTopBtn");
            Assert.True(Player.RunUntil(() => Find("_goBoxGachaButton") != null, 300));
            Player.RunUntil(() => false, 30);
            Tap("_goBoxGachaButton");
            Assert.True(Player.RunUntil(() => home.currentState == Home.HomeSceneManager.DisplayState.GACHA_BOX, 300));
            Player.RunUntil(() => false, 60);
            Tap("_rewardListBtn");
            Assert.True(Player.RunUntil(() => CellWith<Home.Gacha.PrizeCell>("Stamina drink") != null, 150));
        }
        finally
        {
            StartTests.Stop(server);
        }
    }

    // Quest top → the end content's icon → its doors: Shiori's door wants three gacha tickets of the one held (its unlock
    // can't be confirmed), Miyu's is unlocked for five exp notes → its map → its first stage → the mission's move to the
    // quest select of Miyu's stages (the battle goes on as a quest's; the stage shows its first clear's reward). With three
    // tickets (as other jobs give them), the footer's quest top, the icon again (Miyu's door's forced story, its reward):
    // Shiori's door opens and her map shows her six trials.
    [Fact]
    public void EndContentDoorUnlocksForItsItemsAndItsMapLeadsToItsStages()
    {
        var server = StartTests.StartToNotices(out var home);
        try
        {
            StartTests.CloseNotices(home);
            Tap("questButton");
            Assert.True(Player.RunUntil(() => home.currentState == Home.HomeSceneManager.DisplayState.QUEST_TOP, 300));
            Player.RunUntil(() => false, 30);
            Tap("iconPrefab(Clone)#4/button");
            Assert.True(Player.RunUntil(() => Label("_characterPopup/characterName") == "Miyu", 300));
            Player.RunUntil(() => false, 30);
            Tap("_rightArrow");
            Assert.True(Player.RunUntil(() => Label("_characterPopup/characterName") == "Shiori", 300));
            Assert.Equal("-2", Label("openContainer/afterLabel"));
            Player.RunUntil(() => false, 30);
            Tap("unlockButton");
            Assert.True(Player.RunUntil(() => Find("EndContentTopUnlockConfirmContent(Clone)") != null
                && UICamera.CanReceiveTouch(Find("DalnomexCommonWindowBase(Clone)/DalnomexWindowButton(Clone)#2")), 150));
            Assert.False(UICamera.Tap(Find("DalnomexCommonWindowBase(Clone)/DalnomexWindowButton(Clone)#1")));
            Tap("DalnomexCommonWindowBase(Clone)/DalnomexWindowButton(Clone)#2");
            Player.RunUntil(() => false, 30);
            Tap("_leftArrow");
            Assert.True(Player.RunUntil(() => Label("_characterPopup/characterName") == "Miyu", 300));
            Player.RunUntil(() => false, 30);
            Tap("unlockButton");
            Assert.True(Player.RunUntil(() => Find("EndContentTopUnlockConfirmContent(Clone)") != null, 150));
            Tap("DalnomexCommonWindowBase(Clone)/DalnomexWindowButton(Clone)#1");
            Assert.True(Player.RunUntil(() => { lock (server.State) return (bool)server.State.Data["ec"]["ecs"][0]["unlock"]; }, 300));
            Player.RunUntil(() => false, 90);
            Tap("_ui/_container/_doorPrefab(Clone)#2/_button");
            Assert.True(Player.RunUntil(() => home.currentState == Home.HomeSceneManager.DisplayState.END_CONTENT_MAP, 300));
            Player.RunUntil(() => false, 60);
            Tap("_iconPrefab(Clone)#1/_button");
            Assert.True(Player.RunUntil(() => Label("_stage/_stageName") == "Miyu's trial 1" && Label("_realCellPrefab(Clone)#1/_overview/_progress") == "0/1", 300));
            Player.RunUntil(() => false, 30);
            Tap("_realCellPrefab(Clone)#1/_overview/_missionButton");
            Assert.True(Player.RunUntil(() => Find("DalnomexCommonWindowBase(Clone)/DalnomexWindowButton(Clone)#2") != null, 150));
            Tap("DalnomexCommonWindowBase(Clone)/DalnomexWindowButton(Clone)#2");
            Assert.True(Player.RunUntil(() => CellWith<Home.Quest.QuestSelectStageRealCell>("Miyu's trial 1") != null, 300));
            Assert.Contains(CellWith<Home.Quest.QuestSelectStageRealCell>("Miyu's trial 1").GetComponentsInChildren<UILabel>(),
                l => l.name == "_nomalLabel" && l.text == "x20");
            lock (server.State)
            {
                Assert.False((bool)server.State.Data["ec"]["ecs"][1]["unlock"]);
                var items = server.State.Data["user"]["items"];
                Assert.Equal(5, (int)items.First(i => (string)i["item_id"] == "item_exp_01")["quantity"]);
                Assert.Equal(1, (int)items.First(i => (string)i["item_id"] == "item_gacha_ticket_01")["quantity"]);
                items.First(i => (string)i["item_id"] == "item_gacha_ticket_01")["quantity"] = 3;
            }
            Assert.True(Player.RunUntil(() => Find("_popupTutorialController/closeButton") != null, 300));
            Tap("_popupTutorialController/closeButton");
            Player.RunUntil(() => false, 30);
            Tap("_footerController/questButton");
            Assert.True(Player.RunUntil(() => home.currentState == Home.HomeSceneManager.DisplayState.QUEST_TOP, 300));
            Player.RunUntil(() => false, 30);
            Tap("iconPrefab(Clone)#4/button");
            Assert.True(Until(() => Find("DalnomexWindowButton(Clone)") != null, 900, () => { if (Find("touchScreen") is GameObject t) Player.TapUI(t); }));
            Tap("DalnomexWindowButton(Clone)");
            Assert.True(Player.RunUntil(() => Label("_characterPopup/characterName") == "Miyu", 300));
            Player.RunUntil(() => false, 30);
            Tap("_rightArrow");
            Assert.True(Player.RunUntil(() => Label("_characterPopup/characterName") == "Shiori" && Label("openContainer/afterLabel") == "0", 300));
            Player.RunUntil(() => false, 30);
            Tap("unlockButton");
            Assert.True(Player.RunUntil(() => Find("EndContentTopUnlockConfirmContent(Clone)") != null, 150));
            Tap("DalnomexCommonWindowBase(Clone)/DalnomexWindowButton(Clone)#1");
            Assert.True(Player.RunUntil(() => { lock (server.State) return (bool)server.State.Data["ec"]["ecs"][1]["unlock"]; }, 300));
            Player.RunUntil(() => false, 90);
            Tap("_ui/_container/_doorPrefab(Clone)#3/_button");
            Assert.True(Player.RunUntil(() => home.currentState == Home.HomeSceneManager.DisplayState.END_CONTENT_MAP && Label("_iconPrefab(Clone)#6/_title") == "Shiori's trial 6", 300));
            Assert.Equal("Shiori's trial 1", Label("_iconPrefab(Clone)#1/_title"));
        }
        finally
        {
            StartTests.Stop(server);
        }
    }

    // The battle scene's start (a scene load): the auto button once the first wave shows the header, then double speed (a
    // fresh run folder's settings: auto off, normal speed); the battle plays on until home's scene is back.
    static void Battle()
    {
        Assert.True(Player.RunUntil(() => Find("_headerPanel/_autoButton") is GameObject b && b.GetComponent<Collider>().enabled, 900));
        Tap("_headerPanel/_autoButton");
        Tap("_headerPanel/_speedButton");
        Assert.True(Player.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "HomeScene", 3000));
    }
}
