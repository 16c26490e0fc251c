using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using Network;
using Xunit;

[Collection("engine")]
public class HomeMypageGachaAndFriendTests
{
    private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

    private static object Call(object target, string method, params object[] args)
    {
        return target.GetType().GetMethod(method, Private).Invoke(target, args);
    }

    // My page: the mission badge counts cleared daily, battle and other missions, not received ones or story ones.
    [Fact]
    public void MypageMissionBadgeCountsClearedBasicMissions()
    {
        var dto = new Dalnomex.Api.MissionListResponseDto
        {
            missions = new[]
            {
                new Dalnomex.Api.MissionListMissionsResponseData { category = "DAILY", list = new[] { Mission("cleared"), Mission("received"), Mission("cleared") } },
                new Dalnomex.Api.MissionListMissionsResponseData { category = "BATTLE", list = new[] { Mission("cleared"), Mission("open") } },
                new Dalnomex.Api.MissionListMissionsResponseData { category = "OTHER", list = new[] { Mission("cleared") } },
                new Dalnomex.Api.MissionListMissionsResponseData { category = "STORY", list = new[] { Mission("cleared") } },
            },
        };
        var ui = RuntimeHelpers.GetUninitializedObject(typeof(Home.Mypage.MypageUIController));

        Assert.Equal(4, Call(ui, "CalcRecievableNum", new MissionListInfo(dto)));
        Assert.Equal(0, Call(ui, "CalcRecievableNum", new MissionListInfo(null)));
    }

    private static Dalnomex.Api.MissionListMissionsListResponseData Mission(string status)
    {
        return new Dalnomex.Api.MissionListMissionsListResponseData { mission_id = status, status = status };
    }

    // Gacha: a ticket leads to the first normal series whose slot is paid with that item; an unused item leads nowhere.
    [Fact]
    public void GachaTicketLeadsToTheSeriesThatSpendsIt()
    {
        var dto = new Dalnomex.Api.GachaListResponseDto
        {
            normal = new[]
            {
                Series("s1", "quartz-only", null),
                Series("s2", "t1", "ticket"),
            },
        };
        var helper = new Home.Gacha.GachaDataHelper(new UserGachaListInfo(dto), Home.Gacha.GachaDataHelper.SelectedType.ARENA);

        Assert.Equal("s2", helper.GetNomalGachaIdByItemId("ticket"));
        Assert.Equal(string.Empty, helper.GetNomalGachaIdByItemId("other"));
    }

    private static Dalnomex.Api.GachaListNormalResponseData Series(string id, string gachaId, string itemId)
    {
        var consumptions = new Dalnomex.Api.ConsumptionDto();
        if (itemId != null) consumptions.item = new[] { new Dalnomex.Api.ConsumptionItemResponseData { item_id = itemId, quantity = 1 } };
        else consumptions.quartz = new[] { new Dalnomex.Api.ConsumptionQuartzResponseData { quantity = 300 } };
        return new Dalnomex.Api.GachaListNormalResponseData
        {
            gacha_series_id = id,
            gachas = new[] { new Dalnomex.Api.GachaListNormalGachasResponseData { gacha_id = gachaId, consumptions = consumptions } },
        };
    }

    // Gacha rates: a tier's rate is read with the server's decimal point on a device whose locale writes a decimal comma.
    [Fact]
    public void GachaRateReadsTheServersDecimalPointOnACommaLocale()
    {
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            var rate = new GachaAppearanceCardRateInfo(new Dalnomex.Api.GachaAppearanceRateAppearanceRateRarity1ResponseData { probability = "2.5" });
            Assert.Equal(2.5f, rate.probability);
        }
        finally
        {
            System.Globalization.CultureInfo.CurrentCulture = culture;
        }
    }

    // Gacha animation: the show for a multi-card draw grows with the number of cards; a single card keeps the short time.
    [Fact]
    public void GachaAnimationTimeGrowsWithTheCardCount()
    {
        var display = RuntimeHelpers.GetUninitializedObject(typeof(Home.GachaAnimation.GachaAnimationDisplay));

        Assert.Equal(1.0f, (float)Call(display, "_GetMultipleAnimationTime", 1));
        Assert.Equal(4.5f, (float)Call(display, "_GetMultipleAnimationTime", 2));
        Assert.True((float)Call(display, "_GetMultipleAnimationTime", 10) > (float)Call(display, "_GetMultipleAnimationTime", 5));
    }

    // End content: every listed content counts as a door to challenge, locked or not; with no top data there are none.
    [Fact]
    public void EndContentCountsEveryListedDoor()
    {
        var data = DalnomexDataManager.GetEndContentData();
        try
        {
            data.UpdateInfo((Dalnomex.Api.EcTopResponseDto)null); // a job test run before may have left its top data
            Assert.Equal(0, Home.EndContent.EndContentHelper.GetEnableChallengeECCount());
            data.UpdateInfo(new Dalnomex.Api.EcTopResponseDto
            {
                details = new[]
                {
                    new Dalnomex.Api.EcTopDetailsResponseData { ec_id = "a", unlock = true },
                    new Dalnomex.Api.EcTopDetailsResponseData { ec_id = "b", unlock = false },
                },
            });
            Assert.Equal(2, Home.EndContent.EndContentHelper.GetEnableChallengeECCount());
        }
        finally
        {
            data.UpdateInfo((Dalnomex.Api.EcTopResponseDto)null);
        }
    }

    // Friends: each friend status shows its own icon on the list cell; an unrelated user shows none.
    [Fact]
    public void FriendCellShowsTheIconOfTheStatus()
    {
        var cell = RuntimeHelpers.GetUninitializedObject(typeof(Home.Friend.FriendListRealCellBase));

        Assert.Equal("ico_friend", Call(cell, "FindFriendStatusImgName", GameEnum.FriendStatus.FRIEND));
        Assert.Equal("ico_follower", Call(cell, "FindFriendStatusImgName", GameEnum.FriendStatus.FOLLOWER));
        Assert.Equal(string.Empty, Call(cell, "FindFriendStatusImgName", GameEnum.FriendStatus.UNRELATED));
    }

    // Profile: another player's profile counts as followed when the player follows them or they are friends, not when they only follow back.
    [Fact]
    public void OtherProfileIsFollowedOnlyWhenThePlayerFollows()
    {
        var window = RuntimeHelpers.GetUninitializedObject(typeof(Home.Profile.OtherProfileWindow));

        Assert.True((bool)Call(window, "_IsFollowStatus", GameEnum.FriendStatus.FOLLOW));
        Assert.True((bool)Call(window, "_IsFollowStatus", GameEnum.FriendStatus.FRIEND));
        Assert.False((bool)Call(window, "_IsFollowStatus", GameEnum.FriendStatus.FOLLOWER));
        Assert.False((bool)Call(window, "_IsFollowStatus", GameEnum.FriendStatus.UNRELATED));
    }

    // Login bonus: the bonus plays while some bonus has not been played yet, and not once all have been or none exist.
    [Fact]
    public void LoginBonusPlaysOnlyWhileABonusIsUnplayed()
    {
        var type = typeof(Home.Loginbonus.LoginbonusContainer);
        var container = (Home.Loginbonus.LoginbonusContainer)RuntimeHelpers.GetUninitializedObject(type);
        var paramType = type.GetNestedType("LoginbonusParam", BindingFlags.NonPublic);
        var field = type.GetField("_loginbonusParams", Private);
        var dict = (IDictionary)Activator.CreateInstance(field.FieldType);
        var normal = Activator.CreateInstance(paramType, true);
        var beginner = Activator.CreateInstance(paramType, true);
        var played = paramType.GetProperty("isPlayedLoginBonus");
        played.SetValue(normal, true);
        dict.Add(GameEnum.LoginBonusType.NORMAL, normal);
        dict.Add(GameEnum.LoginBonusType.BEGINNER, beginner);

        field.SetValue(container, Activator.CreateInstance(field.FieldType));
        Assert.False(container.CanPlayLoginbonus);
        field.SetValue(container, dict);
        Assert.True(container.CanPlayLoginbonus);
        played.SetValue(beginner, true);
        Assert.False(container.CanPlayLoginbonus);
    }

    // Item catalogue: the catalogue counts the regular items it holds and is empty without any.
    [Fact]
    public void ItemCatalogueCountsRegularItems()
    {
        var controller = (Home.ItemCatalog.ItemListController)RuntimeHelpers.GetUninitializedObject(typeof(Home.ItemCatalog.ItemListController));
        var field = typeof(Home.ItemCatalog.ItemListController).GetField("_itemListInfo", Private);

        Assert.False(controller.HasItemList);
        Assert.Equal(0, controller.ItemListCount);
        field.SetValue(controller, new UserItemListInfo(new Dalnomex.Api.ItemListResponseDto
        {
            list = new[] { new Dalnomex.Api.ItemListListResponseData { item_id = "a", quantity = 2 }, new Dalnomex.Api.ItemListListResponseData { item_id = "b", quantity = 1 } },
        }));
        Assert.True(controller.HasItemList);
        Assert.Equal(2, controller.ItemListCount);
        field.SetValue(controller, new UserItemListInfo());
        Assert.False(controller.HasItemList);
    }

    // My page's lines: a new line over one still up keeps the window shown, and the earlier line's timer does not hide
    // the new one.
    [Fact]
    public void MypageMessageReplacedByANewOneStaysShown()
    {
        var window = UnityEngine.EngineHost.CreateSceneObject("message", typeof(UISprite), typeof(MypageMessageWindow)).GetComponent<MypageMessageWindow>();
        var sprite = window.GetComponent<UISprite>();
        var label = (UILabel)typeof(MypageMessageWindow).GetField("_myLabel", Private).GetValue(window);
        UnityEngine.EngineLoop.RunFrame(0.1f);
        window.StartMessage("Hello", 1f);
        window.SetActive(true);
        UnityEngine.EngineLoop.RunFrame(0.1f);

        window.StartMessage("Bye", 5f);
        Assert.Equal(1f, sprite.alpha);
        Assert.Equal("B", label.text);
        for (int i = 0; i < 15; i++) UnityEngine.EngineLoop.RunFrame(0.1f);
        Assert.Equal("Bye", label.text);
        Assert.Equal(1f, sprite.alpha);
        UnityEngine.Object.Destroy(window.gameObject);
    }

    // My page's banners: a cell turned to a banner with no action runs none, not the action of the banner it showed before.
    [Fact]
    public void RecycledBannerCellRunsOnlyItsOwnBannersAction()
    {
        var banner = UnityEngine.EngineHost.CreateSceneObject("banner", typeof(Banner)).GetComponent<Banner>();
        var clicked = new System.Collections.Generic.List<int>();
        banner.SetParam(0, null, 640, 200, i => clicked.Add(i));
        banner.SetParam(1, null, 640, 200);

        ((Action)typeof(DalnomexButtonBase).GetField("_onClick", Private).GetValue(banner))?.Invoke();
        Assert.Empty(clicked);
        banner.SetParam(2, null, 640, 200, i => clicked.Add(i));
        ((Action)typeof(DalnomexButtonBase).GetField("_onClick", Private).GetValue(banner))?.Invoke();
        Assert.Equal(new[] { 2 }, clicked);
        UnityEngine.Object.Destroy(banner.gameObject);
    }
}
