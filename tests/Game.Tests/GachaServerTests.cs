using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Home;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class GachaServerTests
{
    // From my page through the gacha screen's own connections: the list shows the quartz and ticket gachas drawable; ten
    // draws (500 quartz) give ten new cards and take the quartz; a ticket draw uses the ticket; then the list marks the
    // slots the user can no longer pay (the screen offers the quartz shop instead of a draw).
    [Fact]
    public void DrawsSpendQuartzAndTicketsAndGiveCards()
    {
        var server = StartTests.StartToNotices(out var home);
        try
        {
            StartTests.CloseNotices(home);
            Assert.Equal(1500, DalnomexDataManager.GetUser().quartzInfo.earned);
            Assert.Equal(6, DalnomexDataManager.GetUser().GetUserCards().Count);

            // GachaDisplay._UpdateUserGachaInfo: the series on sale, known to the master.
            Home.Gacha.GachaDataHelper helper = null;
            Func<Network.GachaListConnection> list = () => new Network.GachaListConnection(dto =>
            {
                var info = new Network.UserGachaListInfo(dto);
                helper = new Home.Gacha.GachaDataHelper(info, Home.Gacha.GachaDataHelper.SelectedType.NORMAL);
                return DalnomexDataManager.GetMaster().CheckGachaSeriesKeys(info.GetAllGachaSeriesId());
            });
            var listed = list();
            Assert.True(Player.RunUntil(() => !listed.keepWaiting, 300) && listed.IsSuccess);
            var ten = helper.GetNormalSlotStatus("gacha_normal_10", 10);
            Assert.Equal(500, ten.price);
            Assert.Equal(GameEnum.GachaErrCode.NONE, ten.errCode);

            // GachaDrawController._GachaDrawExec: ten draws.
            Network.UserGachaResultInfo result = null;
            var draw = new Network.GachaDrawConnection(ten.gachaSeriesId, ten.gachaId, ten.drawCount, (dto, mission, get) => (result = new Network.UserGachaResultInfo(dto)) != null);
            Assert.True(Player.RunUntil(() => !draw.keepWaiting, 300) && draw.IsSuccess);
            Assert.Equal(10, result.cards.Count);
            Assert.Equal(1000, DalnomexDataManager.GetUser().quartzInfo.earned);
            Assert.Equal(16, DalnomexDataManager.GetUser().GetUserCards().Count);
            Assert.Equal(ten.gachaId, result.nextGacha.gachaId);

            // The ticket gacha: the one ticket is used, and the next draw is marked unpayable.
            helper.SetGachaSeries("gacha_series_ticket");
            var ticket = helper.GetNormalSlotStatus("gacha_ticket_1", 1);
            var ticketDraw = new Network.GachaDrawConnection(ticket.gachaSeriesId, ticket.gachaId, 1, (dto, mission, get) => (result = new Network.UserGachaResultInfo(dto)) != null);
            Assert.True(Player.RunUntil(() => !ticketDraw.keepWaiting, 300) && ticketDraw.IsSuccess);
            Assert.Single(result.cards);
            Assert.Null(DalnomexDataManager.GetUser().GetUserItem("item_gacha_ticket_01"));
            Assert.Equal(GameEnum.GachaErrCode.ITEM_INSUFFICIENT, result.nextGacha.errCode);

            // Two more ten draws spend the rest: the list then asks the quartz shop for both quartz slots.
            for (int i = 0; i < 2; i++)
            {
                var more = new Network.GachaDrawConnection(ten.gachaSeriesId, ten.gachaId, 10, (dto, mission, get) => dto != null);
                Assert.True(Player.RunUntil(() => !more.keepWaiting, 300) && more.IsSuccess);
            }
            Assert.Equal(0, DalnomexDataManager.GetUser().quartzInfo.all);
            listed = list();
            Assert.True(Player.RunUntil(() => !listed.keepWaiting, 300) && listed.IsSuccess);
            Assert.Equal(GameEnum.GachaErrCode.QUARTZ_INSUFFICIENT, helper.GetNormalSlotStatus("gacha_normal_1", 1).errCode);
            Assert.Equal(37, DalnomexDataManager.GetUser().GetUserCards().Count);

            // An event's box gacha (BoxGachaDisplay): ten draws empty the first box (10 medals); its prizes reach the user
            // (100 quartz, 5000 luna); then the next box opens.
            Dalnomex.Api.BoxgachaGetResponseDto box = null;
            var boxDraw = new Network.BoxgachaDrawConnection("box_gacha_event_01_1", 10, "box_gacha_event_01", (dto, get) => (box = get) != null && dto.is_empty && dto.is_next);
            Assert.True(Player.RunUntil(() => !boxDraw.keepWaiting, 300) && boxDraw.IsSuccess);
            var boxInfo = new Network.UserBoxgachaInfo(box);
            Assert.True(boxInfo.isEmpty && boxInfo.canSkip);
            Assert.Equal(20, boxInfo.exchangePossesionCount);
            Assert.Equal(100, DalnomexDataManager.GetUser().quartzInfo.all);
            Assert.Equal(17000, DalnomexDataManager.GetUser().luna);
            var proceed = new Network.BoxgachaProceedConnection(boxInfo.boxGachaId, "box_gacha_event_01", (dto, get) => (box = get) != null);
            Assert.True(Player.RunUntil(() => !proceed.keepWaiting, 300) && proceed.IsSuccess);
            Assert.Equal("box_gacha_event_01_2", new Network.UserBoxgachaInfo(box).boxGachaId);
        }
        finally
        {
            StartTests.Stop(server);
        }
    }
}
