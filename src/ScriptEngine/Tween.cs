/*
 * Builds every tween around the one TweenTicker it owns and exposes, so StopAll here reaches all
 * tweens made by this instance. By, Tick and Wait are only shapes of To: By ends at from plus by,
 * Tick runs 0 to 1 so the setter gets a progress value, and Wait runs with no setter. Parallel and
 * Serial hand their child tweens to group tweens on the same ticker.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ScriptEngine
{
    /// <summary>
    /// Makes the engine's tweens. Each one plays on this Ticker, which the engine ticks every frame.
    /// </summary>
    public class Tween
    {
        private readonly TweenTicker ticker = new TweenTicker();

        public TweenTicker Ticker
        {
            get { return ticker; }
        }

        public ValueTween<T> To<T>(T from, T to, float duration, Action<T> setter)
        {
            return new ValueTween<T>(ticker, from, to, duration, setter);
        }

        public ValueTween<Vector2> By(Vector2 from, Vector2 by, float duration, Action<Vector2> setter)
        {
            // Example: from (1, 2) by (3, 0) tweens to (4, 2); the end is worked out when By is
            // called.
            return To(from, from + by, duration, setter);
        }

        /// <summary>
        /// Hands the progress, 0 to 1, to the setter over the duration.
        /// </summary>
        public ValueTween<float> Tick(float duration, Action<float> setter)
        {
            return To(0f, 1f, duration, setter);
        }

        public ValueTween<float> Wait(float duration)
        {
            // A null setter makes ValueTween.Apply do nothing, so this tween only uses up time.
            return To(0f, 0f, duration, null);
        }

        public ChainTween Chain(float start, Action<float> setter)
        {
            return new ChainTween(ticker, start, setter);
        }

        public ParallelTween Parallel(params AbstractTween[] tweens)
        {
            return new ParallelTween(ticker, tweens);
        }

        public ParallelTween Parallel(IEnumerable<AbstractTween> tweens)
        {
            return new ParallelTween(ticker, tweens);
        }

        public SerialTween Serial(params AbstractTween[] tweens)
        {
            return new SerialTween(ticker, tweens);
        }

        public SerialTween Serial(IEnumerable<AbstractTween> tweens)
        {
            return new SerialTween(ticker, tweens);
        }

        public void StopAll()
        {
            ticker.StopAll();
        }
    }
}
