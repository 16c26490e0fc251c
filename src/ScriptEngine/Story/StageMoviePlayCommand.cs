/*
 * Plays a video on a named object inside a 3D stage, either as an immediate script step or under a
 * timeline's control. PreExecute runs first. It registers the command with the timeline when a
 * timeline ID is given, and in every case registers the URL as a temporary resource, whose file
 * path is read later. In the direct path, Execute builds a coroutine that loads the movie and
 * plays it once a controller arrives. In the timeline path, Initialize loads the movie and keeps
 * the controller, and the playback overrides then drive that stored controller, so they rely on
 * Initialize having succeeded.
 */
namespace ScriptEngine.Story
{
    using System.Collections;

    using static AbstractCommand;

    using UnityEngine;

    /// <summary>
    /// 動画再生
    /// </summary>
    [Command("3d", "stagemovieplay", "3D背景の一部に動画を流す")]
    public class StageMoviePlayCommand : AbstractTimelineTargetCommand
    {
        /// <summary>
        /// タイムライン制御用のID
        /// </summary>
        [OptionalParameter("タイムライン制御用のID")]
        public StringParameter timelineId;

        /// <summary>
        /// 対象のID
        /// </summary>
        [RequiredParameter("対象のID")]
        public StringParameter id;

        /// <summary>
        /// 動画を流すオブジェクト名
        /// </summary>
        [RequiredParameter("動画を流すオブジェクト名")]
        public StringParameter target;

        /// <summary>
        /// 動画のURL
        /// </summary>
        [RequiredParameter("動画のURL")]
        public StringParameter url;

        /// <summary>
        /// 動画ファイル
        /// </summary>
        private TemporaryFile _movieFile;

        /// <summary>
        /// 動画にアクセスするためのステージID
        /// </summary>
        private string _stageId;

        /// <summary>
        /// 動画にアクセスするためのオブジェクト名
        /// </summary>
        private string _targetName;

        /// <summary>
        /// 動画のパス
        /// </summary>
        private string _filePath;

        /// <summary>
        /// ムービーコントローラ
        /// </summary>
        private StageManager.MovieController _controller;

        /// <summary>
        /// 動画の長さ
        /// </summary>
        private float _duration = -1f;

        /// <summary>
        /// 動画のキャッシュ名
        /// </summary>
        private static readonly string _movieCacheName = "7c20e6afd278f4ee2a151df3f9c9188e.mp4";

        /// <summary>
        /// 実行前の初期化処理を行います
        /// </summary>
        public override void PreExecute()
        {
            // A timeline ID means playback is driven through Initialize and the playback overrides
            // below rather than by Execute.
            if (timelineId.HasValue)
            {
                Engine.Timeline.Register(timelineId, this);
            }

            // The cache name is a shared constant, so every instance of this command passes the
            // same name whatever its URL is.
            _movieFile = Engine.Resource.RegisterTemporary(url, _movieCacheName);
        }

        /// <summary>
        /// コマンドを実行します
        /// </summary>
        public override void Execute()
        {
            // タイムライン制御の場合はここで落としておく
            if (timelineId.HasValue)
            {
                // Timeline-controlled instances build nothing here and leave ExecutionRoutine
                // unset; the timeline calls Initialize instead.
                return;
            }

            // パラメータ初期化
            InitializeParameter();

            // 実行処理
            ExecutionRoutine = StartMovie();
        }

        /// <summary>
        /// 動画を流すシーケンス
        /// </summary>
        /// <returns>コルーチン</returns>
        private IEnumerator StartMovie()
        {
            // If the temporary file has not been downloaded, the coroutine ends without loading,
            // and no video appears for this step.
            if (!_movieFile.IsDownloaded)
            {
                yield break;
            }

            // The coroutine waits on whatever LoadMovie returns. A null controller in the callback
            // means loading failed, and playback is then skipped.
            yield return Engine.Stage.LoadMovie(_stageId, _targetName, _filePath, controller =>
            {
                if (controller != null)
                {
                    controller.Play();
                }
            });
        }

        /// <summary>
        /// パラメータの初期化を行います
        /// </summary>
        private void InitializeParameter()
        {
            // Values are read at execution time. This must run after PreExecute, because _filePath
            // comes from the temporary file created there.
            _stageId = id.GetValue();
            _targetName = target.GetValue();
            _filePath = _movieFile.FilePath;
        }

        // -----------------------------------------------
        // タイムライン制御
        // -----------------------------------------------

        /// <summary>
        /// 制御前の初期化を行います
        /// </summary>
        public override void Initialize()
        {
            // A missing download is reported through IsInvalid, and _controller stays null.
            if (!_movieFile.IsDownloaded)
            {
                IsInvalid = true;
                return;
            }

            // パラメータの初期化
            InitializeParameter();

            // 初期化処理を開始する
            IsInitializing = true;
            // IsInitializing stays true until this callback runs, whether or not the load
            // succeeded, so the asynchronous load can be waited on.
            Engine.Stage.LoadMovie(_stageId, _targetName, _filePath, (controller) =>
            {
                if (controller == null)
                {
                    // A failed load leaves _controller null and flags the command as invalid.
                    IsInvalid = true;
                }
                else
                {
                    _controller = controller;
                }

                IsInitializing = false;
            });
        }

        /// <summary>
        /// 制御開始時のイベント
        /// </summary>
        public override void OnStart()
        {
            // _controller is set only by the load callback in Initialize, so this needs a
            // successful Initialize first.
            _controller.Play();
        }

        /// <summary>
        /// 制御完了時のイベント
        /// </summary>
        /// <param name="isSeeking">シーク中かどうか</param>
        public override void OnComplete(bool isSeeking)
        {
            if (isSeeking)
            {
                // When the timeline completes while seeking, the video is moved to its full
                // duration, which puts it at its end.
                _controller.Seek(GetDuration());
            }
        }

        /// <summary>
        /// 指定時刻から再生を行います
        /// </summary>
        /// <param name="time">再生開始時刻</param>
        public override void GotoAndPlay(float time)
        {
            // Play is issued before Seek, so the video is already running when it lands at the
            // requested time.
            _controller.Play();
            _controller.Seek(time);
        }

        /// <summary>
        /// 指定時刻から停止を行います
        /// </summary>
        /// <param name="time">停止時刻</param>
        public override void GotoAndStop(float time)
        {
            // Pause comes before Seek, so the video is held at the requested time.
            _controller.Pause();
            _controller.Seek(time);
        }

        /// <summary>
        /// タイムラインの状態を先頭に戻します
        /// </summary>
        public override void Reset()
        {
            // 状態をリセット
            _controller.Stop();
        }

        /// <summary>
        /// コマンドの実行にかかる秒数を取得します
        /// </summary>
        /// <returns>コマンドの秒数</returns>
        public override float GetDuration()
        {
            // A value of -1 means the duration has not been read yet. The controller is asked once
            // and the result is cached. For example, a first call that returns 12.5 makes later
            // calls return 12.5 without asking again.
            if (_duration == -1f)
            {
                _duration = _controller.GetDuration();
            }

            return _duration;
        }
    }
}
