/*
 * Checks single home-screen rules without the screens running: each test builds models from API
 * response shapes and calls the helper or cell that applies the rule. Where the rule sits in a
 * private member of a component, the test sets the component's fields and calls the method by
 * reflection. The event test changes the shared DalnomexDataManager instance and resets its list
 * in finally, so other tests do not see it.
 */
using System.Collections.Generic;
using System.Reflection;
using Home;
using Home.GiftBox;
using Home.Training;
using Network;
using Xunit;

[Collection("engine")]
public class HomeScreenRuleTests
{
    // Abilities: filtered-out rarities and parameters are dropped, the rest sorted by level (DESC first).
    [Fact]
    public void AbilityListDropsFilteredRaritiesAndSortsByLevel()
    {
        // low is R at level 3 and high is SR at level 9. The N ability at 20 is dropped for its
        // rarity and the SR one at 15 for its SPEED effect, though both outrank the rest by level.
        var low = Ability("a", GameEnum.AbilityRarity.R, 3, "ATTACK");
        var high = Ability("b", GameEnum.AbilityRarity.SR, 9, "ATTACK");
        var excludedRarity = Ability("c", GameEnum.AbilityRarity.N, 20, "ATTACK");
        var excludedParam = Ability("d", GameEnum.AbilityRarity.SR, 15, "SPEED");
        var param = new AbilitySortParameter { sortType = AbilitySortParameter.SortType.LV };
        param.SetRarityFilter(new List<GameEnum.AbilityRarity> { GameEnum.AbilityRarity.N });
        param.SetParameterFilter(new List<GameEnum.Parameter> { GameEnum.Parameter.SPEED });

        var result = AbilityHelper.FilterAndSortAbilities(new List<UserAbilityInfo> { low, excludedRarity, high, excludedParam }, param);

        // The rest come back highest level first, 9 then 3, and the SR list holds only high.
        Assert.Equal(new[] { high, low }, result);
        Assert.Equal(new[] { high }, AbilityHelper.GetSpecifiedRareList(result, GameEnum.AbilityRarity.SR));
    }

    // Gift box: the chosen rarity flags become the rarity numbers / names sent with the list request.
    [Fact]
    public void GiftSortOptionTurnsSelectedRaritiesIntoTheRequestLists()
    {
        var option = new GiftSortOption(GameEnum.GiftSortType.NEW, GameEnum.GiftType.ALL);
        // Flags RARE1 | RARE3 become the numbers 1 and 3, and N | SR become the names N and SR.
        option.cardRarities = GiftSortOption.CardRarity.RARE1 | GiftSortOption.CardRarity.RARE3;
        option.abilityRarities = GiftSortOption.AbilityRarity.N | GiftSortOption.AbilityRarity.SR;

        Assert.Equal(new List<int> { 1, 3 }, option.ConvertCardRaritiesToList());
        Assert.Equal(new[] { "N", "SR" }, option.ConvertAbilityRaritiesToList());
        // No flag set gives null, not an empty list.
        option.cardRarities = 0;
        Assert.Null(option.ConvertCardRaritiesToList());
    }

    // Training: ids map to their menus, unknown ids to NONE; a training missing from the menu list has no time left.
    [Fact]
    public void TrainingIdsMapToMenusAndUnknownTrainingHasNoTimeLeft()
    {
        // TrainindIDConvertType maps training id 4 to KENDO, and id 9, which has no menu, to NONE.
        Assert.Equal(TrainingDefine.TrainingMenu.KENDO, TrainingHelper.TrainindIDConvertType("4"));
        Assert.Equal(TrainingDefine.TrainingMenu.NONE, TrainingHelper.TrainindIDConvertType("9"));
        var user = new TrainingUserInfo(new Dalnomex.Api.UserTrainingTrainingResponseData { training_id = "2", time = new Dalnomex.Api.UserTrainingTrainingTimeResponseData() });
        var menus = new List<TrainingMenuInfo> { new TrainingMenuInfo(new Dalnomex.Api.TrainingListTrainingsResponseData { training_id = "1" }) };
        // The user is training id 2 while the menu list holds only id 1, so no time is left: 0.
        Assert.Equal(0UL, TrainingHelper.GetRemaindTime(menus, user));
    }

    // Tower rewards: each started row of five reward icons adds a row to the cell, so 7 rewards take two rows.
    [Fact]
    public void TowerRewardCellGrowsByWholeRowsOfFive()
    {
        // 7 rewards fill one row of five and start a second: 87 plus 105 per row gives 87 + 210 =
        // 297.
        var items = new Dalnomex.Api.RewardTrainingItemResponseData[7];
        for (int i = 0; i < items.Length; i++) items[i] = new Dalnomex.Api.RewardTrainingItemResponseData { item_id = "i" + i, quantity = 1 };
        var dto = new Dalnomex.Api.RewardDto { training = new Dalnomex.Api.RewardTrainingResponseData { item = items } };

        var cell = new Home.Tower.TowerRewardVirtualCell(0, new TowerRankRewardInfo("1-10", dto));

        Assert.Equal(7, cell.Rewards.Count);
        Assert.Equal(87f + 2 * 105f, cell.CellSize.y);
    }

    // Exchange: the scarcest material sets how many trades can be made, and a daily limit caps it further.
    [Fact]
    public void ExchangeMaxCountIsSetByTheScarcestMaterialAndTheDailyLimit()
    {
        // m1 needs 10 from a stock of 25, allowing 2 trades, and m2 needs 10 from 50, allowing 5,
        // so the scarcer gives 2. A stock and monthly_stock of -1 cap nothing here, nor does a
        // daily_stock of -1, while a daily_stock of 1 cuts the count to 1.
        Assert.Equal(2, ExchangeCell(-1).exchangeMaxCount);
        Assert.Equal(1, ExchangeCell(1).exchangeMaxCount);
    }

    private static ExchangeItemListVirtualCell ExchangeCell(int dailyStock)
    {
        var list = new ExchangeListInfo(new Dalnomex.Api.ExchangeGetItemListListResponseData
        {
            exchange_item_id = "x", stock = -1, monthly_stock = -1, daily_stock = dailyStock,
            materials = new[]
            {
                new Dalnomex.Api.ExchangeGetItemListListMaterialsResponseData { exchange_material_id = "m1", quantity = 10, stock = 25 },
                new Dalnomex.Api.ExchangeGetItemListListMaterialsResponseData { exchange_material_id = "m2", quantity = 10, stock = 50 },
            },
        });
        var item = new ExchangeItemsInfo(new Dalnomex.Api.ExchangeExchangeItemsResponseData
        {
            exchange_item_id = "x", reward = new Dalnomex.Api.RewardDto { normal = new Dalnomex.Api.RewardNormalResponseData() },
        });
        return new ExchangeItemListVirtualCell(0, list, item, "e", GameEnum.ExchangeType.ITEM);
    }

    // Decks: a card already set as a main or a sub cannot be set again; a new card may go to an empty slot.
    [Fact]
    public void DeckRefusesACardThatIsAlreadyInTheDeck()
    {
        // The deck starts from a null DECK1 response, with the cast picking that constructor;
        // member 0 is given main a and sub b.
        var deck = new Home.Card.ChangeCardDeckDto(GameEnum.DeckType.DECK1, new UserDeckInfo((Dalnomex.Api.UserDeckDeckDECK1ResponseData)null));
        deck.GetMember(0).main = Card("a");
        deck.GetMember(0).sub.Add(Card("b"));

        // Each Card call makes a new object, so a and b are matched on the card data, not by
        // reference: a is refused as a main, b as a sub, and the new c is accepted in slot 2.
        Assert.Equal(Home.Card.ValidationError.DECK_MAIN, Home.Card.DeckHelper.SetDeckValidation(deck, 1, Card("a"), false).error);
        Assert.Equal(Home.Card.ValidationError.DECK_SUB, Home.Card.DeckHelper.SetDeckValidation(deck, 1, Card("b"), false).error);
        Assert.True(Home.Card.DeckHelper.SetDeckValidation(deck, 2, Card("c"), false).result);
    }

    private static UserCardInfo Card(string id)
    {
        return new UserCardInfo(new Dalnomex.Api.ArenaEndRivalCardMainResponseData { user_card_id = id, card_id = "c" + id });
    }

    // Quest drops: a stage dropping more than four kinds of reward takes a double-height cell.
    [Fact]
    public void QuestDropCellIsDoubleHeightForMoreThanFourRewards()
    {
        // 5 kinds of reward give a cell 328 high, 4 kinds one 208 high.
        Assert.Equal(5, DropCell(5).dropInfo.rewardCount);
        Assert.Equal(328f, DropCell(5).CellSize.y);
        Assert.Equal(208f, DropCell(4).CellSize.y);
    }

    private static Home.Quest.QuestStageDropVirtualCell DropCell(int kinds)
    {
        var materials = new Dalnomex.Api.RewardNormalExchangeMaterialResponseData[kinds];
        for (int i = 0; i < kinds; i++) materials[i] = new Dalnomex.Api.RewardNormalExchangeMaterialResponseData { exchange_material_id = "m" + i };
        var dto = new Dalnomex.Api.QuestGetDropRewardsListListResponseData
        {
            stage_id = "s",
            drop_rewards = new Dalnomex.Api.RewardDto { normal = new Dalnomex.Api.RewardNormalResponseData { exchange_material = materials } },
        };
        return new Home.Quest.QuestStageDropVirtualCell(0, new QuestStageDropInfo(dto));
    }

    // Missions: the badge on a category tab counts its missions that are cleared but not yet received.
    [Fact]
    public void MissionTabCountsClearedMissionsOfItsCategory()
    {
        // DAILY has two cleared missions among four, so its badge is 2. mission_id repeats the
        // status, yet both cleared ones count, and a category with no missions gives 0.
        var dto = new Dalnomex.Api.MissionListResponseDto
        {
            missions = new[]
            {
                new Dalnomex.Api.MissionListMissionsResponseData { category = "DAILY", list = new[] { Mission("cleared"), Mission("received"), Mission("cleared"), Mission("open") } },
                new Dalnomex.Api.MissionListMissionsResponseData { category = "BATTLE", list = new[] { Mission("cleared") } },
            },
        };
        var display = new UnityEngine.GameObject("mission").AddComponent<Home.Mission.MissionDisplay>();
        // missionList is private, so the parsed list is set on the component by reflection, and
        // the counting method is called the same way.
        typeof(Home.Mission.MissionDisplay).GetField("missionList", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(display, new MissionListInfo(dto));
        var count = typeof(Home.Mission.MissionDisplay).GetMethod("GetCategoryNotiNum", BindingFlags.Instance | BindingFlags.NonPublic);

        Assert.Equal(2, count.Invoke(display, new object[] { GameEnum.MissionCategory.DAILY }));
        Assert.Equal(1, count.Invoke(display, new object[] { GameEnum.MissionCategory.BATTLE }));
        Assert.Equal(0, count.Invoke(display, new object[] { GameEnum.MissionCategory.STORY }));
    }

    private static Dalnomex.Api.MissionListMissionsListResponseData Mission(string status)
    {
        return new Dalnomex.Api.MissionListMissionsListResponseData { mission_id = status, status = status };
    }

    // Events: an event can be entered only while it is listed and not yet closed.
    [Fact]
    public void EventIsEnabledOnlyUntilItCloses()
    {
        // far puts the open event's end and close far beyond the present, while the closed event's
        // term of 1 to 3 is long past.
        ulong far = ulong.MaxValue / 2;
        DalnomexDataManager.Instance.UpdateEventList(new Dalnomex.Api.EventListResponseDto
        {
            list = new[]
            {
                new Dalnomex.Api.EventListListResponseData { event_id = "open", term = new Dalnomex.Api.EventListListTermResponseData { start = 1, end = far, close = far } },
                new Dalnomex.Api.EventListListResponseData { event_id = "closed", term = new Dalnomex.Api.EventListListTermResponseData { start = 1, end = 2, close = 3 } },
            },
        });
        try
        {
            Assert.True(Home.Event.EventHelper.Enabled("open"));
            Assert.False(Home.Event.EventHelper.Enabled("closed"));
            Assert.False(Home.Event.EventHelper.Enabled("missing"));
            Assert.Equal(new[] { "open" }, Home.Event.EventHelper.GetActiveEvents().ConvertAll(e => e.eventId));
        }
        finally
        {
            // The list lives on the shared instance, so it is cleared even when an assertion
            // fails.
            DalnomexDataManager.Instance.UpdateEventList(null);
        }
    }

    // Dressing: the outfit counts as changed when a dress differs from the one worn on entry, not when the same set is worn.
    [Fact]
    public void DressingSeesAChangeOnlyWhenADressDiffers()
    {
        var model = new UnityEngine.GameObject("dressing").AddComponent<Home.Dressing.DressingModelController>();
        var type = typeof(Home.Dressing.DressingModelController);
        // The dresses worn on entry, a and b, go into the private set. The current dictionary is
        // stored by reference, so changing it afterwards changes what the model sees.
        type.GetField("_beforeDresses", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(model, new HashSet<string> { "a", "b" });
        var current = new Dictionary<GameEnum.DressType, string> { { GameEnum.DressType.HAIR, "a" }, { GameEnum.DressType.BODY, "b" } };
        type.GetField("_characterDresses", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(model, current);

        // The same ids a and b as on entry mean no change; BODY switched to c means a change.
        Assert.False(model.IsChangedDress());
        current[GameEnum.DressType.BODY] = "c";
        Assert.True(model.IsChangedDress());
    }

    private static UserAbilityInfo Ability(string id, GameEnum.AbilityRarity rarity, int level, string effect)
    {
        // Every ability gets weapon SWORD and one main effect named by the effect argument, with
        // value 10 and FIXED; that name is what the parameter filter matches, so SPEED is dropped
        // by the SPEED filter.
        return new UserAbilityInfo(id, rarity, level, GameEnum.WeaponType.SWORD, "r",
            new AbilityEffectInfo(effect, 10, "FIXED"), new List<AbilityEffectInfo>());
    }
}
