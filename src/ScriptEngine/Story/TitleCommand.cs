/*
 * Shows an episode name and a title in the title window, and the coroutine waits until the window
 * reports completion before closing it. The header is hidden first, and the message window too if
 * it is active. Nothing is shown while the engine is in skip mode.
 */
namespace ScriptEngine.Story
{
    using System.Collections;

    using static AbstractCommand;

    /// <summary>
    /// タイトルの表示
    /// </summary>
    [Command("message", "title", "タイトルの表示")]
    public class TitleCommand : AbstractCommand<StoryEngine>
    {
        /// <summary>
        /// エピソード名
        /// </summary>
        [RequiredParameter("エピソード名")]
        public StringParameter episode;

        /// <summary>
        /// タイトル
        /// </summary>
        [RequiredParameter("タイトル")]
        public StringParameter title;

        /// <summary>
        /// コマンドを実行します
        /// </summary>
        public override void Execute()
        {
            // In skip mode no routine is set, so the title window never opens.
            if (Engine.IsSkip)
            {
                return;
            }

            ExecutionRoutine = TitleStart();
        }

        private IEnumerator TitleStart()
        {
            // This command hides the header but does not show it again.
            Engine.UI.Header.SetActive(false);
            if (Engine.UI.MessageWindow.IsActive)
            {
                Engine.UI.MessageWindow.SetActive(false);
            }

            string episode = this.episode.GetValue();
            // Script text writes a line break as a literal backslash followed by n, and each one
            // is turned into a real newline. For example, "A\nB" typed in a script displays as two
            // lines.
            string title = this.title.GetValue().Replace("\\n", "\n");
            Engine.UI.TitleWindow.SetTitle(episode, title);
            Engine.UI.TitleWindow.Open();

            yield return Engine.UI.TitleWindow.WaitForComplete();

            Engine.UI.TitleWindow.Close();
        }
    }
}
