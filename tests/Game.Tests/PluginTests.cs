using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using RenderHeads.Media.AVProVideo;
using Spine.Unity;
using UnityEngine;
using Xunit;

// The game's own code over the plug-in stand-ins (NGUI touches and grid, DOTween, Spine, video, web view).
[Collection("engine")]
public class PluginTests
{
    static void RunFrames(int count)
    {
        for (int i = 0; i < count; i++) EngineLoop.RunFrame(0.1f);
    }

    static SkeletonAnimation Skeleton(string animation, float seconds)
    {
        var asset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
        asset.GetSkeletonData(true).Animations.Add(new Spine.Animation(animation, seconds));
        var skeleton = new GameObject("spine").AddComponent<SkeletonAnimation>();
        skeleton.skeletonDataAsset = asset;
        skeleton.Initialize(true);
        return skeleton;
    }

    // Spine: the wait lasts until the animation's time has run, and ends at once when the animation is gone.
    [Fact]
    public void SpineWaitEndsWhenTheAnimationCompletesOrIsDestroyed()
    {
        var win = Skeleton("win", 0.5f);
        win.state.SetAnimation(0, "win", false);
        var wait = new Game.SpineAnimationYieldInstruction(win);

        win.Update(0.3f);
        Assert.True(wait.keepWaiting);
        win.Update(0.3f);
        Assert.False(wait.keepWaiting);

        var lose = Skeleton("lose", 0.5f);
        lose.state.SetAnimation(0, "lose", false);
        var gone = new Game.SpineAnimationYieldInstruction(lose);
        Object.DestroyImmediate(lose);
        Assert.False(gone.keepWaiting);
    }

    // Video: a clip that is not there reports LoadFailed; one that is there is ready, plays its length and finishes.
    [Fact]
    public void MovieControllerReportsErrorReadyAndEnd()
    {
        var missing = new GameObject("movie").AddComponent<UITexture>().gameObject.AddComponent<NGUIMediaPlayerController>();
        ErrorCode? error = null;
        missing.onMediaError = (c, e) => error = e;
        missing.Load(MediaPlayer.FileLocation.AbsolutePathOrURL, Path.Combine(Path.GetTempPath(), "no-such-movie.mp4"));
        RunFrames(2);
        Assert.Equal(ErrorCode.LoadFailed, error);

        string file = Path.GetTempFileName();
        File.WriteAllBytes(file, GameServer.Api.BlankMovie(0.5));
        var movie = new GameObject("movie").AddComponent<UITexture>().gameObject.AddComponent<NGUIMediaPlayerController>();
        var seen = new List<string>();
        movie.onMediaReady = c => { seen.Add("ready"); c.Play(false); };
        movie.onMediaFinished = c => seen.Add("end");
        movie.Load(MediaPlayer.FileLocation.AbsolutePathOrURL, file);
        RunFrames(2);
        Assert.Equal(new[] { "ready" }, seen);
        RunFrames(8);
        File.Delete(file);

        Assert.Equal(new[] { "ready", "end" }, seen);
        Assert.NotNull(movie.GetComponent<UITexture>().mainTexture);
    }

    // Web view: a page's message reaches the listener as path and arguments; margins are passed on as insets.
    [Fact]
    public void WebViewWrapperRelaysMessagesAndMargins()
    {
        var wrapper = new GameObject("web").AddComponent<UniWebViewWrapper>();
        string path = null;
        Dictionary<string, string> args = null;
        wrapper.AddReceivedMessage((view, p, a) => { path = p; args = a; });

        var view = wrapper.GetComponent<UniWebView>();
        view.ReceiveMessage("uniwebview://close?id=3");
        wrapper.setMargin(1, 2, 3, 4);

        Assert.Equal("close", path);
        Assert.Equal("3", args["id"]);
        Assert.Equal((2, 1, 4, 3), (view.insets.top, view.insets.left, view.insets.bottom, view.insets.right));
    }

    // NGUI grid: Reposition lays the children out in cells; swapX then mirrors the columns.
    [Fact]
    public void GridRepositionMirrorsColumnsWhenSwapped()
    {
        var grid = new GameObject("grid").AddComponent<DalnomexUIGrid>();
        grid.cellWidth = 10f;
        grid.cellHeight = 10f;
        grid.maxPerLine = 3;
        grid.swapX = true;
        for (int i = 0; i < 3; i++) new GameObject("cell" + i).transform.SetParent(grid.transform, false);

        grid.Reposition();

        Assert.Equal(new[] { 20f, 10f, 0f }, new[] { grid.transform.GetChild(0).localPosition.x, grid.transform.GetChild(1).localPosition.x, grid.transform.GetChild(2).localPosition.x });
    }

    // NGUI touch: the screen counts as touched while a press is held on it; a disabled collider takes no touch.
    [Fact]
    public void TouchScreenIsTouchedOnlyWhileAPressIsHeld()
    {
        var screen = new GameObject("touch").AddComponent<MypageTouchScreenManager>();
        var collider = screen.gameObject.AddComponent<BoxCollider>();
        RunFrames(1);

        Assert.True(UICamera.Press(screen.gameObject));
        RunFrames(1);
        Assert.True(screen.isTouched);
        UICamera.Release();
        RunFrames(1);
        Assert.False(screen.isTouched);

        collider.enabled = false;
        Assert.False(UICamera.Press(screen.gameObject));
        RunFrames(1);
        Assert.False(screen.isTouched);
    }

    // DOTween: the HP gauge moves over the frames; a new change kills the running one; no duration sets it at once.
    [Fact]
    public void HpGaugeMovesOverTimeAndANewChangeReplacesTheRunningOne()
    {
        var gauge = new GameObject("hp").AddComponent<Game.BattleUICharacterGauge>();
        EngineHost.FillBlankFields(gauge.gameObject);
        var bar = gauge.GetComponentInChildren<UISprite>();
        gauge.Initialize(0f);

        Tween first = gauge.ChangeHPGauge(1f, 0.5f);
        RunFrames(2);
        Assert.InRange(bar.fillAmount, 0.05f, 0.95f);

        Tween second = gauge.ChangeHPGauge(0.25f, 0.3f);
        Assert.False(first.IsActive());
        RunFrames(6);
        Assert.Equal(0.25f, bar.fillAmount, 3);
        Assert.False(second.IsActive());

        Assert.Null(gauge.ChangeHPGauge(0.5f, 0f));
        Assert.Equal(0.5f, bar.fillAmount);
    }
}
