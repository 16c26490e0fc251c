/*
 * Blends from and to at each progress the base AbstractTween passes to Apply and hands the result
 * to the setter. The blend function is chosen once per closed type T by FindInterpolation and kept
 * in a static field, so the type checks run once per T rather than every frame.
 */
using System;
using UnityEngine;

namespace ScriptEngine
{
    /// <summary>
    /// Moves a value from one end to the other and hands each step to a setter. Values may be
    /// float, Vector2, Vector3, Vector4, Quaternion or Color.
    /// </summary>
    public class ValueTween<T> : AbstractTween
    {
        private static readonly Func<T, T, float, T> Interpolate = FindInterpolation();

        protected T from;
        protected T to;
        protected float duration;
        protected Action<T> setter;

        public ValueTween(TweenTicker ticker, T from, T to, float duration, Action<T> setter)
            : base(ticker)
        {
            this.from = from;
            this.to = to;
            // A negative duration is stored as 0, so BodyDuration is never negative.
            this.duration = Mathf.Max(0f, duration);
            this.setter = setter;
        }

        public override float BodyDuration
        {
            get { return duration; }
        }

        protected override void Apply(float progress, bool playing)
        {
            if (setter != null)
            {
                // Example: from 2, to 6, progress 0.25 gives 2 + (6 - 2) × 0.25 = 3 to the setter.
                setter(Interpolate(from, to, progress));
            }
        }

        private static Func<T, T, float, T> FindInterpolation()
        {
            Type type = typeof (T);
            if (type == typeof (float))
            {
                return (a, b, t) => (T)(object)((float)(object)a + ((float)(object)b - (float)(object)a) * t);
            }
            if (type == typeof (Vector2))
            {
                return (a, b, t) => (T)(object)((Vector2)(object)a + ((Vector2)(object)b - (Vector2)(object)a) * t);
            }
            if (type == typeof (Vector3))
            {
                return (a, b, t) => (T)(object)((Vector3)(object)a + ((Vector3)(object)b - (Vector3)(object)a) * t);
            }
            if (type == typeof (Vector4))
            {
                return (a, b, t) => (T)(object)((Vector4)(object)a + ((Vector4)(object)b - (Vector4)(object)a) * t);
            }
            if (type == typeof (Quaternion))
            {
                // Rotations use Slerp, which blends along the arc between the two rotations and,
                // unlike the other cases, clamps progress to 0..1.
                return (a, b, t) => (T)(object)Quaternion.Slerp((Quaternion)(object)a, (Quaternion)(object)b, t);
            }
            if (type == typeof (Color))
            {
                return (a, b, t) => (T)(object)((Color)(object)a + ((Color)(object)b - (Color)(object)a) * t);
            }
            // An unsupported T still builds a tween; the NotSupportedException is thrown only when
            // Apply runs with a setter set.
            return (a, b, t) => { throw new NotSupportedException("Tween of " + type.Name + " is not supported"); };
        }
    }
}
