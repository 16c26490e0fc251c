/*
 * Plays a Spine animation from a SkeletonDataAsset on an image layer, with a position, scale and
 * angle. PreExecute registers the skeleton asset and any extra resources listed as bundle/asset
 * pairs. Execute starts playback through Engine.Spine and sets up the returned graphic. The script
 * waits for the animation only when wait is true and loop is false.
 */
using Spine.Unity;
using System.Collections;
using UnityEngine;

namespace ScriptEngine.Story
{
	/// <summary>
	/// spineplay.
	/// Spineアニメーションの再生
	/// </summary>
	[CommandAttribute("spine", "spineplay", "Spineアニメーションの再生")]
	public class SpinePlayCommand : AbstractCommand<StoryEngine>
	{
		[RequiredParameter("再生するSpineアニメーション")]
		public StringParameter src;
		[OptionalParameter("識別するためのID", "srcで指定した文字列")]
		public StringParameter id;
		[OptionalParameter("表示対象のレイヤー", "Foreground")]
		public EnumParameter<ImageManager.TargetLayer> layer;
		[OptionalParameter("x軸の表示位置", "0")]
		public FloatParameter x;
		[OptionalParameter("y軸の表示位置", "0")]
		public FloatParameter y;
		[OptionalParameter("x軸の拡大率", "1")]
		public FloatParameter sx;
		[OptionalParameter("y軸の拡大率", "1")]
		public FloatParameter sy;
		[OptionalParameter("角度", "0")]
		public FloatParameter angle;
		[OptionalParameter("再生前の遅延時間", "0")]
		public FloatParameter delay;
		[OptionalParameter("ループ再生するかどうか", "false")]
		public BoolParameter loop;
		[OptionalParameter("アニメーション後に自動で削除するかどうか", "true")]
		public BoolParameter delete;
		[OptionalParameter("アニメーションの終了を待機するかどうか", "false")]
		public BoolParameter wait;
		[OptionalParameter("アニメーションの再生に必要なリソース一覧")]
		public AssetFileListParameter resources;

		string _spineId;

		public SpinePlayCommand ()
		{
		}

		public override void PreExecute ()
		{
			_spineId = src.GetValue ();
			Engine.Resource.Register (_spineId, null, false);
			if (resources.HasValue) {
				// Each resource entry uses the split from AssetFileListParameter.Parse; for
				// example, "pack::atlas" registers asset "atlas" from bundle "pack".
				resources.GetValue ().ForEach (x => Engine.Resource.Register (x.AssetName, x.AssetBundleName, false));
			}
		}

		public override void Execute ()
		{
			SkeletonDataAsset asset = Engine.Resource.GetAsset<SkeletonDataAsset> (_spineId);
			// If the skeleton asset cannot be found, no animation is played.
			if (asset == null) {
				return;
			}
			string animationId = id.GetValue (_spineId);
			ImageManager.TargetLayer targetLayer = layer.GetValue (ImageManager.TargetLayer.Foreground);
			float delayTime = delay.GetValue (0f);
			bool playLoop = loop.GetValue (false);
			bool deleteAfterPlay = delete.GetValue (true);
			bool waitPlay = wait.GetValue (false);
			Spine.SkeletonData skeletonData = asset.GetSkeletonData (true);
			var animationData = Engine.Spine.PlayAnimation (animationId, asset, targetLayer, delayTime, playLoop, deleteAfterPlay);
			var graphic = animationData.Graphic;
			// The graphic takes its size from the skeleton data's width and height, but only when
			// skeleton data is available.
			if (skeletonData != null) {
				graphic.SetSize (skeletonData.Width, skeletonData.Height);
			}
			graphic.SetPosition (x.GetValue (0f), y.GetValue (0f));
			graphic.SetScale (sx.GetValue (1f), sy.GetValue (1f));
			graphic.SetAngle (angle.GetValue (0f));
			if (!playLoop) {
				// When loop is set, the wait parameter is ignored and the script continues at
				// once.
				if (waitPlay) {
					ExecutionRoutine = WaitForAnimation (animationData.Coroutine);
				}
			}
			// When skipping, the track jumps to its end so the final pose shows at once. A delayed
			// animation has no track until its delay has passed.
			if (Engine.IsSkip && animationData.Entry != null) {
				animationData.Entry.Time = animationData.Entry.EndTime;
			}
		}

		/// <summary>
		/// Wraps the playback's yield instruction in a coroutine so it can serve as
		/// ExecutionRoutine.
		/// </summary>
		IEnumerator WaitForAnimation (YieldInstruction routine)
		{
			yield return routine;
		}
	}
}
