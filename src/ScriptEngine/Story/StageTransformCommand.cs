/*
 * Sets a 3D stage's local position and rotation from the optional x, y, z and rx, ry, rz
 * parameters, each declared with the current value as its default. Both vectors are built by
 * GetToValue from the stage's present values and the three parameters of that vector. An unknown
 * stage ID makes the command a no-op.
 */
namespace ScriptEngine.Story
{
    using static AbstractCommand;

    /// <summary>
    /// 3D背景の位置、回転設定
    /// </summary>
    [Command("3d", "stagetransform", "3D背景の位置、回転設定")]
    public class StageTransformCommand : AbstractTransformCommand
    {
        /// <summary>
        /// 対象のID
        /// </summary>
        [RequiredParameter("対象のID")]
        public StringParameter id;

        /// <summary>
        /// x座標
        /// </summary>
        [OptionalParameter("x座標値", "現在値")]
        public FloatParameter x;

        /// <summary>
        /// y座標
        /// </summary>
        [OptionalParameter("y座標値", "現在値")]
        public FloatParameter y;

        /// <summary>
        /// z座標
        /// </summary>
        [OptionalParameter("z座標値", "現在値")]
        public FloatParameter z;

        /// <summary>
        /// x軸の角度
        /// </summary>
        [OptionalParameter("x軸の角度", "現在値")]
        public FloatParameter rx;

        /// <summary>
        /// y軸の角度
        /// </summary>
        [OptionalParameter("y軸の角度", "現在値")]
        public FloatParameter ry;

        /// <summary>
        /// z軸の角度
        /// </summary>
        [OptionalParameter("z軸の角度", "現在値")]
        public FloatParameter rz;

        /// <summary>
        /// コマンドを実行します
        /// </summary>
        public override void Execute()
        {
            // ステージの取得
            StageController stage = Engine.Stage.GetStage(id);
            // A missing stage ends the command with no change.
            if (stage == null)
            {
                return;
            }

            // 変形
            stage.localPosition = GetToValue(stage.localPosition, x, y, z);
            // The current local angles are passed as the base in the same way as the position, so
            // each axis is resolved on its own through GetToValue.
            stage.localEulerAngles = GetToValue(stage.localEulerAngles, rx, ry, rz);
        }
    }
}
