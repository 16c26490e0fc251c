using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Dalnomex.Api;
using Home;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class QuestServerTests
{
    // A stage's battle through the game's own connections: the start spends the stage's stamina, builds the battle from
    // its enemy waves, the deck and the supporter and leaves a resumable battle; the won end clears it, marks the stage
    // cleared and gives its first clear's quartz, the enemies' drops and the supporter's points. A second battle's revive,
    // resent with its x-cache-key after the server's restart, is charged once; its weaker win keeps the stage's S. A key
    // stage's start spends its key, and with none left it is refused. The stamina is counted as the game counts it.
    [Fact]
    public void QuestStartSpendsStaminaAndAWonEndClearsTheStageWithItsRewards()
    {
        var server = StartTests.StartToNotices(out var home);
        try
        {
            var user = DalnomexDataManager.GetUser();
            int quartz = user.quartzInfo.earned, items = user.GetUserItem("item_exp_01").quantity;

            // The confirm screen's start (QuestSelectDisplay._SelectConfirm) with a supporter (friend.json's Kaede).
            var start = new Network.QuestStartConnection("stage_1_2", "DECK1", "100000002", Network.QuestStartHelper.StartResponseCallbacks.OnQuestStart);
            Assert.True(Player.RunUntil(() => !start.keepWaiting, 300) && start.IsSuccess);
            Assert.Equal(55, DalnomexDataManager.GetUser().lifeCount);
            Assert.True(DalnomexDataManager.HasBattleResumeData());
            var battle = DalnomexDataManager.GetQuestStartinfo(false);
            Assert.Equal(2, battle.enemyWaves.Count);
            Assert.Equal(4, battle.characters.Count);
            lock (server.State) Assert.Equal(battle.token, (string)server.State.Data["account"]["quest_token"]);

            // The battle's end as BattleApiRequester sends it after a win: every wave reached, the party standing.
            var waves = battle.enemyWaves.Select(w => new QuestEndWavesDto { enemies = w.enemies.Select(e => e.enemyId).ToList() }).ToList();
            var hps = battle.characters.Select(c => c.mainParameter.health).ToList();
            var end = new Network.QuestEndConnection("stage_1_2", battle.token, waves, 300, 200, 6, 0, 0, 6, hps, 1200,
                (QuestEndResponseDto dto, MissionCheckResponseDto mission) => dto != null && dto.status != null, key => key);
            Assert.True(Player.RunUntil(() => !end.keepWaiting, 300) && end.IsSuccess);
            Assert.Equal("WIN", end.questEnd.status);
            lock (server.State) Assert.Null(server.State.Data["account"]["quest_token"]);
            user = DalnomexDataManager.GetUser();
            Assert.Equal(GameEnum.UserStageStatusType.CLEAR, user.GetUserStage("stage_1_2").status);
            Assert.Equal(quartz + 50, user.quartzInfo.earned);
            Assert.Equal(items + 4, user.GetUserItem("item_exp_01").quantity);
            lock (server.State) Assert.Equal(52, (int)server.State.Data["user"]["base"]["support_point"]);

            start = new Network.QuestStartConnection("stage_1_2", "DECK1", null, Network.QuestStartHelper.StartResponseCallbacks.OnQuestStart);
            Assert.True(Player.RunUntil(() => !start.keepWaiting, 300) && start.IsSuccess);
            battle = DalnomexDataManager.GetQuestStartinfo(false);
            quartz = DalnomexDataManager.GetUser().quartzInfo.earned;
            for (int i = 0; i < 2; i++)
            {
                var revive = new Network.ShopReviveConnection(50, battle.token, dto => dto != null, key => new TalsaRa.Proteus.XCacheKey().UpdateKey("revive-1"));
                Assert.True(Player.RunUntil(() => !revive.keepWaiting, 300) && revive.IsSuccess);
                Assert.Equal(quartz - 50, DalnomexDataManager.GetUser().quartzInfo.earned);
                server.Stop();
                server = new GameServer.Server(server.Port, EngineHost.RunFolder).Start();
            }
            end = new Network.QuestEndConnection("stage_1_2", battle.token, waves, 300, 200, 8, 0, 0, 8, battle.characters.Select(c => c.mainParameter.health / 2).ToList(), 1200,
                (QuestEndResponseDto dto, MissionCheckResponseDto mission) => dto != null && dto.status != null, key => key);
            Assert.True(Player.RunUntil(() => !end.keepWaiting, 300) && end.IsSuccess);
            Assert.Equal(GameEnum.QuestStageGrade.A, end.questEnd.stage_grade);
            lock (server.State)
            {
                var stage = server.State.Data["user"]["stages"].First(s => (string)s["stage_id"] == "stage_1_2");
                Assert.Equal("S", (string)stage["grade"]);
                Assert.Equal(6, (int)stage["turn"]);
            }

            // The key stage (Treasure room: one of the user's two Gate keys) takes a key at each start; with none left the
            // start is refused (item.not_have) and spends nothing.
            for (int keys = 1; keys >= 0; keys--)
            {
                start = new Network.QuestStartConnection("stage_daily_key_01_1", "DECK1", null, Network.QuestStartHelper.StartResponseCallbacks.OnQuestStart);
                Assert.True(Player.RunUntil(() => !start.keepWaiting, 300) && start.IsSuccess);
                lock (server.State) Assert.Equal(keys, (int)server.State.Data["user"]["key_items"][0]["quantity"]);
            }
            // The stamina as the game counts it (a point back every five minutes): 35 stored, last decreased 26 minutes
            // ago, is 40, and Stage 1-3 (40) starts and leaves 0; ten minutes on, the shop's recovery adds its max to the 2.
            ulong now = (ulong)DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            lock (server.State)
            {
                var st = server.State.Data["user"]["base"]["stamina"];
                st["current"] = 35;
                st["last_recovered"] = 0;
                st["last_decreased"] = now - 26 * 60000;
            }
            start = new Network.QuestStartConnection("stage_1_3", "DECK1", null, Network.QuestStartHelper.StartResponseCallbacks.OnQuestStart);
            Assert.True(Player.RunUntil(() => !start.keepWaiting, 300) && start.IsSuccess);
            lock (server.State) Assert.Equal(0, (int)server.State.Data["user"]["base"]["stamina"]["current"]);
            lock (server.State) server.State.Data["user"]["base"]["stamina"]["last_recovered"] = server.State.Data["user"]["base"]["stamina"]["last_decreased"] = now - 10 * 60000 - 1000;
            var recover = new Network.ShopStaminaConnection(DalnomexDataManager.GetMaster().GetShopInfo(GameEnum.ShopType.RECOVER_STAMINA).price, dto => dto != null);
            Assert.True(Player.RunUntil(() => !recover.keepWaiting, 300) && recover.IsSuccess);
            lock (server.State) Assert.Equal(2 + 65, (int)server.State.Data["user"]["base"]["stamina"]["current"]);
            int stamina;
            lock (server.State) stamina = (int)server.State.Data["user"]["base"]["stamina"]["current"];
            start = new Network.QuestStartConnection("stage_daily_key_01_1", "DECK1", null, Network.QuestStartHelper.StartResponseCallbacks.OnQuestStart);
            Assert.True(Player.RunUntil(() => start.connectionError != null, 300));
            Assert.Equal("item.not_have", start.connectionError.Code);
            lock (server.State) Assert.Equal(stamina, (int)server.State.Data["user"]["base"]["stamina"]["current"]);
        }
        finally
        {
            // The battle never ran here: what its result screen clears is cleared, or the next start resumes it.
            DalnomexDataManager.ClearBattleResumeData();
            DalnomexDataManager.Instance.UpdateQuestStart(null);
            StartTests.Stop(server);
        }
    }
}
