/*
 * Starts a BGM from an audio group asset, either right away in Execute or as a timeline target
 * when timelineId is given. PreExecute keeps src as the asset id and registers it.
 * InitializeParameter loads the group, takes its main AudioDefine and fills the playback fields,
 * with loop points falling back to the values stored in that define. Playback goes through
 * Engine.Sound as an immediate PlayBGM or a FadeInBGM, chosen by whether the fade time is
 * positive. Under the timeline, OnStart skips a BGM already playing under the same id, and seeking
 * to a negative time stops it.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

namespace ScriptEngine.Story
{
	/** BGMの再生 */
	[AbstractCommand.Command("sound", "bgmplay", "BGMの再生")]
	public class BGMPlayCommand : AbstractTimelineTargetCommand
	{
		/** タイムライン制御用のID */
		[AbstractCommand.OptionalParameter("タイムライン制御用のID")]
		public StringParameter timelineId;
		/** 再生するBGM */
		[AbstractCommand.RequiredParameter("再生するBGM")]
		public StringParameter src;
		/** 識別するためのID */
		[AbstractCommand.OptionalParameter("識別するためのID", "srcで指定した文字列")]
		public StringParameter id;
		/** 再生時の音量(0.0〜1.0) */
		[AbstractCommand.OptionalParameter("再生時の音量(0.0〜1.0)", "1")]
		public FloatParameter volume;
		/** ループ再生するかどうか */
		[AbstractCommand.OptionalParameter("ループ再生するかどうか", "true")]
		public BoolParameter loop;
		/** ループ時の開始位置(秒) */
		[AbstractCommand.OptionalParameter("ループ時の開始位置(秒)", "AudioDefineの設定値")]
		public FloatParameter loopStart;
		/** ループ時の終了位置(秒) */
		[AbstractCommand.OptionalParameter("ループ時の終了位置(秒)", "AudioDefineの設定値")]
		public FloatParameter loopEnd;
		/** 指定の時間(秒)フェードインしながら再生する */
		[AbstractCommand.OptionalParameter("指定の時間(秒)フェードインしながら再生する", "0")]
		public FloatParameter fadeTime;
		/** フェードの終了を待機するかどうか */
		[AbstractCommand.OptionalParameter("フェードの終了を待機するかどうか", "false")]
		public BoolParameter wait;

		/// <summary>
		/// Asset id taken from src; it is also the fallback for _id.
		/// </summary>
		private string _bgmId;
		/// <summary>
		/// Null until a group with a main define has been loaded; Execute and OnStart then return
		/// without playing.
		/// </summary>
		private TalsaRa.AudioDefine _define;
		/// <summary>
		/// The id the BGM is played and stopped under; it falls back to the src string, so two
		/// plays of the same src without an id share one id.
		/// </summary>
		private string _id;
		private float _volume;
		private bool _loop;
		private float _loopStart;
		private float _loopEnd;
		private float _fadeTime;
		private bool _wait;


		// =================================================================
		// ScriptEngine.ICommand の実装

		public override void PreExecute()
		{
			// タイムライン制御でも使用するのでPreExecuteで行う
			if(timelineId.HasValue) Engine.Timeline.Register(timelineId, this);

			_bgmId = src.GetValue();
			Engine.Resource.Register(_bgmId);
		}

		public override void Execute()
		{
			// タイムライン制御を行うので、無効にする
			if(timelineId.HasValue) return;

			InitializeParameter();
			if(_define == null) return;

			// スキップ時、またはフェードインの秒数が指定されていない場合は即時再生
			if(Engine.IsSkip || _fadeTime <= 0.0f) {
				Engine.Sound.PlayBGM(
					_id, _define.clip, _loop, _loopStart, _loopEnd, _volume
				);
				return;
			}

			var routine =
				Engine.Sound.FadeInBGM(
					_id, _define.clip, _loop, _loopStart, _loopEnd, _volume, _fadeTime
				);
			// Only the fade-in path can wait, because immediate playback returned above.
			if(_wait) {
				ExecutionRoutine = WaitForFade(routine);
			}
		}

		// フェード終了まで待機
		IEnumerator WaitForFade(YieldInstruction fadeRoutine)
		{
			yield return fadeRoutine;
		}


		// =================================================================
		// AbstractTimelineTargetCommand の実装

		// パラメータを初期化
		private void InitializeParameter()
		{
			// Either null check returns early and leaves the other fields as any earlier call set
			// them.
			var audioGroupDefine = Engine.Resource.GetAsset<TalsaRa.AudioGroupDefine>(_bgmId);
			if(audioGroupDefine == null) return;

			_define = audioGroupDefine.main;
			if(_define == null) return;

			_id = id.GetValue(_bgmId);
			_volume = volume.GetValue(1.0f);
			_loop = loop.GetValue(true);
			// Omitted loop points use loopSTime and loopETime from the main define.
			_loopStart = loopStart.GetValue(_define.loopSTime);
			_loopEnd = loopEnd.GetValue(_define.loopETime);
			_fadeTime = fadeTime.GetValue(0);
			_wait = wait.GetValue(false);
		}

		// 初期化時
		public override void Initialize()
		{
			InitializeParameter();
		}

		// 実行開始時
		public override void OnStart()
		{
			// If the group or its main define is missing, nothing plays.
			if(_define == null) return;

			// すでに再生中の場合は再生しない
			if(Engine.Sound.GetCurrentBGMList().Contains(_id)) {
				// The check is by id, not by clip, so a different clip under the same id is also
				// left alone.
				return;
			}

			if(_fadeTime > 0) {
				Engine.Sound.FadeInBGM(
					_id, _define.clip, _loop, _loopStart, _loopEnd, _volume, _fadeTime
				);
			}
			else {
				Engine.Sound.PlayBGM(
					_id, _define.clip, _loop, _loopStart, _loopEnd, _volume
				);
			}
		}

		// 時刻指定で再生時
		public override void GotoAndPlay(float time)
		{
			// ストーリー開始時の再初期化
			if(time < 0.0f) {
				// Times of zero or more leave current playback untouched; only a negative time
				// stops the BGM under this id.
				Engine.Sound.StopBGM(_id);
			}
		}

		// 時刻指定で停止時
		public override void GotoAndStop(float time)
		{
			// ストーリー開始時の再初期化
			if(time < 0.0f) {
				// Same rule as GotoAndPlay.
				Engine.Sound.StopBGM(_id);
			}
		}
	}
}
