/*
 * Script command that removes a 3D stage by its ID through the stage manager, in one direct call,
 * without setting any ExecutionRoutine.
 */
namespace ScriptEngine.Story
{
    using static AbstractCommand;

    /// <summary>
    /// 3D背景の削除
    /// </summary>
    [Command("3d", "stageremove", "3D背景の削除")]
    public class StageRemoveCommand : AbstractCommand<StoryEngine>
    {
        /// <summary>
        /// 対象のID
        /// </summary>
        [RequiredParameter("対象のID")]
        public StringParameter id;

        /// <summary>
        /// コマンドを実行します
        /// </summary>
        public override void Execute()
        {
            Engine.Stage.RemoveStage(id);
        }
    }
}
