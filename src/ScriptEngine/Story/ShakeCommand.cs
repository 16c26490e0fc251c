/*
 * Shakes the UI root by random offsets and can flash a white cover at the same time. The shake is
 * built as a chain of tweens, and the whole command does nothing while the engine is skipping.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.Events;

namespace ScriptEngine.Story
{
	/// <summary>
	/// shake.
	/// 画面を揺らす
	/// </summary>
	[CommandAttribute("effect", "shake", "画面を揺らす")]
	public class ShakeCommand : AbstractCommand<StoryEngine>
	{
		/// <summary>
		/// 揺れの強度
		/// </summary>
		[OptionalParameter("揺れの強度", "10")]
		public FloatParameter strength;
		/// <summary>
		/// 揺れる回数
		/// </summary>
		[OptionalParameter("揺れる回数", "2")]
		public FloatParameter count;
		/// <summary>
		/// フラッシュするかどうか
		/// </summary>
		[OptionalParameter("フラッシュするかどうか", "true")]
		public BoolParameter flash;
		/// <summary>
		/// 揺らす前の遅延時間
		/// </summary>
		[OptionalParameter("揺らす前の遅延時間", "0")]
		public FloatParameter delay;

		public ShakeCommand ()
		{
		}

		public override void Execute ()
		{
			if (Engine.IsSkip) {
				return;
			}
			float positionStrength = strength.GetValue (10f);
			// The count is truncated to an int, so 2.7 gives 2 shakes, and zero or less adds none.
			int shakeCount = (int)count.GetValue (2f);
			SerialTween serial = Engine.Tween.Serial ();
			for (int i = 0; i < shakeCount; i++) {
				// Each shake lasts 0.18 s and moves the root in a random direction. The distance
				// eases from strength down to zero; for example, a strength of 10 starts 10 units
				// away.
				serial.AddTween (Engine.Tween.To (1f, 0f, 0.18f, t => {
					Engine.UI.Root.SetPosition (UnityEngine.Random.insideUnitCircle.normalized * positionStrength * t);
				}).Ease (Easing.CubicIn).Delay (0f, 0.05f));
			}
			ParallelTween parallel = Engine.Tween.Parallel (serial);
			if (flash.GetValue (true)) {
				// The flash runs in parallel with the shakes: the cover turns white and its
				// transition goes from 0.7 to 0 over 0.18 s.
				Engine.UI.UICover.SetColor (Color.white);
				Engine.UI.UICover.ResetTransition ();
				parallel.AddTween (Engine.Tween.To (0.7f, 0f, 0.18f, x => {
					Engine.UI.UICover.UpdateTransition (x);
				}).Ease (Easing.CubicIn));
			}
			AbstractTween tween = parallel;
			if (delay.HasValue) {
				tween = tween.Delay (delay);
			}
			// When the tween stops, the root is moved back to zero and the cover is reset, so no
			// offset or tint is left behind.
			tween.OnStop (() => {
				Engine.UI.Root.SetPosition (Vector2.zero);
				Engine.UI.UICover.ResetTransition ();
			}).Play ();
		}
	}
}
