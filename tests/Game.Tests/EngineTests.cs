using ScriptEngine;
using ScriptEngine.Story;
using UnityEngine;
using Xunit;

// The game's own behaviours driven by the engine stand-in's frame loop (stubs/UnityEngine).
[Collection("engine")]
public class EngineTests
{
    // StageUVScroll: the offset grows by speed × frame time and drops its whole part each frame.
    [Fact]
    public void SkyScrollMovesByFrameTimeAndStaysWithinOne()
    {
        Time.timeScale = 1f;
        var sky = new GameObject("sky").AddComponent<StageUVScroll>();
        sky.speed = new Vector2(2f, -3f);
        for (int i = 0; i < 5; i++) EngineLoop.RunFrame(0.25f);
        var offset = sky.GetComponent<Renderer>().material.mainTextureOffset;
        Assert.Equal(0.5f, offset.x, 4);
        Assert.Equal(-0.75f, offset.y, 4);
        Object.Destroy(sky.gameObject);
    }

    // EffectLookAt: after LateUpdate the effect faces its target; a destroyed target is skipped without error.
    [Fact]
    public void EffectFacesItsTargetAndIgnoresADestroyedOne()
    {
        var target = new GameObject("target");
        target.transform.position = new Vector3(10f, 0f, 0f);
        var fx = new GameObject("fx").AddComponent<EffectLookAt>();
        fx.target = target.transform;
        EngineLoop.RunFrame(0.1f);
        Assert.True((fx.transform.forward - Vector3.right).magnitude < 1e-4f);

        int errors = 0;
        Application.LogCallback count = (c, s, t) => { if (t == LogType.Exception || t == LogType.Error) errors++; };
        Application.logMessageReceived += count;
        Object.Destroy(target);
        EngineLoop.RunFrame(0.1f);
        EngineLoop.RunFrame(0.1f);
        Application.logMessageReceived -= count;
        Assert.Equal(0, errors);
        Assert.True((fx.transform.forward - Vector3.right).magnitude < 1e-4f);
        Object.Destroy(fx.gameObject);
    }

    // UIVRCountDownWindow built as a scene object (its text part is a blank child): counts 3, 2, 1 a second apart.
    [Fact]
    public void CountDownShowsEachSecondAndCompletesAfterThree()
    {
        Time.timeScale = 1f;
        var window = EngineHost.CreateSceneObject("countdown", typeof(UIVRCountDownWindow)).GetComponent<UIVRCountDownWindow>();
        window.Open();
        var text = window.GetComponentInChildren<CustomText>(true);
        Assert.Equal("3", text.text);
        var wait = window.WaitForComplete();
        for (int i = 0; i < 10; i++) EngineLoop.RunFrame(0.25f);
        Assert.Equal("1", text.text);
        Assert.True(wait.keepWaiting);
        for (int i = 0; i < 2; i++) EngineLoop.RunFrame(0.25f);
        Assert.False(wait.keepWaiting);
        Object.Destroy(window.gameObject);
    }

    // A web request (a banner image's WWW, FileDownloadConnection's) is seen done only in the frame loop, as the engine's:
    // its bytes come first, but the coroutine that yields it right after sending it never goes on inside that call.
    [Fact]
    public void AWebRequestIsSeenDoneOnlyInTheFrameLoop()
    {
        var file = System.IO.Path.GetTempFileName();
        System.IO.File.WriteAllBytes(file, new byte[] { 1, 2, 3 });
        var www = new WWW("file://" + file);
        Assert.True(System.Threading.SpinWait.SpinUntil(() => www.bytesDownloaded == 3, 5000));
        System.Threading.Thread.Sleep(100);
        Assert.False(www.isDone);
        Assert.True(EngineLoop.RunUntil(() => www.isDone, 2));
        Assert.Equal(3, www.bytes.Length);
        System.IO.File.Delete(file);
    }
}
