/*
 * Holds a looping alpha curve for battle fade effects: it rises from 0 to 1 over LONG_DURATION,
 * holds 1 for 0.5 s, falls back to 0 over LONG_DURATION and holds 0 for another 0.5 s before
 * repeating. GetFadeInOutLoopAlpha samples it at the current time.
 */
using UnityEngine;

namespace Game
{
    /// <summary>
    /// バトルのアニメーションのカーブを定義するクラス
    /// </summary>
    public class BattleAnimationCurveDefine : ScriptableObject
    {
        public AnimationCurve fadeInOutLoop = new AnimationCurve() {
            postWrapMode = WrapMode.Loop,
            preWrapMode  = WrapMode.Loop,
            keys = new Keyframe[] {
                new Keyframe( 0.0f,                                             0.0f ),
                new Keyframe( DalnomexCommonAnimation.LONG_DURATION,                1.0f ),
                new Keyframe( DalnomexCommonAnimation.LONG_DURATION + 0.5f,         1.0f ),
                new Keyframe( DalnomexCommonAnimation.LONG_DURATION + 0.5f + DalnomexCommonAnimation.LONG_DURATION,             0.0f ),
                new Keyframe( DalnomexCommonAnimation.LONG_DURATION + 0.5f + DalnomexCommonAnimation.LONG_DURATION + 0.5f,     0.0f ),
            }
        };

        /// <summary>
        /// <paramref name="scaledTime"/>=trueのとき、Time.timeスケールされた時の、フェードインアウトループのAlpha値を取得する
        /// </summary>
        /// <param name="scaledTime">Time.timeスケールされた時間を使用するかどうか</param>
        /// <param name="timeScale">time.timeスケールされた時のカーブスケール</param>
        public float GetFadeInOutLoopAlpha( bool scaledTime = false, float timeScale = 1.0f )
        {
            // Unscaled time by default, so the fade keeps running while Time.timeScale is 0;
            // timeScale multiplies the sample time, e.g. 2 runs the loop twice as fast.
            var currentTime = scaledTime == false ? Time.unscaledTime : Time.time;
            return fadeInOutLoop.Evaluate( currentTime * timeScale );
        }
    }
}
