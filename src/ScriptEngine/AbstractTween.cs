using UnityEngine;
using UnityEngine.Events;

namespace ScriptEngine
{
    /// <summary>
    /// A tween runs over its Duration: the start delay, then its body (repeated Repeat times;
    /// with Yoyo each pass goes there and back), then the end delay. Time moves on through the
    /// engine's ticker while playing, or jumps with GotoAndPlay/GotoAndStop. OnStart fires when
    /// the body begins, OnComplete when the end is reached (also by a jump); rewinding lets both
    /// fire again. OnStop fires only when Stop halts a playing tween.
    /// </summary>
    public abstract class AbstractTween
    {
        protected TweenTicker ticker;
        protected float delay;
        protected float endDelay;
        protected int repeat = 1;
        protected bool yoyo;
        protected Easing easing = Easing.None;
        protected float elapsed;
        protected bool started;
        protected bool completed;

        protected UnityAction onPlay;
        protected UnityAction onStart;
        protected UnityAction onStop;
        protected UnityAction onComplete;

        protected AbstractTween(TweenTicker ticker)
        {
            this.ticker = ticker;
        }

        public bool IsPlaying { get; protected set; }

        /// <summary>
        /// Length of one pass of the body.
        /// </summary>
        public abstract float BodyDuration { get; }

        public float Duration
        {
            get { return delay + BodyDuration * repeat + endDelay; }
        }

        public float ElapsedTime
        {
            get { return elapsed; }
        }

        /// <summary>
        /// Elapsed time as a share of Duration, 0 to 1.
        /// </summary>
        public float Position
        {
            get { return Duration > 0f ? elapsed / Duration : (completed ? 1f : 0f); }
        }

        public AbstractTween Play()
        {
            // A finished tween starts over.
            if (completed)
            {
                SetTime(0f, false);
            }
            if (!IsPlaying)
            {
                IsPlaying = true;
                if (ticker != null)
                {
                    ticker.Add(this);
                }
                if (onPlay != null)
                {
                    onPlay();
                }
            }
            SetTime(elapsed, true);
            return this;
        }

        public AbstractTween Stop()
        {
            if (IsPlaying)
            {
                Halt();
                if (onStop != null)
                {
                    onStop();
                }
            }
            return this;
        }

        public AbstractTween GotoAndPlay(float time)
        {
            SetTime(time, false);
            return Play();
        }

        public AbstractTween GotoAndStop(float time)
        {
            SetTime(time, false);
            Halt();
            return this;
        }

        public AbstractTween Delay(float delay)
        {
            this.delay = Mathf.Max(0f, delay);
            return this;
        }

        public AbstractTween Delay(float delay, float endDelay)
        {
            this.endDelay = Mathf.Max(0f, endDelay);
            return Delay(delay);
        }

        public AbstractTween Ease(Easing easing)
        {
            this.easing = easing;
            return this;
        }

        public AbstractTween Ease(string easing)
        {
            return Ease(EasingFunction.Parse(easing));
        }

        public AbstractTween Yoyo()
        {
            yoyo = true;
            return this;
        }

        public AbstractTween Repeat(int count)
        {
            repeat = Mathf.Max(1, count);
            return this;
        }

        public AbstractTween OnPlay(UnityAction action)
        {
            onPlay += action;
            return this;
        }

        public AbstractTween OnStart(UnityAction action)
        {
            onStart += action;
            return this;
        }

        public AbstractTween OnStop(UnityAction action)
        {
            onStop += action;
            return this;
        }

        public AbstractTween OnComplete(UnityAction action)
        {
            onComplete += action;
            return this;
        }

        /// <summary>
        /// Waits while the tween plays; it ends on completion, Stop or GotoAndStop.
        /// </summary>
        public CustomYieldInstruction WaitForCompletion()
        {
            return new WaitWhile(() => IsPlaying);
        }

        /// <summary>
        /// Called by the ticker once a frame.
        /// </summary>
        public void Advance(float deltaTime)
        {
            SetTime(elapsed + deltaTime, true);
        }

        /// <summary>
        /// Moves to the given time and applies the value there. While not playing, the body
        /// counts as begun only once time is past the start delay.
        /// </summary>
        public void SetTime(float time, bool playing)
        {
            float duration = Duration;
            if (time < elapsed)
            {
                started = false;
                completed = false;
            }
            elapsed = Mathf.Clamp(time, 0f, duration);

            float local = elapsed - delay;
            if (!started && (local > 0f || (playing && local >= 0f)))
            {
                started = true;
                if (onStart != null)
                {
                    onStart();
                }
            }
            if (!started)
            {
                return;
            }

            ApplyBody(local, playing);

            if (!completed && elapsed >= duration)
            {
                completed = true;
                if (playing)
                {
                    Halt();
                }
                if (onComplete != null)
                {
                    onComplete();
                }
            }
        }

        protected void Halt()
        {
            IsPlaying = false;
            if (ticker != null)
            {
                ticker.Remove(this);
            }
        }

        private void ApplyBody(float local, bool playing)
        {
            float body = BodyDuration;
            if (body <= 0f)
            {
                Apply(1f, playing);
                return;
            }
            float total = body * repeat;
            float t = Mathf.Clamp(local, 0f, total);
            int pass = Mathf.Min((int)(t / body), repeat - 1);
            float progress = Mathf.Clamp01((t - pass * body) / body);
            if (yoyo)
            {
                progress = progress < 0.5f ? progress * 2f : 2f - progress * 2f;
            }
            Apply(EasingFunction.Evaluate(easing, progress), playing);
        }

        /// <summary>
        /// Applies the body at the given eased progress, 0 to 1.
        /// </summary>
        protected abstract void Apply(float progress, bool playing);
    }
}
