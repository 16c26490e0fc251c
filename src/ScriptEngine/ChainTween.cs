using System;

namespace ScriptEngine
{
    /// <summary>
    /// One value moved through a row of targets, each step starting where the last one ended.
    /// </summary>
    public class ChainTween : SerialTween
    {
        protected float current;
        protected Action<float> setter;

        public ChainTween(TweenTicker ticker, float start, Action<float> setter)
            : base(ticker, new AbstractTween[0])
        {
            this.current = start;
            this.setter = setter;
        }

        public ChainTween To(float value, float duration, Easing easing, float delay, float endDelay)
        {
            AddTween(new ValueTween<float>(ticker, current, value, duration, setter).Ease(easing).Delay(delay, endDelay));
            current = value;
            return this;
        }
    }
}
