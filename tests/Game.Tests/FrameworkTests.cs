using System.Collections.Generic;
using Dalnomex.Api;
using TalsaRa;
using TalsaRa.Proteus;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class FrameworkTests
{
    // A singleton has one instance: a second one that wakes removes itself and Instance stays.
    [Fact]
    public void SingletonKeepsItsOneInstance()
    {
        var first = MonoBehaviourSingleton<NetworkManager>.Instance;
        var second = new GameObject("second").AddComponent<NetworkManager>();
        EngineLoop.RunFrame(1f / 30f);

        Assert.Same(first, NetworkManager.Instance);
        Assert.True(second == null);
    }

    // The battle's model manager: a repeat Setup only moves the one manager to the new parent,
    // keeping its local placement.
    [Fact]
    public void RepeatedSetupMovesTheOneManagerToTheNewParent()
    {
        var a = new GameObject("a");
        var b = new GameObject("b");
        b.transform.localPosition = new Vector3(5, 0, 0);

        Game.BattleCharacterModelManager.Setup(a);
        var manager = Game.BattleCharacterModelManager.Instance;
        manager.transform.localPosition = new Vector3(1, 2, 3);
        Game.BattleCharacterModelManager.Setup(b);

        Assert.Same(manager, Game.BattleCharacterModelManager.Instance);
        Assert.Same(b.transform, manager.transform.parent);
        Assert.Equal(new Vector3(1, 2, 3), manager.transform.localPosition);
        Object.Destroy(manager.gameObject);
        EngineLoop.RunFrame(1f / 30f);
    }

    // Scene requests are loaded one after another in the order asked for, each OnComplete once
    // its own scene is the active one.
    [Fact]
    public void SceneRequestsLoadInOrder()
    {
        var log = new List<string>();
        TalsaRa.SceneManager.RequestScene(ProjectScene.TitleScene, new SceneChangeParms().OnComplete(
            () => log.Add(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name)));
        TalsaRa.SceneManager.RequestScene(ProjectScene.HomeScene, new SceneChangeParms().OnComplete(
            () => log.Add(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name)));

        Assert.True(EngineLoop.RunUntil(() => log.Count == 2, 30));
        Assert.Equal(new[] { "TitleScene", "HomeScene" }, log);
    }

    // One request carries several API calls: the body lists them as queued, a cached request
    // sends the key its handler returns, and the answer reaches the calls by sequence.
    [Fact]
    public void ApiRequestSendsItsCallsAndAnswersThemBySequence()
    {
        var answered = new List<string>();
        var apis = new List<ApiMethod<DalnomexResponseDto>>
        {
            UserQuartzRequest.CreateAPI(dto => answered.Add("userQuartz"), 2),
            UserBaseRequest.CreateAPI(dto => answered.Add("userBase"), 1),
        };
        var request = new RequestAPI<DalnomexResponseDto>(apis, true, key => new XCacheKey().UpdateKey("kept"));

        var body = (List<object>)request.GenerateBodyParameter()["api"];
        Assert.Equal("userQuartz", ((Dictionary<string, object>)body[0])["method"]);
        Assert.Equal("kept", request.GenerateHeaderParameter()[RequestAPI<DalnomexResponseDto>.CACHE_KEY_HEADER]);
        Assert.Empty(new RequestAPI<DalnomexResponseDto>(apis, false, null).GenerateHeaderParameter());

        request.response.data = new DalnomexResponseDto();
        request.response.Success();
        Assert.Equal(new[] { "userBase", "userQuartz" }, answered);
    }

    // Server times are milliseconds; dates are read and shown in Japan time (UTC+9).
    [Fact]
    public void JapanDateAndServerTimeConvertBothWays()
    {
        ulong unix = new Network.TimeInfo().GetUnixTime(2020, 1, 1, 9, 0, 0);

        Assert.Equal(1577836800000UL, unix);
        Assert.Equal(9, TimeUtility.ConvertUnixToJST(unix).Hour);
        Assert.Equal(0, TimeUtility.ConvertUnixToUTC(unix).Hour);
    }

    // Delayed calls: a cancelled one and one whose owner is gone do not run; the rest run once
    // their time has passed.
    [Fact]
    public void DelayedCallsRunUnlessCancelledOrTheirOwnerIsGone()
    {
        var ran = new List<string>();
        var owner = new GameObject("owner");
        DelayCaller.DelayCall(0.1f, () => ran.Add("plain"));
        var cancelled = DelayCaller.DelayCall(0.1f, () => ran.Add("cancelled"));
        DelayCaller.DelayCall(owner, 0.1f, () => ran.Add("owned"));
        DelayCaller.CancelCall(cancelled);
        Object.Destroy(owner);

        EngineLoop.RunFrame(1f / 30f);
        Assert.Empty(ran);
        for (int i = 0; i < 6; i++)
        {
            EngineLoop.RunFrame(1f / 30f);
        }
        Assert.Equal(new[] { "plain" }, ran);
    }

    // A touch that travels far enough before it is let go is a flick, told by its main way.
    [Fact]
    public void ReleasedTouchIsReportedAsAFlickByItsDirection()
    {
        var flicks = new List<InputManager.Direction>();
        InputManager.Instance.FlickCallback = d => flicks.Add(d);

        Swipe(new Vector3(100, 300, 0), new Vector3(400, 320, 0));
        Swipe(new Vector3(400, 300, 0), new Vector3(100, 300, 0));
        Swipe(new Vector3(200, 100, 0), new Vector3(210, 500, 0));
        Swipe(new Vector3(200, 100, 0), new Vector3(205, 102, 0));

        InputManager.Instance.ResetFlickCallback();
        Assert.Equal(new[] { InputManager.Direction.RIGHT, InputManager.Direction.LEFT, InputManager.Direction.VERTICAL }, flicks);
    }

    static void Swipe(Vector3 from, Vector3 to)
    {
        EngineInput.SetMousePosition(from);
        EngineInput.SetMouseButton(0, true);
        EngineLoop.RunFrame(1f / 30f);
        EngineInput.SetMousePosition(to);
        EngineLoop.RunFrame(1f / 30f);
        EngineInput.SetMouseButton(0, false);
        EngineLoop.RunFrame(1f / 30f);
    }

    // Fade panel: one held before its fade shows its colour at the hold's alpha, then fades in and out as usual.
    [Fact]
    public void HeldFadePanelShowsItsWaitAlphaUntilReleased()
    {
        var parent = new GameObject("fade parent");
        var fade = CommonFadePanel.Create(parent, 3000);
        fade.panelColor = Color.black;
        fade.waitStart = true;
        fade.waitAlpha = 0.4f;
        var texture = (UITexture)typeof(CommonFadePanel).GetField("_whiteTexure", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(fade);

        EngineLoop.RunFrame(1f / 30f);
        EngineLoop.RunFrame(1f / 30f);
        Assert.Equal(0.4f, texture.alpha, 3);
        Assert.Equal(Color.black.r, texture.color.r);

        fade.waitStart = false;
        for (int i = 0; i < 40 && fade != null; i++) EngineLoop.RunFrame(1f / 30f);
        Assert.True(fade == null);
        Object.Destroy(parent);
    }
}
