/*
 * Re-enables renderers under a 3D stage. It enables either the renderers whose GameObject names
 * appear in the target list, or all of them when the list is empty. It does nothing if no stage
 * has the given ID.
 */
namespace ScriptEngine.Story
{
    using System.Collections.Generic;

    using static AbstractCommand;

    using UnityEngine;

    /// <summary>
    /// 3D背景の再表示
    /// </summary>
    [Command("3d", "stageshow", "3D背景の一部を再表示")]
    public class StageShowCommand : AbstractCommand<StoryEngine>
    {
        /// <summary>
        /// 対象のID
        /// </summary>
        [RequiredParameter("対象のID")]
        public StringParameter id;

        /// <summary>
        /// 対象名
        /// </summary>
        [OptionalParameter("再表示するオブジェクト名(省略した場合は全てのオブジェクト)")]
        public StringListParameter targets;

        /// <summary>
        /// コマンドを実行します
        /// </summary>
        public override void Execute()
        {
            // ステージの取得
            StageController stage = Engine.Stage.GetStage(id);
            // An unknown stage ID ends the command quietly.
            if (stage == null)
            {
                return;
            }

            List<string> values = targets.GetValue();
            // An empty list means show everything. Names are compared exactly against each
            // renderer's own GameObject name, so naming a parent object does not enable its
            // children. GetComponentsInChildren is called without includeInactive, so renderers on
            // inactive objects are not found.
            if (values.Count > 0)
            {
                // ターゲットの取得
                foreach (Renderer target in stage.GetComponentsInChildren<Renderer>())
                {
                    // 一致するか
                    if (values.Exists((x) => x == target.gameObject.name))
                    {
                        target.enabled = true;
                    }
                }
            }
            else
            {
                // 全てのターゲットを表示
                foreach (Renderer target in stage.GetComponentsInChildren<Renderer>())
                {
                    target.enabled = true;
                }
            }
        }
    }
}
