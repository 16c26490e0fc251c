using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Dalnomex.Api;
using Network;
using UnityEngine;
using Xunit;

/// <summary>
/// The title's master sync (TitleConnection) against the server stand-in: each table is asked for with the hash of the
/// copy cached on the device; a table whose hash the server still has is taken from the cache, a changed one is replaced.
/// </summary>
[Collection("engine")]
public class TitleSyncTests
{
    static void Sync()
    {
        var connection = new TitleConnection();
        connection.Execute();
        for (int i = 0; i < 1500 && connection.keepWaiting; i++)
        {
            EngineLoop.RunFrame(1f / 30f);
            Thread.Sleep(5);
        }
        Assert.True(connection.IsSuccess);
    }

    // The tables are written to the cache on pool threads: waits until a table is there with its hash.
    static T Cached<T>() where T : ResponseMasterDtoBase, new()
    {
        for (int i = 0; i < 200 && string.IsNullOrEmpty(DalnomexDataManager.LoadMasterData<T>().hash); i++) Thread.Sleep(10);
        return DalnomexDataManager.LoadMasterData<T>();
    }

    [Fact]
    public void SecondSyncKeepsTheCachedTablesAndTakesTheChangedOnes()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        EngineHost.RunFolder = Path.Combine(Path.GetTempPath(), "title-sync-" + Guid.NewGuid().ToString("N"));
        var server = new GameServer.Server(port, EngineHost.RunFolder).Start();
        try
        {
            Environment.SetEnvironmentVariable("GAME_API_HOST", "http://127.0.0.1:" + port);
            Sync();
            Assert.Equal("Player", DalnomexDataManager.GetUser().name);
            Assert.Equal(60, DalnomexDataManager.GetMaster().GetRankMaster(5).maxStamina);

            // The device's copy of the card table is marked; the server changes its rank table.
            var cards = Cached<CardMasterResponseDto>();
            cards.data[0].name = "cached";
            TalsaRa.LocalSaveManager.Save(DalnomexDataManager.MASTER_FILE_PATH[typeof(CardMasterResponseDto)], cards);
            lock (server.State) server.State.Data["master"]["rank"][4]["max_stamina"] = 99;
            Sync();

            Assert.Equal("cached", DalnomexDataManager.GetMaster().GetCardInfo(cards.data[0].card_id).name);
            Assert.Equal(99, DalnomexDataManager.GetMaster().GetRankMaster(5).maxStamina);
        }
        finally
        {
            server.Stop();
            Environment.SetEnvironmentVariable("GAME_API_HOST", "http://127.0.0.1:9/");
        }
    }
}
