/*
 * Drives home-screen UI components on their own, outside their scenes. Each test builds bare game
 * objects, wires the private serialized fields through Set, then calls the public or private
 * method under test and checks labels, flags or return values. All tests share the "engine" xUnit
 * collection, so they run one at a time against the same engine state, including the screen
 * singleton that one test overwrites and restores.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Network;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class HomeStoryAndMenuTests
{
    /// <summary>
    /// Matches private instance fields and methods, which these tests reach past the public API.
    /// </summary>
    private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

    /// <summary>
    /// A misspelt or renamed field makes GetField return null, so SetValue throws and the test
    /// fails at once rather than running with an unwired component.
    /// </summary>
    private static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, Private).SetValue(target, value);
    }

    /// <summary>
    /// Every call makes a new game object with no parent, so components built here are unrelated
    /// unless a test parents them.
    /// </summary>
    private static T Component<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }

    // Story map: a tab's badge shows the count of new stories up to 99, "99+" above, and hides at zero.
    [Fact]
    public void StoryListTabBadgeCapsAtNinetyNineAndHidesWhenNothingIsNew()
    {
        var tab = Component<Home.Storymap.StoryListTab>("storytab");
        var charaIcon = Component<UISprite>("charaIcon");
        var charaLabel = Component<UILabel>("charaLabel");
        var cardIcon = Component<UISprite>("cardIcon");
        var cardLabel = Component<UILabel>("cardLabel");
        // The tab's icon and label references are private, so they are wired by hand before
        // SetupNotiIcon reads them.
        Set(tab, "_notiCharaIcon", charaIcon);
        Set(tab, "_notiCharaLabel", charaLabel);
        Set(tab, "_notiCardIcon", cardIcon);
        Set(tab, "_notiCardLabel", cardLabel);

        // 100 is over the cap and must show "99+", while 99 is exactly the cap and still shows as
        // a plain number.
        tab.SetupNotiIcon(100, 99);
        Assert.Equal("99+", charaLabel.text);
        Assert.Equal("99", cardLabel.text);
        Assert.True(charaIcon.gameObject.activeSelf);

        // A zero card count hides that badge's icon, while the non-zero chara badge stays shown.
        tab.SetupNotiIcon(3, 0);
        Assert.Equal("3", charaLabel.text);
        Assert.True(charaIcon.gameObject.activeSelf);
        Assert.False(cardIcon.gameObject.activeSelf);
    }

    // Options: a toggle counts as changed only while its choice differs from the one it was set up with.
    [Fact]
    public void OptionToggleIsChangedOnlyAwayFromItsInitialChoice()
    {
        var toggle = Component<Home.Option.OptionContentToggle>("toggle");
        // A fresh toggle's current index equals its initial one, so it is unchanged.
        Assert.False(toggle.changed);
        toggle.index = 1;
        Assert.True(toggle.changed);
        // Makes index 1 the new baseline, so going back to 0 now counts as a change.
        toggle.UpdateInitIndex();
        Assert.False(toggle.changed);
        toggle.index = 0;
        Assert.True(toggle.changed);
    }

    // Serial code: OK is enabled only while the code field holds text, and a typed newline is refused.
    [Fact]
    public void SerialCodeOkIsEnabledOnlyWithACode()
    {
        var content = Component<Home.SerialCode.SerialCodeInputContent>("serial");
        var input = Component<UIInput>("serialInput");
        Set(content, "_message1", Component<UILabel>("serialMessage"));
        Set(content, "_idInput", input);
        Set(content, "_info", new SerialCampaignInfo(null));
        var results = new List<bool>();
        // Records every CheckOK result in order, so the test sees each enable and disable the
        // input raises.
        content.CheckOK += ok => results.Add(ok);
        // Start is private and is not called outside a running scene, so it is invoked here before
        // any value is set; the events checked below depend on it having run.
        typeof(Home.SerialCode.SerialCodeInputContent).GetMethod("Start", Private).Invoke(content, null);

        input.value = "ABC123";
        // Clearing the field must raise a second result, false, giving the sequence true then
        // false.
        input.value = "";

        Assert.Equal(new[] { true, false }, results);
        // onValidate returns '\0' to reject a typed character: the newline is refused, while a
        // letter comes back unchanged.
        Assert.Equal('\0', input.onValidate("AB", 2, '\n'));
        Assert.Equal('C', input.onValidate("AB", 2, 'C'));
    }

    // Migration: a password is accepted only with 8+ letters/digits, typed the same in both fields.
    [Fact]
    public void MigrationPasswordNeedsEightMatchingAlphanumerics()
    {
        var content = Component<MigrationPasswordGenerationContent>("migration");
        var first = Component<UIInput>("pw1");
        var second = Component<UIInput>("pw2");
        Set(content, "_passwordInput", first);
        Set(content, "_passwordConfirmInput", second);
        // isEnablePassword takes no arguments and reads both inputs itself, so the ok helper sets
        // both values before invoking it.
        var check = typeof(MigrationPasswordGenerationContent).GetMethod("isEnablePassword", Private);
        Func<string, string, bool> ok = (a, b) => { first.value = a; second.value = b; return (bool)check.Invoke(content, null); };

        Assert.True(ok("abcd1234", "abcd1234"));
        // Seven characters is one short of the minimum of eight.
        Assert.False(ok("abcd123", "abcd123"));
        Assert.False(ok("abcd1234", "abcd1235"));
        // The hyphen makes the text not purely letters and digits, even though it is long enough
        // and both fields match.
        Assert.False(ok("abcd-1234", "abcd-1234"));
        Assert.False(ok("abcd1234", ""));
    }

    // Playback: with an event chosen, the list holds that event's stages only; an unknown event gives an empty list.
    [Fact]
    public void PlaybackEventListShowsTheStagesOfTheChosenEvent()
    {
        var area = Component<Home.Playback.EventStoryDragArea>("playback");
        var type = typeof(Home.Playback.EventStoryDragArea);
        // Two events with three and one stages; choosing e1 must give exactly its three cells, not
        // all four.
        Set(area, "_events", new List<UserEventStoriesInfo> { Event("e1", 3), Event("e2", 1) });
        Set(area, "_isEventView", false);
        var update = type.GetMethod("_UpdateCells", Private);
        var selected = type.GetProperty("SelectedEventId");

        selected.SetValue(area, "e1");
        // _UpdateCells builds the cell list for the selected id and also updates ContentsCount,
        // which is checked next.
        var cells = (List<TalsaRa.ListVirtualCellBase>)update.Invoke(area, null);
        Assert.Equal(3, area.ContentsCount);
        Assert.Equal(new[] { "e1", "e1", "e1" }, cells.ConvertAll(c => ((Home.Playback.EventStoryVirtualCell)c).EventId));

        // An id that matches no event gives zero cells and a zero count rather than an error.
        selected.SetValue(area, "none");
        Assert.Empty((List<TalsaRa.ListVirtualCellBase>)update.Invoke(area, null));
        Assert.Equal(0, area.ContentsCount);
    }

    /// <summary>
    /// Stage entries are left at their defaults, since only their number and the event id are
    /// checked.
    /// </summary>
    private static UserEventStoriesInfo Event(string id, int stages)
    {
        var list = new Dalnomex.Api.StoryEventStoriesEventsStagesResponseData[stages];
        for (int i = 0; i < stages; i++) list[i] = new Dalnomex.Api.StoryEventStoriesEventsStagesResponseData();
        return new UserEventStoriesInfo(new Dalnomex.Api.StoryEventStoriesEventsResponseData { event_id = id, stages = list });
    }

    // VR karaoke: a jacket icon is full size at the centre of the carousel and shrinks with its distance from it.
    [Fact]
    public void VRKaraokeIconShrinksAwayFromTheCentre()
    {
        // The icon's scale depends on the shared screen size, which is forced to 640×1136 and
        // restored in finally so later tests see the original.
        var screen = TalsaRa.MonoBehaviourSingleton<TalsaRa.ScreenManager>.Instance;
        var sizeField = typeof(TalsaRa.ScreenManager).GetField("_screenSize", Private);
        var saved = sizeField.GetValue(screen);
        sizeField.SetValue(screen, new Vector2(640, 1136));
        try
        {
            var parent = new GameObject("carousel");
            var icon = Component<Home.VRKaraoke.VRKaraokeIcon>("icon");
            // Passing false keeps the local transform, so the positions below are measured within
            // the carousel.
            icon.transform.SetParent(parent.transform, false);
            var calc = typeof(Home.VRKaraoke.VRKaraokeIcon).GetMethod("CalcStatusByPosition", Private);

            icon.transform.localPosition = Vector3.zero;
            calc.Invoke(icon, null);
            Assert.Equal(1f, icon.transform.localScale.x, 3);

            // 320 is half the 640 screen width; there the expected scale is 1/1.575, about 0.635,
            // checked to three decimal places.
            icon.transform.localPosition = new Vector3(320, 0, 0);
            calc.Invoke(icon, null);
            Assert.Equal(1f / 1.575f, icon.transform.localScale.x, 3);
        }
        finally
        {
            sizeField.SetValue(screen, saved);
        }
    }

    // Invitation: the LINE message keeps spaces as %20 (not '+') and the template's literal "\n" becomes a newline.
    [Fact]
    public void InvitationMessageEscapesSpacesAndNewlines()
    {
        var display = Component<Home.Invitation.InvitationDisplay>("invitation");
        var type = typeof(Home.Invitation.InvitationDisplay);
        var escape = type.GetMethod("_EscapeMessageBody", Private);
        var newline = type.GetMethod("_ConvertNewLine", Private);

        // A space must become "%20"; form-style encoding would give "+", which the message must
        // not contain.
        Assert.Equal("a%20b", escape.Invoke(display, new object[] { "a b" }));
        // The input holds a backslash followed by n, written "\\n" in C#, and it must come out as
        // a single newline character.
        Assert.Equal("line1\nline2", newline.Invoke(display, new object[] { "line1\\nline2" }));
    }
}
