using System.Collections.Generic;

namespace ScriptEngine
{
    /// <summary>
    /// Runs its tweens one after another; its body lasts as long as all of them together.
    /// </summary>
    public class SerialTween : AbstractTween
    {
        protected List<AbstractTween> tweens = new List<AbstractTween>();

        public SerialTween(TweenTicker ticker, IEnumerable<AbstractTween> tweens)
            : base(ticker)
        {
            this.tweens.AddRange(tweens);
        }

        public override float BodyDuration
        {
            get
            {
                float duration = 0f;
                tweens.ForEach(x => duration += x.Duration);
                return duration;
            }
        }

        public SerialTween AddTween(AbstractTween tween)
        {
            tweens.Add(tween);
            return this;
        }

        protected override void Apply(float progress, bool playing)
        {
            float time = progress * BodyDuration;
            float offset = 0f;
            foreach (AbstractTween tween in tweens)
            {
                // Tweens not yet reached are left untouched.
                if (time < offset)
                {
                    break;
                }
                tween.SetTime(time - offset, playing);
                offset += tween.Duration;
            }
        }
    }
}
