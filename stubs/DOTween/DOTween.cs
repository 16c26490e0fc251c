// Stands in for DOTween (DG.Tweening.DOTween): creating tweens and sequences, and killing or finding them by target or id.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static float timeScale = 1f;
        public static bool defaultAutoKill = true;
        public static Ease defaultEaseType = Ease.OutQuad;

        public static void Init()
        {
            TweenManager.EnsureComponent();
        }

        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            s.autoKill = defaultAutoKill;
            TweenManager.Add(s);
            return s;
        }

        internal static TweenerCore<T1, T2, TO> Make<T1, T2, TO>(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration,
            Func<T1, T2> toValue, Func<T2, T2, T2> add, Func<T2, T2, T2> subtract, Func<T2, T2, float, T1> lerp)
            where TO : struct, IPlugOptions
        {
            TweenerCore<T1, T2, TO> t = new TweenerCore<T1, T2, TO>();
            t.getter = getter;
            t.setter = setter;
            t.endValue = endValue;
            t.duration = duration < 0f ? 0f : duration;
            t.toValue = toValue;
            t.add = add;
            t.subtract = subtract;
            t.lerp = lerp;
            t.easeType = defaultEaseType;
            t.autoKill = defaultAutoKill;
            TweenManager.Add(t);
            return t;
        }

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Make<float, float, FloatOptions>(getter, setter, endValue, duration,
                v => v, (a, b) => a + b, (a, b) => a - b, (a, b, f) => a + (b - a) * f);
        }

        public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Make<int, int, NoOptions>(getter, setter, endValue, duration,
                v => v, (a, b) => a + b, (a, b) => a - b, (a, b, f) => (int)Math.Round(a + (b - a) * (double)f));
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return Make<Vector2, Vector2, VectorOptions>(getter, setter, endValue, duration,
                v => v, (a, b) => a + b, (a, b) => a - b, (a, b, f) => a + (b - a) * f);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Make<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration,
                v => v, (a, b) => a + b, (a, b) => a - b, (a, b, f) => a + (b - a) * f);
        }

        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Make<Color, Color, ColorOptions>(getter, setter, endValue, duration,
                v => v, (a, b) => a + b, (a, b) => a - b, (a, b, f) => a + (b - a) * f);
        }

        /// <summary>A tween of no object: the setter gets each value from startValue to endValue.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            float v = startValue;
            return To(() => v, x => { v = x; setter(x); }, endValue, duration);
        }

        static bool Matches(Tween t, object targetOrId)
        {
            return t.active && (Equals(t.target, targetOrId) || Equals(t.id, targetOrId));
        }

        /// <summary>Kills the tweens whose target or id is the given object; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in TweenManager.All)
            {
                if (!Matches(t, targetOrId)) continue;
                if (complete) t.DoComplete(true);
                t.KillInternal();
                n++;
            }
            return n;
        }

        public static int Complete(object targetOrId, bool withCallbacks = false)
        {
            int n = 0;
            foreach (Tween t in TweenManager.All)
            {
                if (!Matches(t, targetOrId) || t.isComplete) continue;
                t.DoComplete(withCallbacks);
                n++;
            }
            return n;
        }

        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false)
        {
            foreach (Tween t in TweenManager.All)
            {
                if (!Matches(t, targetOrId)) continue;
                if (!alsoCheckIfIsPlaying || t.isPlaying) return true;
            }
            return false;
        }

        /// <summary>Drops every tween without calling anything.</summary>
        public static void Clear(bool destroy = false)
        {
            // The destroy argument is ignored in this stub; in DOTween, true also destroys
            // DOTween's GameObject and resets its settings so it must be initialized again.
            TweenManager.Clear();
        }
    }
}
