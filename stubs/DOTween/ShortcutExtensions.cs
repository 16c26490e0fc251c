// Stands in for DOTween's shortcut extensions (DG.Tweening.ShortcutExtensions): tweens of a Transform's
// local position, rotation and scale, and kill/play/pause by component.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Builds Transform tweens. Whole-vector moves and scales go through DOTween.To. Single-axis
    /// tweens and rotations go through DOTween.Make with their own lerp, plus an onStartupValues
    /// hook that sets the end once the start is known. Every tween gets the Transform as its
    /// target, and DOKill, DOPlay and DOPause match on that target.
    /// </summary>
    public static class ShortcutExtensions
    {
        static TweenerCore<Vector3, Vector3, VectorOptions> Vector(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 end, float duration, object target)
        {
            TweenerCore<Vector3, Vector3, VectorOptions> t = DOTween.To(getter, setter, end, duration);
            t.target = target;
            return t;
        }

        static TweenerCore<Vector3, Vector3, VectorOptions> Axis(DOGetter<Vector3> getter, DOSetter<Vector3> setter, int axis, float end, float duration, object target)
        {
            // Only one component moves; the others keep whatever they hold while the tween runs.
            TweenerCore<Vector3, Vector3, VectorOptions> t = DOTween.Make<Vector3, Vector3, VectorOptions>(getter, setter, Vector3.zero, duration,
                v => v, (a, b) => a + b, (a, b) => a - b,
                (a, b, f) => { Vector3 cur = getter(); cur[axis] = a[axis] + (b[axis] - a[axis]) * f; return cur; });
            t.onStartupValues = tw => { Vector3 e = tw.startValue; e[axis] = tw.isRelative ? tw.startValue[axis] + end : end; tw.endValue = e; };
            t.target = target;
            return t;
        }

        /// <summary>
        /// The snapping argument is ignored here and in DOLocalMoveX/Y, unlike DOTween, where true
        /// rounds the tweened values to whole numbers.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(() => target.localPosition, v => target.localPosition = v, endValue, duration, target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(() => target.localPosition, v => target.localPosition = v, 0, endValue, duration, target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(() => target.localPosition, v => target.localPosition = v, 1, endValue, duration, target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(() => target.localScale, v => target.localScale = v, endValue, duration, target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return Vector(() => target.localScale, v => target.localScale = v, new Vector3(endValue, endValue, endValue), duration, target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleX(this Transform target, float endValue, float duration)
        {
            return Axis(() => target.localScale, v => target.localScale = v, 0, endValue, duration, target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleY(this Transform target, float endValue, float duration)
        {
            return Axis(() => target.localScale, v => target.localScale = v, 1, endValue, duration, target);
        }

        static TweenerCore<Quaternion, Vector3, QuaternionOptions> Rotate(DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 endValue, float duration, RotateMode mode, object target)
        {
            TweenerCore<Quaternion, Vector3, QuaternionOptions> t = DOTween.Make<Quaternion, Vector3, QuaternionOptions>(getter, setter, endValue, duration,
                q => q.eulerAngles, (a, b) => a + b, (a, b) => a - b, (a, b, f) => Quaternion.Euler(a + (b - a) * f));
            t.plugOptions.rotateMode = mode;
            t.onStartupValues = tw =>
            {
                if (tw.plugOptions.rotateMode != RotateMode.Fast || tw.isRelative) return;
                // The shortest way round: each angle of the end is brought within 180 degrees of the start.
                Vector3 e = tw.endValue;
                for (int i = 0; i < 3; i++)
                {
                    float d = e[i] - tw.startValue[i];
                    d = d - 360f * Mathf.Floor((d + 180f) / 360f);
                    e[i] = tw.startValue[i] + d;
                }
                tw.endValue = e;
            };
            t.target = target;
            return t;
        }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(() => target.localRotation, q => target.localRotation = q, endValue, duration, mode, target);
        }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(() => target.rotation, q => target.rotation = q, endValue, duration, mode, target);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        public static int DOPlay(this Component target)
        {
            int n = 0;
            foreach (Tween t in TweenManager.All)
            {
                if (!t.active || !Equals(t.target, target) || t.isPlaying || t.isComplete) continue;
                t.isPlaying = true;
                n++;
            }
            return n;
        }

        public static int DOPause(this Component target)
        {
            int n = 0;
            foreach (Tween t in TweenManager.All)
            {
                if (!t.active || !Equals(t.target, target) || !t.isPlaying) continue;
                t.isPlaying = false;
                if (t.onPause != null) t.onPause();
                n++;
            }
            return n;
        }
    }
}
