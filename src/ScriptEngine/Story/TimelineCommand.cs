/*
 * Builds a timeline from the script's keyframes and plays it through a coroutine that waits on the
 * timeline's completion. Keyframes are sorted by time before being added. When the engine is
 * skipping, the timeline is played and then sought straight to its full duration.
 */
namespace ScriptEngine.Story
{
    using System.Collections;
    using System.Collections.Generic;

    using static AbstractCommand;

    /// <summary>
    /// タイムライン制御
    /// </summary>
    [Command("timeline", "timeline", "タイムライン制御")]
    public class TimelineCommand : AbstractCommand<StoryEngine>
    {
        /// <summary>
        /// Keyframes
        /// </summary>
        [OptionalParameter("Keyframes")]
        public KeyframeListParameter keyframes;

        /// <summary>
        /// TimelineControllerを取得します(上級者向け)
        /// </summary>
        public TimelineManager.Controller Controller { get; private set; }

        /// <summary>
        /// コマンドを実行します
        /// </summary>
        public override void Execute()
        {
            // The header is shown only when the backlog window is closed and the camera is in no
            // VR mode.
            if (!Engine.UI.LogWindow.IsActive && Engine.Camera.Controller.GetVRMode() == GameCameraController.VRMode.NONE)
            {
                Engine.UI.Header.SetActive(true);
            }

            // Timelineを作成
            Controller = Engine.Timeline.GetController();

            // Keyframeはソートを行う
            List<Keyframe> keyframe = keyframes.GetValue();
            // Sorting by Time puts the keyframes in ascending order before they are added.
            // List.Sort is not stable, so keyframes with equal times may be added in any order.
            keyframe.Sort((x, y) => x.Time.CompareTo(y.Time));

            // Timelineに追加
            keyframe.ForEach(x => Controller.Add(x));

            // 実行
            ExecutionRoutine = StartTimeline();
        }

        /// <summary>
        /// タイムライン開始処理
        /// </summary>
        /// <returns></returns>
        private IEnumerator StartTimeline()
        {
            if (Controller.IsInitializing)
            {
                // Initialization of timeline targets can still be running, so playback waits for
                // it first.
                yield return Controller.WaitForInitialization();
            }

            Controller.Play();

            if (Engine.IsSkip)
            {
                // In skip mode, seeking to the full duration right after Play moves the timeline
                // to its end.
                Controller.Seek(Controller.Duration);
            }

            yield return Controller.WaitForCompletion();
        }
    }
}
