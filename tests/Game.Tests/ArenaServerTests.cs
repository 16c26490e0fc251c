using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Home;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class ArenaServerTests
{
    // From my page to the arena's top, then a battle against a rival through the game's own connections: the start costs a
    // BP and leaves a resumable battle, the won end clears it and the arena top shows fewer points left to the next grade.
    [Fact]
    public void ArenaWinSpendsBpAndBringsTheNextGradeNearer()
    {
        var server = StartTests.StartToNotices(out var home);
        try
        {
            // From the notices (my page's models can't be left without their art) to the arena, as the footer's arena button switches.
            home.SwitchDisplayBlack(HomeSceneManager.DisplayState.ARENA);
            Assert.True(Player.RunUntil(() => home.currentState == HomeSceneManager.DisplayState.ARENA, 300));
            Func<string> pointsLeft = () => Array.Find(UnityEngine.Object.FindObjectOfType<ArenaTopDisplay>().GetComponentsInChildren<UILabel>(true), l => l.name == "_arenaPointLabel").text;
            Assert.True(Player.RunUntil(() => pointsLeft() == "2", 150));

            Dalnomex.Api.ArenaStartResponseDto started = null;
            var start = new Network.ArenaStartConnection("200000001", "DECK1", dto => (started = dto) != null);
            Assert.True(Player.RunUntil(() => !start.keepWaiting, 300) && start.IsSuccess);
            Assert.Equal(1, DalnomexDataManager.GetUser().bpCount);
            lock (server.State) Assert.Equal(started.token, (string)server.State.Data["account"]["arena_token"]);

            var end = new Network.ArenaEndConnection("WIN", started.token, started.rival_id, dto => dto != null, key => key);
            Assert.True(Player.RunUntil(() => !end.keepWaiting, 300) && end.IsSuccess);
            Assert.Equal(1, end.responseDto.user.grade.after.point);
            lock (server.State) Assert.Null(server.State.Data["account"]["arena_token"]);

            // To the rival list and back: the arena's top asks again.
            home.SwitchDisplayBlack(HomeSceneManager.DisplayState.ARENA_RIVAL);
            Assert.True(Player.RunUntil(() => home.currentState == HomeSceneManager.DisplayState.ARENA_RIVAL, 300));
            Player.RunUntil(() => false, 30);
            home.SwitchDisplayBlack(HomeSceneManager.DisplayState.ARENA);
            Assert.True(Player.RunUntil(() => home.currentState == HomeSceneManager.DisplayState.ARENA, 300));
            Assert.True(Player.RunUntil(() => pointsLeft() == "1", 150));
        }
        finally
        {
            StartTests.Stop(server);
        }
    }
}
