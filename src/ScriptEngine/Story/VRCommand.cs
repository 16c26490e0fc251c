/*
 * Switches story playback into a VR or gyro viewing mode, or lets the reader choose between them.
 * Execute settles the mode, forcing gyro while the engine skips, resets voice spatialization, and
 * assigns one of three coroutines. The selection routine runs a choice window, records the choice
 * on the camera manager, and continues into the VR or gyro routine inside the same coroutine. Both
 * of those routines end by enabling gyro camera control and resetting the camera's initial
 * rotation.
 */
namespace ScriptEngine.Story
{
    using System.Collections;

    using static AbstractCommand;

    using UnityEngine;

    /// <summary>
    /// VR再生モードの切り替え
    /// </summary>
    [Command("3d", "vr", "VR再生モードの切り替え")]
    public class VRCommand : AbstractCommand<StoryEngine>
    {
        /// <summary>
        /// 再生モードタイプ
        /// </summary>
        public enum PlayMode
        {
            /// <summary>
            /// 無し
            /// </summary>
            None,

            /// <summary>
            /// VR再生
            /// </summary>
            VR,

            /// <summary>
            /// ジャイロ再生
            /// </summary>
            Gyro,

            /// <summary>
            /// VR再生かジャイロ再生かを選択
            /// </summary>
            Select
        }

        /// <summary>
        /// 再生モード
        /// </summary>
        [OptionalParameter("再生モード", "Select")]
        public EnumParameter<PlayMode> mode;

        /// <summary>
        /// コマンドを実行します
        /// </summary>
        public override void Execute()
        {
            // An unset mode falls back to Select, which matches the parameter's declared default.
            PlayMode mode = this.mode.GetValue(PlayMode.Select);

            // スキップ中は強制的にジャイロ再生
            if (Engine.IsSkip)
            {
                // Skipping overrides any requested mode, so no preparation window, countdown or
                // choice window appears.
                mode = PlayMode.Gyro;
            }

            // 音声の空間配置を戻す
            Engine.Sound.SetVoiceSpatializer(false, 1f, 2f, 50f);

            // PlayMode.None matches no case, so ExecutionRoutine stays unset and only the voice
            // reset above takes effect.
            switch (mode)
            {
                case PlayMode.VR:
                    // VRモードの開始処理
                    ExecutionRoutine = StartVRMode();
                    break;
                case PlayMode.Gyro:
                    // ジャイロモードの開始処理
                    ExecutionRoutine = StartGyroMode();
                    break;
                case PlayMode.Select:
                    // 選択モードの開始処理
                    ExecutionRoutine = SelectPlayMode();
                    break;
            }
        }

        /// <summary>
        /// VRモードの開始処理
        /// </summary>
        private IEnumerator StartVRMode()
        {
            // VR準備中を表示
            Engine.UI.VRPreparationWindow.Open();
            // The preparation window must complete before the camera switches to full VR, and the
            // switch itself is awaited.
            yield return Engine.UI.VRPreparationWindow.WaitForComplete();
            yield return GameCameraController.Instance.SetVRMode(GameCameraController.VRMode.FULL);

            // VRメッセージ
            Engine.UI.VRPreparationWindow.Close();

            // カウントダウン
            Engine.UI.MainCover.Alpha = 0f;
            // MainCover is transparent only while the countdown runs on the VR canvas, and it is
            // set back to opaque once the countdown completes.
            Engine.UI.VRCanvas.SetActive(true);
            Engine.UI.VRCountDownWindow.Open();

            // カウント終了
            yield return Engine.UI.VRCountDownWindow.WaitForComplete();

            Engine.UI.MainCover.Alpha = 1f;
            Engine.UI.VRCanvas.SetActive(false);
            Engine.UI.VRCountDownWindow.Close();

            // VRヘッダー表示
            Engine.UI.VRModeHeader.SetActive(true);
            // The VR header is activated but starts hidden; touching the screen calls Show to
            // reveal it.
            Engine.UI.VRModeHeader.Hide();

            // ヘッダー表示切り替え
            Engine.UI.TouchScreen.TouchStart(Engine.UI.VRModeHeader.Show, false);

            // きりのいいところまで待機
            yield return new WaitForSeconds(0.1f);

            // The message window is hidden after the 0.1-second wait, which runs in scaled time.
            Engine.UI.MessageWindow.SetVisible(false);

            // ジャイロを有効
            Engine.Camera.ChangeGyroControl(true);
            GameCameraController.Instance.ResetInitialRotation();
        }

        /// <summary>
        /// ジャイロモードの開始処理
        /// </summary>
        private IEnumerator StartGyroMode()
        {
            yield return GameCameraController.Instance.SetVRMode(GameCameraController.VRMode.SIMPLE);

            // ジャイロヘッダー表示
            Engine.UI.GyroModeHeader.SetActive(true);

            // ヘッダー表示切り替え
            Engine.UI.TouchScreen.TouchStart(() =>
            {
                // Touches toggle the gyro header and the message window only while gyro control is
                // on. Each touch flips both, so they stay in step if they start in step.
                if (Engine.Camera.IsGyroControl)
                {
                    Engine.UI.GyroModeHeader.SetVisible(!Engine.UI.GyroModeHeader.IsVisible);
                    Engine.UI.MessageWindow.SetVisible(!Engine.UI.MessageWindow.IsVisible);
                }
            }, false);

            // ジャイロを有効
            Engine.Camera.ChangeGyroControl(true);
            GameCameraController.Instance.ResetInitialRotation();
        }

        /// <summary>
        /// 再生モードを選択
        /// </summary>
        private IEnumerator SelectPlayMode()
        {
            // 選択UIを表示
            Engine.UI.PlayModeSettingWindow.Open();
            yield return Engine.UI.PlayModeSettingWindow.WaitForComplete();
            Engine.UI.PlayModeSettingWindow.Close();

            // Any result other than VR leads to gyro mode. Yielding the chosen routine runs it
            // inside this same coroutine.
            if (Engine.UI.PlayModeSettingWindow.IsVRMode)
            {
                Engine.Camera.SelectedVRMode = GameCameraController.VRMode.FULL;
                yield return StartVRMode();
            }
            else
            {
                Engine.Camera.SelectedVRMode = GameCameraController.VRMode.SIMPLE;
                yield return StartGyroMode();
            }
        }
    }
}
