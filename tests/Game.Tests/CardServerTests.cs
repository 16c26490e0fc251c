using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Home;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class CardServerTests
{
    // From my page to the card screens, then through the game's own connections: selling a card takes it from the card
    // list and adds its price (rarity 1, level 1: 500) to the header's luna; enhancing a card with an exp item uses the
    // item and levels the card by the card_exp master (rarity 3, 0 + 100 exp: level 4); a deck set is what the deck reads; a lock holds.
    [Fact]
    public void SellEnhanceAndDeckSetChangeWhatTheCardScreensShow()
    {
        var server = StartTests.StartToNotices(out var home);
        try
        {
            StartTests.CloseNotices(home);
            var user = DalnomexDataManager.GetUser();
            Func<string> luna = () => Array.Find(UnityEngine.Object.FindObjectsOfType<UILabel>(), l => l.name == "lunaLable").text;
            Assert.Equal(6, user.GetUserCards().Count);

            // The footer's card button, then the sell screen's OK (CardSellDisplay.ExecuteSell).
            home.SwitchDisplayBlack(HomeSceneManager.DisplayState.CARD_SELL);
            Assert.True(Player.RunUntil(() => home.currentState == HomeSceneManager.DisplayState.CARD_SELL, 300));
            Dalnomex.Api.CardSellResponseDto sold = null;
            var sell = new Network.CardSellConnection(new List<string> { "uc0004" }, 500, dto => (sold = dto) != null);
            Assert.True(Player.RunUntil(() => !sell.keepWaiting, 300) && sell.IsSuccess);
            Assert.Equal(500f, sold.rewards.normal.point[0].quantity);
            Assert.Equal(5, DalnomexDataManager.GetUser().GetUserCards().Count);
            Player.RunUntil(() => false, 5);
            Assert.Equal(Utility.ConvertLunaText(12500), luna());

            // The enhance screen's OK with one exp item (CardEnhanceDisplay._OnEnhanceByItem).
            home.SwitchDisplayBlack(HomeSceneManager.DisplayState.CARD_ENHANCE);
            Assert.True(Player.RunUntil(() => home.currentState == HomeSceneManager.DisplayState.CARD_ENHANCE, 300));
            var enhance = new Network.CardEnhanceByItemConnection("uc0002", new List<string> { "item_exp_01" }, (dto, dto2) => dto != null);
            Assert.True(Player.RunUntil(() => !enhance.keepWaiting, 300) && enhance.IsSuccess);
            Assert.Equal(4, DalnomexDataManager.GetUser().GetUserCard("uc0002").level);
            Assert.Equal(9, DalnomexDataManager.GetUser().GetUserItem("item_exp_01").quantity);

            // The deck edit's save (CardDeckDisplay): DECK2 gets the enhanced card as its leader.
            home.SwitchDisplayBlack(HomeSceneManager.DisplayState.CARD_DECK);
            Assert.True(Player.RunUntil(() => home.currentState == HomeSceneManager.DisplayState.CARD_DECK, 300));
            var set = new Network.DeckSetConnection("DECK2", new List<Dalnomex.Api.DeckSetCardsDto> { new Dalnomex.Api.DeckSetCardsDto { main = "uc0002", sub = new List<string>() } }, dto => dto != null);
            Assert.True(Player.RunUntil(() => !set.keepWaiting, 300) && set.IsSuccess);
            Assert.Equal("uc0002", DalnomexDataManager.GetUser().GetUserDecks().userDecks[GameEnum.DeckType.DECK2].GetDeckLeaderInfo().id);

            // The team recommendation's OK: the members and the swipe stay locked until the recommended deck is saved and
            // drawn, so a swipe then leaves it on Team 1.
            Assert.True(Player.RunUntil(() => StartTests.Find("_popupTutorialController/closeButton") != null, 300));
            StartTests.Tap("_popupTutorialController/closeButton");
            StartTests.Tap("teamRecommendButton");
            Assert.True(StartTests.TapWhenTouchable(StartTests.Find("DalnomexWindowButton(Clone)#2")));
            var member1 = StartTests.Find("member1Button").GetComponent<DalnomexButtonBase>();
            Assert.False(member1.enabled);
            Player.Drag(StartTests.Find("member2Button"), member1.gameObject);
            Assert.True(Player.RunUntil(() => member1.enabled, 300));
            Assert.Equal("Team 1", StartTests.Label("teamNumLabel"));

            // The sort window's character not held: in the card book (the album) it takes a touch and can be picked, in
            // the other lists it is frozen off.
            var unheld = System.Linq.Enumerable.First(DalnomexDataManager.GetMaster().characterList, c => !user.HasCharacter(c.characterId));
            var collider = typeof(Home.Card.CharacterSortButton).GetField("_collider", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            foreach (bool album in new[] { true, false })
            {
                var chara = Home.Card.CharacterSortButton.Create(unheld, album);
                chara.SetStatus(true);
                Assert.Equal(album, ((BoxCollider)collider.GetValue(chara)).enabled);
                Assert.Equal(album, chara.active);
            }

            // The card list's lock.
            var lockIt = new Network.CardChangeStatusConnection("uc0001", true);
            Assert.True(Player.RunUntil(() => !lockIt.keepWaiting, 300) && lockIt.IsSuccess);
            Assert.True(DalnomexDataManager.GetUser().GetUserCard("uc0001").locked);
        }
        finally
        {
            StartTests.Stop(server);
        }
    }
}
