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
    // its enemy waves and the deck and leaves a resumable battle; the won end clears it, marks the stage cleared and
    // gives its first clear's quartz and the enemies' drops.
    [Fact]
    public void QuestStartSpendsStaminaAndAWonEndClearsTheStageWithItsRewards()
    {
        var server = StartTests.StartToNotices(out var home);
        try
        {
            var user = DalnomexDataManager.GetUser();
            int quartz = user.quartzInfo.earned, items = user.GetUserItem("item_exp_01").quantity;

            // The confirm screen's start (QuestSelectDisplay._SelectConfirm) with no supporter.
            var start = new Network.QuestStartConnection("stage_1_2", "DECK1", null, Network.QuestStartHelper.StartResponseCallbacks.OnQuestStart);
            Assert.True(Player.RunUntil(() => !start.keepWaiting, 300) && start.IsSuccess);
            Assert.Equal(55, DalnomexDataManager.GetUser().lifeCount);
            Assert.True(DalnomexDataManager.HasBattleResumeData());
            var battle = DalnomexDataManager.GetQuestStartinfo(false);
            Assert.Equal(2, battle.enemyWaves.Count);
            Assert.Equal(3, battle.characters.Count);
            lock (server.State) Assert.Equal(battle.token, (string)server.State.Data["account"]["quest_token"]);

            // The battle's end as BattleApiRequester sends it after a win: every wave reached, the party standing.
            var waves = battle.enemyWaves.Select(w => new QuestEndWavesDto { enemies = w.enemies.Select(e => e.enemyId).ToList() }).ToList();
            var hps = battle.characters.Select(c => c.mainParameter.health / 2).ToList();
            var end = new Network.QuestEndConnection("stage_1_2", battle.token, waves, 300, 200, 6, 0, 0, 6, hps, 1200,
                (QuestEndResponseDto dto, MissionCheckResponseDto mission) => dto != null && dto.status != null, key => key);
            Assert.True(Player.RunUntil(() => !end.keepWaiting, 300) && end.IsSuccess);
            Assert.Equal("WIN", end.questEnd.status);
            lock (server.State) Assert.Null(server.State.Data["account"]["quest_token"]);
            user = DalnomexDataManager.GetUser();
            Assert.Equal(GameEnum.UserStageStatusType.CLEAR, user.GetUserStage("stage_1_2").status);
            Assert.Equal(quartz + 50, user.quartzInfo.earned);
            Assert.Equal(items + 4, user.GetUserItem("item_exp_01").quantity);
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
