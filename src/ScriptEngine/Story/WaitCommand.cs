/*
 * Holds script progress for a given number of seconds with a tween wait, and does nothing while
 * the engine is skipping.
 */
namespace ScriptEngine.Story
{
    using static AbstractCommand;

    /// <summary>
    /// 待機
    /// </summary>
    [Command("control", "wait", "指定時間待機する")]
    public class WaitCommand : AbstractCommand<StoryEngine>
    {
        /// <summary>
        /// 時間
        /// </summary>
        [RequiredParameter("待機する時間")]
        public FloatParameter time;

        /// <summary>
        /// コマンドを実行します
        /// </summary>
        public override void Execute()
        {
            // スキップ中でなければ指定時間待機する
            if (!Engine.IsSkip)
            {
                // A wait tween is created and started here, and its completion instruction becomes
                // the routine.
                ExecutionRoutine = Engine.Tween.Wait(time).Play().WaitForCompletion();
            }
        }
    }
}
