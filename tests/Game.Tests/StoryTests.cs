/*
 * Tests the story engine with a subclass whose load step does nothing and a record command that
 * appends each id to the engine's shared Log. Run sets the count variable, loads and plays a
 * script, then steps the engine loop until the end event fires and returns the log. The first two
 * tests check which commands run through branches, jumps, nested conditions and a missing
 * parameter. The third wires the UI and spine managers by hand, filling their private prefab
 * fields by reflection.
 */
using System.Collections.Generic;
using ScriptEngine;
using ScriptEngine.Story;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class StoryTests
{
    // A story engine whose load step leaves out the scene set-up (camera, wind, light, sounds)
    // that a story scene provides; parsing, the managers and the control commands are the game's.
    public class BareStoryEngine : StoryEngine
    {
        /// <summary>
        /// Filled by RecordCommand in execution order; Run returns this list as the test's result.
        /// </summary>
        public readonly List<string> Log = new List<string>();

        protected override void OnLoad()
        {
        }
    }

    [Command("test", "record", "records its id")]
    public class RecordCommand : AbstractCommand<BareStoryEngine>
    {
        [RequiredParameter("id")]
        public StringParameter id;

        public override void Execute()
        {
            Engine.Log.Add(id);
        }
    }

    static List<string> Run(string script, float count)
    {
        var engine = new GameObject("story").AddComponent<BareStoryEngine>();
        bool ended = false;
        // Registered before Play so a script that ends at once still sets the flag.
        engine.OnScriptEnd.AddListener(() => ended = true);
        // Set before the script is loaded and played, so conditions such as {count > 1} read it.
        engine.Expression.SetVariable("count", count);
        engine.LoadScript(script);
        engine.Play();
        // Fails the test if the script has not ended within 100 frames.
        Assert.True(EngineLoop.RunUntil(() => ended, 100));
        Object.Destroy(engine.gameObject);
        return engine.Log;
    }

    [Fact]
    public void ScriptRunsItsCommandsInOrderThroughBranchesAndJumps()
    {
        // With count 1 the condition is false, so only "one" runs in the branch, and the jump
        // skips "skipped".
        var log = Run(
            "[record id=first]\n" +
            "[if exp={count > 1}]\n[record id=many]\n[else]\n[record id=one]\n[endif]\n" +
            "[jump target=last]\n[record id=skipped]\n" +
            "[label name=last]\n[record id=end]\n", 1f);

        Assert.Equal(new[] { "first", "one", "end" }, log);
    }

    [Fact]
    public void NestedBranchesAndCommandsMissingARequiredParameter()
    {
        // With count 3 the outer condition holds, >5 fails and >2 holds, giving "mid"; the last id
        // evaluates "n" + 3 to "n3".
        var log = Run(
            "; the first record has no id and is skipped\n" +
            "[record]\n" +
            "[if exp={count > 0}]\n" +
            "  [if exp={count > 5}] [record id=big] [elseif exp={count > 2}] [record id=mid] [else] [record id=small] [endif]\n" +
            "  [record id=after]\n" +
            "[else]\n[record id=none]\n[endif]\n" +
            "[record id={\"n\" + count}]\n", 3f);

        // The record with no id adds nothing and does not stop the script.
        Assert.Equal(new[] { "mid", "after", "n3" }, log);
    }

    // spineplay with a delay: the animation's graphic is there when the command places it, hidden; it shows, placed, and
    // plays once the delay has passed.
    [Fact]
    public void ADelayedSpineAnimationHasItsGraphicAtOnce()
    {
        var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
        var engine = new GameObject("story").AddComponent<BareStoryEngine>();
        var ui = engine.gameObject.AddComponent<UIManager>();
        typeof(UIManager).GetField("foregroundLayer", flags).SetValue(ui, new GameObject("foreground").AddComponent<UIElement>());
        var spine = engine.gameObject.AddComponent<SpineManager>();
        typeof(SpineManager).GetField("skeletonGraphicPrefab", flags).SetValue(spine, new GameObject("spine").AddComponent<UISkeletonGraphic>());
        var asset = ScriptableObject.CreateInstance<Spine.Unity.SkeletonDataAsset>();
        asset.skeletonData = new Spine.SkeletonData();
        asset.skeletonData.Animations.Add(new Spine.Animation("appear", 1f));

        // The 0.5 delay means the graphic exists at once but no track entry has started yet.
        var data = engine.Spine.PlayAnimation("appear", asset, ImageManager.TargetLayer.Foreground, 0.5f, false, false);
        // Placed while still hidden; the check below shows the position survives activation.
        data.Graphic.SetPosition(10f, 20f);

        Assert.False(data.Graphic.IsActive);
        Assert.Null(data.Entry);
        // Waits up to 30 frames for the half-second delay to pass and the animation to start.
        Assert.True(EngineLoop.RunUntil(() => data.Entry != null, 30));
        Assert.True(data.Graphic.IsActive);
        Assert.Equal(new Vector2(10f, 20f), data.Graphic.GetPosition());
        Assert.Equal("appear", data.Entry.Animation.Name);
        Object.Destroy(engine.gameObject);
    }
}
