using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Home;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class GiftServerTests
{
    // From my page to the gift box, then through the game's own connections: opening the three gifts (two and the login
    // bonus of today) empties the box (the count my page shows drops to 0), moves them to the history and gives their quartz
    // (100 + 50) and stamina drink; receiving the cleared missions' rewards gives the login mission's quartz (10); a stamina
    // recovery in the shop spends the master's price (50) and adds the stamina's max; a BP drink adds to the BP as counted;
    // an exchange spends its medals and gives its item.
    [Fact]
    public void GiftsMissionRewardsShopAndExchangeChangeWhatTheUserHas()
    {
        var server = StartTests.StartToNotices(out var home);
        try
        {
            StartTests.CloseNotices(home);
            Assert.Equal(1500, DalnomexDataManager.GetUser().quartzInfo.all);

            // The gift box's page (GiftBoxWindow._FetchGiftBoxList), its receive-all (GiftReceiveWindow), its history.
            home.SwitchDisplayBlack(HomeSceneManager.DisplayState.GIFT_BOX);
            Assert.True(Player.RunUntil(() => home.currentState == HomeSceneManager.DisplayState.GIFT_BOX, 300));
            Network.GiftSortListInfo box = null;
            var page = new Network.GiftSortListConnection(new Network.GiftSortListConnectionSetting(), dto => (box = new Network.GiftSortListInfo(dto)) != null);
            Assert.True(Player.RunUntil(() => !page.keepWaiting, 300) && page.IsSuccess);
            Assert.Equal(3, box.GiftBoxListCount);
            Assert.False(box.IsAllNotReceivable);
            Dalnomex.Api.GiftCountResponseDto left = null;
            Network.GiftOpenListInfo got = null;
            var ids = new List<string>();
            foreach (var gift in box.GiftInfoList) ids.Add(gift.giftId);
            var open = new Network.GiftOpenConnection(ids, (dto, dto2) => { left = dto2; got = new Network.GiftOpenListInfo(dto); return dto != null; });
            Assert.True(Player.RunUntil(() => !open.keepWaiting, 300) && open.IsSuccess);
            Assert.Equal(0, left.count);
            Assert.Equal(1650, DalnomexDataManager.GetUser().quartzInfo.all);
            Assert.Equal(4, DalnomexDataManager.GetUser().GetUserItem("item_stamina_01").quantity);
            // What was opened, from the second entry to the end (the quartz and the drink: two entries).
            Assert.Equal(2, got.GiftOpenListCount);
            Assert.Equal(new[] { got.GetGiftOpenedInfoByIndex(1) }, got.GetGiftOpenedInfoByRange(1, 2));
            Dalnomex.Api.GiftHistoryResponseDto history = null;
            var past = new Network.GiftHistoryConnection(10, 0, dto => (history = dto) != null);
            Assert.True(Player.RunUntil(() => !past.keepWaiting, 300) && past.IsSuccess);
            Assert.Equal(3, history.page.total);

            // The mission screen's receive-all (MissionDisplay): the cleared missions' rewards, then the login mission is received.
            var rewards = new Network.MissionProvideRewardsConnection(new List<string>(), dto => dto != null);
            Assert.True(Player.RunUntil(() => !rewards.keepWaiting, 300) && rewards.IsSuccess);
            Assert.Equal(1660, DalnomexDataManager.GetUser().quartzInfo.all);
            Assert.Equal(GameEnum.MissionStatus.received, rewards.missionListInfo.GetMission("mission_daily_login").status);

            // The stamina recovery window's OK (ShopRecoverEnergy.RecoverStamina) at the shop master's price.
            var shop = DalnomexDataManager.GetMaster().GetShopInfo(GameEnum.ShopType.RECOVER_STAMINA);
            var recover = new Network.ShopStaminaConnection(shop.price, dto => dto != null);
            Assert.True(Player.RunUntil(() => !recover.keepWaiting, 300) && recover.IsSuccess);
            Assert.Equal(1610, DalnomexDataManager.GetUser().quartzInfo.all);
            Assert.Equal(120, DalnomexDataManager.GetUser().lifeCount);

            // A BP drink (HealBPItemUse) on BP 2 stored two hours back: the 4 counted and the drink's 1 make 5.
            lock (server.State) { var bp = server.State.Data["user"]["base"]["bp"]; bp["current"] = 2; bp["last_recovered"] = (ulong)DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - 7260000; }
            var drink = new Network.ItemUseConnection("item_bp_01", 1, dto => dto != null);
            Assert.True(Player.RunUntil(() => !drink.keepWaiting, 300) && drink.IsSuccess);
            Assert.Equal(5, DalnomexDataManager.GetUser().bpCount);

            // The exchange's OK (ExchangeItemListRealCell): two stamina drinks for 2 x 10 medals of the 30 held; 3 of 5 left.
            List<Network.ExchangeListInfo> offers = null;
            var exchange = new Network.ExchangeExecuteConnection("exchange_0001", "exchange_item_0001", 2, (dto, dto2) => (offers = dto2.list.Select(i => new Network.ExchangeListInfo(i)).ToList()) != null && dto.success);
            Assert.True(Player.RunUntil(() => !exchange.keepWaiting, 300) && exchange.IsSuccess);
            Assert.Equal(7, DalnomexDataManager.GetUser().GetUserItem("item_stamina_01").quantity);
            Assert.Equal(3, offers[0].stock);
            Assert.Equal(10, offers[0].materials[0].stock);
        }
        finally
        {
            StartTests.Stop(server);
        }
    }
}
