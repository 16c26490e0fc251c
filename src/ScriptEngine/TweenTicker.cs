using System.Collections.Generic;
using UnityEngine;

namespace ScriptEngine
{
    /// <summary>
    /// Moves every playing tween on by the frame's scaled time, so a time scale of 0 holds them.
    /// </summary>
    public class TweenTicker
    {
        protected List<AbstractTween> tweens = new List<AbstractTween>();

        public void Add(AbstractTween tween)
        {
            if (!tweens.Contains(tween))
            {
                tweens.Add(tween);
            }
        }

        public void Remove(AbstractTween tween)
        {
            tweens.Remove(tween);
        }

        public void Tick()
        {
            float deltaTime = Time.deltaTime;
            // A copy, because tweens leave the list as they finish.
            new List<AbstractTween>(tweens).ForEach(x =>
            {
                if (x.IsPlaying)
                {
                    x.Advance(deltaTime);
                }
            });
        }

        public void StopAll()
        {
            new List<AbstractTween>(tweens).ForEach(x => x.Stop());
        }
    }
}
