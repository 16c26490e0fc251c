/*
 * Story-playback engine that exposes each subsystem manager through a property, plus the actions a
 * reader can trigger during a scene. Each property fetches its manager with GetManager on every
 * access. Opening the backlog pauses system sounds, current sound effects and voices, and freezes
 * Unity time with a timeScale of 0. Closing it reverses those steps and sets timeScale back to 1.
 * Skipping sets StorySkipped, fades the UI to black and then calls End. The lifecycle overrides
 * reset wind, camera and light on load, turn off multi-touch while playing, and restore
 * multi-touch and clear StorySkipped on clear.
 */
namespace ScriptEngine.Story
{
    using System.Collections;

    using CSwing;

    using UnityEngine;

    /// <summary>
    /// エンジン
    /// </summary>
    public class StoryEngine : Engine
    {
        /// <summary>
        /// UIマネージャを取得
        /// </summary>
        public UIManager UI
        {
            get
            {
                // Each manager getter calls GetManager on every access instead of caching the
                // result.
                return GetManager<UIManager>();
            }
        }

        /// <summary>
        /// リソースマネージャを取得
        /// </summary>
        public ResourceManager Resource
        {
            get
            {
                return GetManager<ResourceManager>();
            }
        }

        /// <summary>
        /// メッセージマネージャを取得
        /// </summary>
        public MessageManager Message
        {
            get { return GetManager<MessageManager>(); }
        }
 
        /// <summary>
        /// ラベルマネージャを取得
        /// </summary>
        public LabelManager Label
        {
            get
            {
                return GetManager<LabelManager>();
            }
        }

        /// <summary>
        /// 条件式マネージャを取得
        /// </summary>
        public ConditionManager Condition
        {
            get
            {
                return GetManager<ConditionManager>();
            }
        }

        /// <summary>
        /// 画像マネージャを取得
        /// </summary>
        public ImageManager Image
        {
            get
            {
                return GetManager<ImageManager>();
            }
        }

        /// <summary>
        /// サウンドマネージャを取得
        /// </summary>
        public SoundManager Sound
        {
            get
            {
                return GetManager<SoundManager>();
            }
        }

        /// <summary>
        /// エフェクトマネージャを取得
        /// </summary>
        public EffectManager Effect
        {
            get
            {
                return GetManager<EffectManager>();
            }
        }

        /// <summary>
        /// アクターマネージャを取得
        /// </summary>
        public ActorManager Actor
        {
            get
            {
                return GetManager<ActorManager>();
            }
        }

        /// <summary>
        /// ステージマネージャを取得
        /// </summary>
        public StageManager Stage
        {
            get
            {
                return GetManager<StageManager>();
            }
        }

        /// <summary>
        /// カメラマネージャを取得
        /// </summary>
        public CameraManager Camera
        {
            get
            {
                return GetManager<CameraManager>();
            }
        }

        /// <summary>
        /// ライトマネージャを取得
        /// </summary>
        public LightManager Light
        {
            get
            {
                return GetManager<LightManager>();
            }
        }

        /// <summary>
        /// タイムラインマネージャを取得
        /// </summary>
        public TimelineManager Timeline
        {
            get
            {
                return GetManager<TimelineManager>();
            }
        }

        /// <summary>
        /// スパインマネージャを取得
        /// </summary>
        public SpineManager Spine
        {
            get
            {
                return GetManager<SpineManager>();
            }
        }

        /// <summary>
        /// システム音マネージャを取得
        /// </summary>
        public SystemSEManager SystemSE
        {
            get
            {
                return GetManager<SystemSEManager>();
            }
        }

        /// <summary>
        /// シナリオエンジンがスキップ状態
        /// </summary>
        public bool StorySkipped
        {
            // Within this class it is set only by OnSkip and cleared only by OnClear; the
            // protected setter also allows subclasses to change it.
            get; protected set;
        }

        /// <summary>
        /// スキップを強制終了
        /// </summary>
        public void ForceSkip()
        {
            // The fade and End run as a coroutine on this component, so this call returns before
            // the skip has finished.
            StartCoroutine(ForceSkipAsync());
        }

        /// <summary>
        /// スキップを強制終了する処理
        /// 完了時にスキップが終了する
        /// </summary>
        /// <returns>コルーチン</returns>
        private IEnumerator ForceSkipAsync()
        {
            // フェードアウトしてスキップ終了
            yield return Effect.FadeOut(EffectManager.FadeTarget.UI, Color.black, 0.3f);
            // End is reached only after the 0.3-second fade to black on the UI has completed.
            End();
        }

        /// <summary>
        /// バックログ用ログウィンドウを開く
        /// </summary>
        public void OpenLogWindow()
        {
            // The popup sound is started before system sounds are paused.
            SystemSE.Play(SystemSEManager.Popup);

            SystemSE.Pause();

            UI.LogWindow.Open();
            UI.Header.SetActive(false);

            // Only the effects and voices currently listed are paused. CloseLogWindow resumes
            // whatever the same lists hold when it runs.
            Sound.GetCurrentSEList().ForEach(x => Sound.PauseSE(x));
            Sound.GetCurrentVoiceList().ForEach(x => Sound.PauseVoice(x));

            // A timeScale of 0 stops scaled time, such as WaitForSeconds, while the log is open.
            // CloseLogWindow sets it to exactly 1, not to any earlier value.
            Time.timeScale = 0f;
        }

        /// <summary>
        /// バックログ用ログウィンドウを閉じる
        /// </summary>
        public void CloseLogWindow()
        {
            // The back sound is started before system sounds are resumed, mirroring the order in
            // OpenLogWindow.
            SystemSE.Play(SystemSEManager.Back);

            SystemSE.Resume();

            UI.LogWindow.Close();
            UI.Header.SetActive(true);
            // The voice played under the backlog's own voice ID is stopped before the paused scene
            // voices are resumed.
            Sound.StopVoice(MessageManager.LogVoiceId);

            Sound.GetCurrentSEList().ForEach(x => Sound.ResumeSE(x));
            Sound.GetCurrentVoiceList().ForEach(x => Sound.ResumeVoice(x));

            Time.timeScale = 1f;
        }
        
        /// <summary>
        /// オートトグルのON/OFF状態が切り替わったときのイベント
        /// </summary>
        /// <param name="isAuto">自動再生中か</param>
        public void OnToggleAuto(bool isAuto)
        {
            // The change sound plays in both directions of the toggle.
            SystemSE.Play(SystemSEManager.Change);

            // オートモードの切り替え
            if (isAuto)
            {
                Message.StartAutoMode();
            }
            else
            {
                Message.StopAutoMode();
            }
        }

        /// <summary>
        /// スキップ再生ボタンを押したときのイベント
        /// </summary>
        public void OnSkip()
        {
            // StorySkipped is set before ForceSkip starts the fade, so anything that reads it
            // during the fade already sees the skip.
            SystemSE.Play(SystemSEManager.Ok);

            // スキップ終了する
            StorySkipped = true;
            ForceSkip();
        }

        /// <summary>
        /// シナリオの開始時の処理
        /// </summary>
        protected override void OnLoad()
        {
            // These resets run each time a scenario loads, so wind, camera and light state from an
            // earlier scenario does not carry over. System sounds are registered at the same
            // point.
            Effect.ResetWind();
            Camera.ResetCamera();
            Light.ResetLight();
            SystemSE.Register();
        }

        /// <summary>
        /// シナリオの再生開始時の処理
        /// </summary>
        protected override void OnPlay()
        {
            // Multi-touch stays disabled for the whole time a scenario plays and is enabled again
            // in OnClear.
            Input.multiTouchEnabled = false;
        }

        /// <summary>
        /// シナリオの終了時の処理
        /// </summary>
        protected override void OnClear()
        {
            // The base cleanup runs first. The input and skip state changed by OnPlay and OnSkip
            // is then restored.
            base.OnClear();
            Input.multiTouchEnabled = true;
            StorySkipped = false;
        }
    }
}
