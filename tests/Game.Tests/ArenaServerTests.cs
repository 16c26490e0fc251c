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
        string run = Path.Combine(Path.GetTempPath(), "arena-test-" + Guid.NewGuid().ToString("N"));
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var server = new GameServer.Server(port, run).Start();
        try
        {
            Environment.SetEnvironmentVariable("GAME_API_HOST", "http://127.0.0.1:" + port);
            Environment.SetEnvironmentVariable("GAME_HTML_HOST", "http://127.0.0.1:" + port + "/page/");
            Environment.SetEnvironmentVariable("GAME_ASSET_HOST", "http://127.0.0.1:" + port + "/assets/");
            EngineLoop.Reset();
            EngineHost.RunFolder = run;
            StartTests.ForgetAssetSetup();
            Player.Start();
            Assert.True(Player.RunUntil(() => GameObject.Find("_backHitArea") != null && GameObject.Find("_backHitArea").GetComponent<Collider>().enabled, 150));
            Assert.True(UICamera.Tap(GameObject.Find("_backHitArea")));
            HomeSceneManager home = null;
            Assert.True(Player.RunUntil(() => (home = UnityEngine.Object.FindObjectOfType<HomeSceneManager>()) != null && home.currentState == HomeSceneManager.DisplayState.INFORMATION, 900));
            // From the notices (my page's models can't be left without their art) to the arena, as the footer's arena button switches.
            home.SwitchDisplayBlack(HomeSceneManager.DisplayState.ARENA);
            Assert.True(Player.RunUntil(() => home.currentState == HomeSceneManager.DisplayState.ARENA, 300));
            Func<string> pointsLeft = () => Array.Find(UnityEngine.Object.FindObjectOfType<ArenaTopDisplay>().GetComponentsInChildren<UILabel>(true), l => l.name == "_arenaPointLabel").text;
            Assert.True(Player.RunUntil(() => pointsLeft() == "30", 150));

            Dalnomex.Api.ArenaStartResponseDto started = null;
            var start = new Network.ArenaStartConnection("200000001", "DECK1", dto => (started = dto) != null);
            Assert.True(Player.RunUntil(() => !start.keepWaiting, 300) && start.IsSuccess);
            Assert.Equal(4, DalnomexDataManager.GetUser().bpCount);
            lock (server.State) Assert.Equal(started.token, (string)server.State.Data["account"]["arena_token"]);

            var end = new Network.ArenaEndConnection("WIN", started.token, started.rival_id, dto => dto != null, key => key);
            Assert.True(Player.RunUntil(() => !end.keepWaiting, 300) && end.IsSuccess);
            Assert.Equal(10, end.responseDto.user.grade.after.point);
            lock (server.State) Assert.Null(server.State.Data["account"]["arena_token"]);

            // To the rival list and back: the arena's top asks again.
            home.SwitchDisplayBlack(HomeSceneManager.DisplayState.ARENA_RIVAL);
            Assert.True(Player.RunUntil(() => home.currentState == HomeSceneManager.DisplayState.ARENA_RIVAL, 300));
            Player.RunUntil(() => false, 30);
            home.SwitchDisplayBlack(HomeSceneManager.DisplayState.ARENA);
            Assert.True(Player.RunUntil(() => home.currentState == HomeSceneManager.DisplayState.ARENA, 300));
            Assert.True(Player.RunUntil(() => pointsLeft() == "20", 150));
        }
        finally
        {
            server.Stop();
            EngineLoop.Reset();
            EngineHost.Platform = RuntimePlatform.LinuxPlayer;
            EngineHost.JavaClasses.Clear();
            EngineHost.SceneBuilder = null;
            EngineHost.PrefabBuilder = null;
            EngineHost.BlankBuilder = null;
            EngineHost.ResourcesFolder = null;
            Environment.SetEnvironmentVariable("GAME_API_HOST", "http://127.0.0.1:9/");
            StartTests.ForgetAssetSetup();
        }
    }
}
