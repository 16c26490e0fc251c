/*
 * Defines a looping fade curve and samples it by clock time to give a pulsing alpha value.
 */
using UnityEngine;

public class BattleAnimationCurveDefine : ScriptableObject
{
	/// <summary>
	/// Loop wrap modes repeat one cycle of 2 × LONG_DURATION + 1 seconds: rise from 0 to 1, hold 1
	/// for 0.5s, fall back to 0, then rest at 0 for 0.5s.
	/// </summary>
	public AnimationCurve fadeInOutLoop = new AnimationCurve(
		new Keyframe(0f,0f),
		new Keyframe(DalnomexCommonAnimation.LONG_DURATION,1f),
		new Keyframe(DalnomexCommonAnimation.LONG_DURATION + 0.5f,1f),
		new Keyframe(DalnomexCommonAnimation.LONG_DURATION +0.5f + DalnomexCommonAnimation.LONG_DURATION ,0f),
		new Keyframe(DalnomexCommonAnimation.LONG_DURATION+ 0.5f + DalnomexCommonAnimation.LONG_DURATION +0.5f,0f))
	{
		postWrapMode = WrapMode.Loop,
		preWrapMode = WrapMode.Loop,
	};

	public float GetFadeInOutLoopAlpha(bool scaledTime = false, float timeScale = 1)
	{
		// scaledTime picks Time.time, so changing Time.timeScale affects the pulse; the default
		// unscaled clock ignores it. The timeScale argument multiplies either clock, so 2 runs the
		// cycle twice as fast.
		float time = scaledTime ? Time.time : Time.unscaledTime;
		return fadeInOutLoop.Evaluate(time * timeScale);
	}
}
