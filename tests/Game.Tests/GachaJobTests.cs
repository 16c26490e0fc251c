/*
 * These tests drive the gacha family's screens through the running game against an in-process
 * server. Each test starts at the notices, closes them, taps through the screens with Step, and
 * checks the server's JSON data with Server. Step taps an object and taps it again while the
 * awaited condition is false. It returns once that condition holds and no home screen switch is
 * running. Button finds a numbered window button, and Card, Ability and Miyu look up records in
 * the server data. Every test stops the server in its finally block, so a failed assertion still
 * shuts it down.
 */
using System;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static StartTests;

// The gacha family's jobs (README "Jobs": gacha, cards, abilities, exchange, item catalogue, shop), each run in-process
// from the Player's start as StartTests runs the README's start, with the README's taps.
[Collection("engine")]
public class GachaJobTests
{
    // Gacha: one draw through the animation (touches) to the drawn card's result and back to the top; ten draws (the
    // animation skipped) to the result's list of ten; then too little quartz for ten: the code's way to the quartz shop,
    // where nothing is paid.
    [Fact]
    public void DrawOneAndTenThenTooLittleQuartzOpensTheQuartzShop()
    {
        var server = StartTests.StartToNotices(out var home);
        try
        {
            StartTests.CloseNotices(home);
            // The earned quartz is set under the same lock Server reads with, so the costs trace
            // as follows: one draw takes 1040 to 990, ten draws take 990 to 490, and 490 is then
            // 10 short of the next ten-draw's 500.
            lock (server.State) server.State.Data["user"]["quartz"]["earned"] = 1040;
            Step("gachaButton", "ContentView0/_gachaLeftBtn");
            Step("ContentView0/_gachaLeftBtn", "_drawCon/Root:DalnomexCommonWindowBase(Clone)");
            // Button 0 of the confirmation window that holds the consumption box draws one card;
            // the animation's touch area shows that the draw went through.
            Step(() => Button("_consumptionBox", 0), () => Find("GachaAnimationDisplay(Clone)/_touchArea") != null, 300, "draw one");
            string name = "GachaResultDisplay(Clone)/_cardContainer/CardDetailUIModule(Clone)/commonContainer/cardNameLabel";
            // Step keeps tapping the touch area while no card name is shown, which carries the
            // animation through to the result screen.
            Step(() => Find("GachaAnimationDisplay(Clone)/_touchArea"), () => new[] { "Miyu", "Shiori", "Sakura" }.Contains(Label(name)), 900, "the animation's touches");
            Assert.Contains(Label(name), new[] { "Miyu", "Shiori", "Sakura" });
            // One draw's 50 quartz is taken (1040 to 990), and the drawn card brings the user's
            // cards to seven.
            Assert.True(Server(server, d => (int)d["user"]["quartz"]["earned"] == 990 && ((JArray)d["user"]["cards"]).Count == 7));

            Step("_backButton/backButton", "ContentView0/_gachaRightBtn");
            Step("ContentView0/_gachaRightBtn", "_drawCon/Root:DalnomexCommonWindowBase(Clone)");
            // Button 0 here starts the ten-draw, and the skip button's presence shows that the
            // animation is running.
            Step(() => Button("_consumptionBox", 0), () => Find("_uiController/_skipButton") != null, 600, "draw ten");
            // The skip is tapped again until the result list holds ten active direct children; the
            // null-conditional makes the count null, so the condition stays false until the list
            // exists.
            Step(() => Find("_uiController/_skipButton"), () => Find("GachaResultDisplay(Clone)/_listContainer")?.transform.Cast<Transform>().Count(c => c.gameObject.activeSelf) == 10, 600, "skip");
            // 990 - 500 leaves 490 quartz, and the ten new cards make 7 + 10 = 17.
            Assert.True(Server(server, d => (int)d["user"]["quartz"]["earned"] == 490 && ((JArray)d["user"]["cards"]).Count == 17));

            // 490 quartz for a draw of 500: the confirmation shows what would be left, its button opens the quartz packs.
            Step("_backButton/backButton", "ContentView0/_gachaRightBtn");
            Step("ContentView0/_gachaRightBtn", "_drawCon/Root:DalnomexCommonWindowBase(Clone)");
            // If the full path finds no label, ?? falls back to the short name; -10 is 490 - 500.
            Assert.Equal("-10", Label("_consumptionBox/_after") ?? Label("_after"));
            // With too little quartz, the same button 0 opens the quartz shop's packs instead of
            // drawing.
            Step(() => Button("_consumptionBox", 0), () => Find("BuyQuartzCell(Clone)/TextAmount") != null, 300, "buy quartz");
            Assert.Equal("Quartz x60", Label("BuyQuartzCell(Clone)/TextAmount"));
            // The balance stays at 490, so opening the shop cost nothing.
            Assert.True(Server(server, d => (int)d["user"]["quartz"]["earned"] == 490));
        }
        finally
        {
            // Stop runs even when an assertion above has thrown.
            StartTests.Stop(server);
        }
    }

    // Cards: the list and a card's detail, where it is locked; the sell list refuses the locked card and sells another
    // for luna; enhance with an item, then with a card; limit break.
    [Fact]
    public void CardsLockSellEnhanceAndLimitBreak()
    {
        var server = StartTests.StartToNotices(out var home);
        try
        {
            StartTests.CloseNotices(home);
            Step("cardButton", "CardTopDisplay/list");
            // Opening the list waits for the fifth cell's thumbnail before it is tapped.
            Step("CardTopDisplay/list", "cellPrefab(Clone)#5/container/ThumbnailBase(Clone)");
            Step("cellPrefab(Clone)#5/container/ThumbnailBase(Clone)", "lockIconButton");
            Assert.Equal("Lv.2", Label("CardDetailUIModule(Clone)/paramContainer/overview/userCurrentLevel"));
            Tap("lockIconButton");
            // RunUntil polls the server until card uc0005 reads locked, giving up after 150
            // frames; the Assert fails if that never happens.
            Assert.True(Player.RunUntil(() => Server(server, d => (bool)Card(d, "uc0005")["locked"]), 150));

            Step("_backButton/backButton", "CardListDisplay(Clone)/haveMemberValue");
            Step("_backButton/backButton", "CardTopDisplay/sell");
            Step("CardTopDisplay/sell", "cellPrefab(Clone)#6/container/ThumbnailBase(Clone)");
            // UICamera.Tap returns false when the touch does not land, so this asserts that the
            // locked card can't be picked for selling.
            Assert.False(UICamera.Tap(Find("cellPrefab(Clone)#5/container/ThumbnailBase(Clone)")));
            Tap("cellPrefab(Clone)#6/container/ThumbnailBase(Clone)");
            // The sale's gain label shows 500 luna for the chosen card.
            Assert.Equal("500", Label("CardSellDisplay(Clone)/gainLunaLabel"));
            Step("sellButton", "_lunaButton");
            Tap("_lunaButton");
            Step(() => Button("_lunaButton", 1), () => Find("CardSellContent(Clone)") != null, 300, "luna");
            // The second button of the sell content confirms the sale; luna goes from 12000 to
            // 12500.
            Step(() => Button("CardSellContent(Clone)", 1), () => Server(server, d => (int)d["user"]["base"]["luna"] == 12500), 300, "sell");
            // Card returns null for an id that is no longer in the list, which shows that the sold
            // card left the data.
            Assert.True(Server(server, d => Card(d, "uc0004") == null));

            Step("_backButton/backButton", "CardTopDisplay/enhance");
            Step("CardTopDisplay/enhance", "cellPrefab(Clone)#1/container/ThumbnailBase(Clone)");
            Step("cellPrefab(Clone)#1/container/ThumbnailBase(Clone)", "itemCellPrefab(Clone)/rightButton");
            // The exp item's plus button is tapped until the gained exp reads 100.
            Step(() => Find("itemCellPrefab(Clone)/rightButton"), () => Label("uiController/gainExpLabel") == "100", 150, "an exp note");
            Step("enhanceButton", "Root:DalnomexCommonWindowBase(Clone)");
            // The ?. chain returns null while the window is missing, and Step taps nothing in that
            // case; the first window button confirms the enhance.
            Step(() => Find("Root:DalnomexCommonWindowBase(Clone)")?.GetComponentInChildren<DalnomexWindowButton>()?.gameObject, () => Find("CardEnhanceAnimationDisplay(Clone)/nextButton") != null, 600, "enhance with an item");
            // One exp item is used, leaving 9, and it raises the card to level 6.
            Assert.True(Server(server, d => (int)Card(d, "uc0001")["level"] == 6
                && (int)((JArray)d["user"]["items"]).Single(i => (string)i["item_id"] == "item_exp_01")["quantity"] == 9));
            Step("CardEnhanceAnimationDisplay(Clone)/nextButton", "memberTab/button");
            Step("memberTab/button", "cellPrefab(Clone)#4/container/ThumbnailBase(Clone)");
            // The material card is tapped until the selection count reads 1/10.
            Step(() => Find("cellPrefab(Clone)#4/container/ThumbnailBase(Clone)"), () => Label("uiController/selectCardNumLabel") == "1/10", 150, "a card");
            Step("enhanceButton", "Root:DalnomexCommonWindowBase(Clone)");
            Step(() => Find("Root:DalnomexCommonWindowBase(Clone)")?.GetComponentInChildren<DalnomexWindowButton>()?.gameObject, () => Find("CardEnhanceAnimationDisplay(Clone)/nextButton") != null, 600, "enhance with a card");
            // The level passes 6 and the material card uc0006 is consumed.
            Assert.True(Server(server, d => (int)Card(d, "uc0001")["level"] > 6 && Card(d, "uc0006") == null));

            Step("CardEnhanceAnimationDisplay(Clone)/nextButton", "memberTab/button");
            Step("_backButton/backButton", "CardTopDisplay/limitbreak");
            Step("CardTopDisplay/limitbreak", "cellPrefab(Clone)#1/container/ThumbnailBase(Clone)");
            Tap("cellPrefab(Clone)#1/container/ThumbnailBase(Clone)");
            // The limit break costs 5000 luna.
            Assert.Equal("5000", Label("limitBreakLuna"));
            // The limit break animation gets 600 frames to show its OK button.
            Step("limitBreakButton", "CardLimitBreakAnimationDisplay(Clone)/okButton", 600);
            Assert.Equal("50", Label("CardLimitBreakAnimationDisplay(Clone)/afterLebel"));
            // 12500 - 5000 leaves 7500 luna, and the card's phase rises from 0 to 1.
            Assert.True(Server(server, d => (int)Card(d, "uc0001")["phase"] == 1 && (int)d["user"]["base"]["luna"] == 7500));
        }
        finally
        {
            StartTests.Stop(server);
        }
    }

    // Abilities (Shiori, then Miyu, picked in the character select; a health slot with no health ability lists none; an attack ability set on Miyu, then all taken off;
    // enhance, sell, reset), then the medal exchange (one offer, and one the medals don't reach), the item catalogue and
    // the shop (stamina refused while full; card slots).
    [Fact]
    public void AbilitiesExchangeCatalogueAndShop()
    {
        var server = StartTests.StartToNotices(out var home);
        try
        {
            StartTests.CloseNotices(home);
            Step("cardButton", "CardTopDisplay/ability");
            Step("CardTopDisplay/ability", "_emptyIcons[0]");
            // The tips' close opens the character select (each cell with the character's six ability icons; the last, "???"
            // "Lv 0", a character not held, takes no touch).
            Step("_popupTutorialController/closeButton", "CharacterSelectCell(Clone)#2");
            // The fourth cell is a character the user doesn't hold, shown as "???".
            Assert.Equal("???", Label("CharacterSelectCell(Clone)#4/_nameJa"));
            // Tapping the cell of a character the user doesn't hold does not land.
            Assert.False(UICamera.Tap(Find("CharacterSelectCell(Clone)#4")));
            Step(() => Find("CharacterSelectCell(Clone)#2"), () => Label("_jaNameLabel") == "Shiori", 300, "Shiori");
            Step("_changeButton", "CharacterSelectCell(Clone)#1");
            Step(() => Find("CharacterSelectCell(Clone)#1"), () => Label("_jaNameLabel") == "Miyu", 300, "Miyu");
            Step("_emptyIcons[0]", "_abilitySetUpView/_stockLabel");
            // The stock label reads 0/100 for the health slot, which has no ability to list.
            Assert.Equal("0/100", Label("_abilitySetUpView/_stockLabel"));
            Step("_backButton/backButton", "_emptyIcons[2]");
            Step("_emptyIcons[2]", "_abilityListPrefab(Clone)#2");
            Step("_abilityListPrefab(Clone)#2", "_setupButton");
            // Setting the listed ability puts ua0001 in Miyu's second ability slot on the server.
            Step(() => Find("_setupButton"), () => Server(server, d => (string)Miyu(d)["abilities"]["ability2"] == "ua0001"), 300, "set");
            Step("_backButton/backButton", "_allUnsetButton");
            Step("_allUnsetButton", "Root:DalnomexCommonWindowBase(Clone)");
            // The second window button is the confirmation, and taking every ability off leaves
            // the slot as an empty string.
            Step(() => Find("Root:DalnomexCommonWindowBase(Clone)")?.GetComponentsInChildren<DalnomexWindowButton>().ElementAtOrDefault(1)?.gameObject,
                () => Server(server, d => (string)Miyu(d)["abilities"]["ability2"] == ""), 300, "all taken off");

            // Always-false condition, so this only runs 30 frames to let the screen settle.
            Player.RunUntil(() => false, 30);
            Step("_abilityTopView/_enhanceButton", "_abilityListPrefab(Clone)#1");
            Step("_abilityListPrefab(Clone)#1", "AbilityEnhanceContent(Clone)");
            // Enhancing ua0003 raises it to level 4.
            Step(() => Button("AbilityEnhanceContent(Clone)", 1), () => Server(server, d => (int)Ability(d, "ua0003")["level"] == 4), 300, "enhance");
            // The enhance costs 400 luna, taking 12000 to 11600.
            Assert.True(Server(server, d => (int)d["user"]["base"]["luna"] == 11600));

            Step(() => Button("AbilityEnhanceContent(Clone)", 0), () => Find("AbilityEnhanceContent(Clone)") == null, 300, "close");
            Step("_backButton/backButton", "_abilityTopView/_sellButton");
            Step("_abilityTopView/_sellButton", "_abilityListPrefab(Clone)#4");
            Tap("_abilityListPrefab(Clone)#4");
            Step("_abilitySellView/_sellButton", "Root:DalnomexCommonWindowBase(Clone)");
            Step(() => Find("Root:DalnomexCommonWindowBase(Clone)")?.GetComponentsInChildren<DalnomexWindowButton>().ElementAtOrDefault(1)?.gameObject,
                () => Server(server, d => Ability(d, "ua0004") == null), 300, "sell");
            // The sale adds 50 luna: 11600 + 50 = 11650.
            Assert.True(Server(server, d => (int)d["user"]["base"]["luna"] == 11650));

            Step(() => Find("Root:DalnomexCommonWindowBase(Clone)")?.GetComponentInChildren<DalnomexWindowButton>()?.gameObject, () => Find("Root:DalnomexCommonWindowBase(Clone)") == null, 300, "close");
            Step("_backButton/backButton", "_abilityTopView/_resetButton");
            Step("_abilityTopView/_resetButton", "_abilityListPrefab(Clone)#1");
            Step("_abilityListPrefab(Clone)#1", "AbilityResetContent(Clone)");
            Step(() => Button("AbilityResetContent(Clone)", 1), () => Find("AbilityResetConfirmContent(Clone)") != null, 300, "reset");
            // The reset returns ua0003 to level 1.
            Step(() => Button("AbilityResetConfirmContent(Clone)", 1), () => Server(server, d => (int)Ability(d, "ua0003")["level"] == 1), 300, "reset confirmed");
            // The reset uses one reset scroll, and one remains.
            Assert.True(Server(server, d => (int)((JArray)d["user"]["items"]).Single(i => (string)i["item_id"] == "item_ability_reset_01")["quantity"] == 1));

            // The exchange: 30 medals; a stamina drink for 10, the gacha ticket's 40 out of reach.
            Step(() => Find("Root:DalnomexCommonWindowBase(Clone)")?.GetComponentInChildren<DalnomexWindowButton>()?.gameObject, () => Find("Root:DalnomexCommonWindowBase(Clone)") == null, 300, "close");
            Step("menuButton", "exchangeButton");
            Step("exchangeButton", "ExchangeTopDisplay(Clone)/ticket");
            Step("ExchangeTopDisplay(Clone)/ticket", "_exchangeEventListPrefab(Clone)");
            Step("_exchangeEventListPrefab(Clone)", "_exchangeItemListPrefab(Clone)#2/_exchangeButton");
            // The material counter shows the 30 medals held.
            Assert.Equal("30", Label("_materialview/_possesssItems[0]/_valueLabel"));
            // The second offer's button refuses the touch, since 30 medals can't reach its price
            // of 40.
            Assert.False(UICamera.Tap(Find("_exchangeItemListPrefab(Clone)#2/_exchangeButton")));
            Step("_exchangeItemListPrefab(Clone)#1/_exchangeButton", "Root:DalnomexCommonWindowBase(Clone)");
            Step(() => Find("Root:DalnomexCommonWindowBase(Clone)")?.GetComponentsInChildren<DalnomexWindowButton>().ElementAtOrDefault(1)?.gameObject,
                () => Server(server, d => (int)d["exchange"]["materials"]["medal_01"] == 20), 300, "exchange");
            // The exchanged stamina drink brings the user's drinks to 4.
            Assert.True(Server(server, d => (int)((JArray)d["user"]["items"]).Single(i => (string)i["item_id"] == "item_stamina_01")["quantity"] == 4));

            // The item catalogue lists the items owned.
            Step(() => Find("ExchangeSuccessContent(Clone)")?.GetComponentInParent<DalnomexCommonWindowBase>()?.GetComponentInChildren<DalnomexWindowButton>()?.gameObject,
                () => Find("ExchangeSuccessContent(Clone)") == null, 300, "close");
            Step("menuButton", "itemButton");
            Step("itemButton", "itemListRealCellPrefab(Clone)#5/_nameLbl");
            // The catalogue lists the owned items in this order: key, drink, ..., reset scroll in
            // the fifth cell.
            Assert.Equal("Gate key", Label("itemListRealCellPrefab(Clone)#1/_nameLbl"));
            Assert.Equal("Stamina drink", Label("itemListRealCellPrefab(Clone)#2/_nameLbl"));
            Assert.Equal("4", Label("itemListRealCellPrefab(Clone)#2/_totalCountLbl"));
            Assert.Equal("Reset scroll", Label("itemListRealCellPrefab(Clone)#5/_nameLbl"));
            // All four drinks used (Max): the list no longer holds them.
            Step("itemListRealCellPrefab(Clone)#2/_useBtn", "_bulkButton");
            Tap("_bulkButton");
            // Once all four drinks are used, their row is gone and the exp note moves up into the
            // second cell.
            Step(() => Button("_bulkButton", 1), () => Label("itemListRealCellPrefab(Clone)#2/_nameLbl") == "Exp note", 300, "use all");
            Step(() => Find("Root:DalnomexCommonWindowBase(Clone)")?.GetComponentInChildren<DalnomexWindowButton>()?.gameObject, () => Find("Root:DalnomexCommonWindowBase(Clone)") == null, 300, "close");

            // The shop: ten card slots for 50 quartz.
            Step("menuButton", "shopButton");
            Step("shopButton", "_buttons[3]");
            // The second shop button is the stamina recovery, which the game refuses while stamina
            // is full.
            Step("_buttons[1]", "Root:DalnomexCommonWindowBase(Clone)");
            Assert.Equal("Already full.", Label("Root:DalnomexCommonWindowBase(Clone)/DalnomexCommonWindowBase(Clone)/WindowBase/WindowMessage"));
            Step(() => Find("Root:DalnomexCommonWindowBase(Clone)")?.GetComponentInChildren<DalnomexWindowButton>()?.gameObject, () => Find("Root:DalnomexCommonWindowBase(Clone)") == null, 300, "close");
            Step("_buttons[3]", "AddSlotContent(Clone)");
            // The slot purchase shows the card limit after buying: 100 + 10 = 110.
            Assert.Equal("110", Label("AddSlotContent(Clone)/_labelSlotAfter"));
            Step(() => Button("AddSlotContent(Clone)", 0), () => Server(server, d => (int)d["user"]["base"]["card_limit"] == 110), 300, "buy slots");
            // The ten slots cost 50 quartz: 1500 - 50 = 1450.
            Assert.True(Server(server, d => (int)d["user"]["quartz"]["earned"] == 1450));
        }
        finally
        {
            StartTests.Stop(server);
        }
    }

    /// <summary>
    /// FirstOrDefault gives null for a missing id, which is how the tests check that a sold or used
    /// card is gone; the cast throws if "cards" isn't an array.
    /// </summary>
    static JObject Card(JToken data, string id) =>
        ((JArray)data["user"]["cards"]).OfType<JObject>().FirstOrDefault(c => (string)c["user_card_id"] == id);

    /// <summary>
    /// Returns null when no ability has the id, for example after a sale.
    /// </summary>
    static JObject Ability(JToken data, string id) =>
        ((JArray)data["user"]["abilities"]).OfType<JObject>().FirstOrDefault(a => (string)a["user_ability_id"] == id);

    /// <summary>
    /// First throws if no character has the id "miy", so a missing Miyu fails the test at the
    /// lookup.
    /// </summary>
    static JObject Miyu(JToken data) =>
        ((JArray)data["user"]["characters"]).OfType<JObject>().First(c => (string)c["character_id"] == "miy");

    // The luna exchange, which the data gives no offers: the page still opens on the user's luna.
    [Fact]
    public void LunaExchangeWithNoOffersShowsTheUsersLuna()
    {
        var server = StartTests.StartToNotices(out var home);
        try
        {
            StartTests.CloseNotices(home);
            Step("menuButton", "exchangeButton");
            Step("exchangeButton", "ExchangeTopDisplay(Clone)/luna");
            // The luna tab is tapped again until the luna label reads the user's 12000.
            Step(() => Find("ExchangeTopDisplay(Clone)/luna"), () => Label("_LunaPoint/_label") == "12000", 300, "luna");
        }
        finally
        {
            StartTests.Stop(server);
        }
    }

    // No screen switch under way (HomeSceneManager holds its changer while one runs).
    static bool Switched()
    {
        // No HomeSceneManager in the scene counts as no switch under way.
        var home = UnityEngine.Object.FindObjectOfType<Home.HomeSceneManager>();
        // The private field is read by reflection; casting to UnityEngine.Object makes == use
        // Unity's own null check, so a destroyed changer also counts as none.
        return home == null || (UnityEngine.Object)typeof(Home.HomeSceneManager).GetField("_changer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(home) == null;
    }

    // A tap (the README's), again every half second while the screen isn't ready for it, until the next object to touch
    // is up and no screen switch is under way.
    static void Step(string tap, string next, int maxFrames = 300) => Step(() => Find(tap), () => Find(next) != null, maxFrames, tap + " -> " + next);

    static void Step(Func<GameObject> tap, Func<bool> done, int maxFrames, string what)
    {
        // The first tap happens only if the object already exists; otherwise the retry action
        // supplies it.
        if (tap() is GameObject first) UICamera.Tap(first);
        // Both the condition and a finished screen switch are required; the retry taps only while
        // the condition is still false, so a met condition triggers no extra tap, and the step's
        // description becomes the failure message.
        Assert.True(Until(() => done() && Switched(), maxFrames, () => { if (!done() && tap() is GameObject go) UICamera.Tap(go); }), what);
        // Five extra frames run before the next step, so it starts on a screen that has caught up.
        Player.RunUntil(() => false, 5);
    }

    // The n-th button of the open window that holds the content (in the order the code added them).
    static GameObject Button(string content, int n) =>
        Find(content)?.GetComponentInParent<DalnomexCommonWindowBase>()?.GetComponentsInChildren<DalnomexWindowButton>().ElementAtOrDefault(n)?.gameObject;

    /// <summary>
    /// The data is read under the State lock, the same lock the tests take when writing it, so a
    /// request handled by the server can't change it mid-read.
    /// </summary>
    static bool Server(GameServer.Server server, Func<JToken, bool> holds) { lock (server.State) return holds(server.State.Data); }
}
