/*
 * Drives several tweens from one shared time. BodyDuration is the longest child's Duration, and
 * Apply turns progress into a time on that scale and passes the same time to every child. Children
 * shorter than the longest one receive times past their own length.
 */
using System.Collections.Generic;

namespace ScriptEngine
{
    /// <summary>
    /// Runs its tweens side by side; its body lasts as long as the longest one.
    /// </summary>
    public class ParallelTween : AbstractTween
    {
        protected List<AbstractTween> tweens = new List<AbstractTween>();

        public ParallelTween(TweenTicker ticker, IEnumerable<AbstractTween> tweens)
            : base(ticker)
        {
            this.tweens.AddRange(tweens);
        }

        public override float BodyDuration
        {
            get
            {
                float duration = 0f;
                // Starts at 0, so with no children BodyDuration is 0 and Apply passes time 0.
                tweens.ForEach(x => duration = x.Duration > duration ? x.Duration : duration);
                return duration;
            }
        }

        public ParallelTween AddTween(AbstractTween tween)
        {
            tweens.Add(tween);
            return this;
        }

        protected override void Apply(float progress, bool playing)
        {
            float time = progress * BodyDuration;
            tweens.ForEach(x => x.SetTime(time, playing));
        }
    }
}
