// Stands in for DOTween's control extensions (DG.Tweening.TweenExtensions): play, pause, complete, kill,
// restart, flip, state queries and waiting for completion in a coroutine.
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Controls a tween by setting its flags or calling DoComplete, DoRestart, DoRewind or
    /// KillInternal. Most calls do nothing on a null or inactive tween, or on one nested in a
    /// sequence. The waits run as coroutines on the component from TweenManager.EnsureComponent.
    /// </summary>
    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (t == null || !t.active || t.sequenceParent != null) return t;
            if (!t.isPlaying && !(t.isComplete && !t.isBackwards))
            {
                t.isPlaying = true;
            }
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t == null || !t.active || t.sequenceParent != null) return t;
            if (t.isPlaying)
            {
                t.isPlaying = false;
                if (t.onPause != null) t.onPause();
            }
            return t;
        }

        public static void TogglePause(this Tween t)
        {
            if (t == null || !t.active) return;
            if (t.isPlaying) t.Pause();
            else t.Play();
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active) return;
            if (complete) t.DoComplete(true);
            if (t is Sequence s) s.KillNested();
            t.KillInternal();
        }

        public static void Complete(this Tween t)
        {
            Complete(t, false);
        }

        public static void Complete(this Tween t, bool withCallbacks)
        {
            if (t == null || !t.active || t.sequenceParent != null) return;
            // The tween's own OnComplete runs either way; a sequence's inner callbacks run on the way to the end.
            t.DoComplete(true);
        }

        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1f)
        {
            if (t == null || !t.active || t.sequenceParent != null) return;
            if (changeDelayTo >= 0f) t.delay = changeDelayTo;
            t.DoRestart(includeDelay);
        }

        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (t == null || !t.active || t.sequenceParent != null) return;
            // In this stub includeDelay is not passed on, unlike DOTween, whose Rewind uses it to
            // decide whether the delay is rewound too.
            t.DoRewind();
        }

        public static void Flip(this Tween t)
        {
            if (t == null || !t.active || t.sequenceParent != null) return;
            t.isBackwards = !t.isBackwards;
        }

        public static void PlayForward(this Tween t)
        {
            if (t == null || !t.active || t.sequenceParent != null) return;
            t.isBackwards = false;
            if (!t.isComplete) t.isPlaying = true;
        }

        public static void PlayBackwards(this Tween t)
        {
            if (t == null || !t.active || t.sequenceParent != null) return;
            t.isBackwards = true;
            t.isComplete = false;
            t.isPlaying = true;
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.active && t.isPlaying;
        }

        public static bool IsComplete(this Tween t)
        {
            return t != null && t.active && t.isComplete;
        }

        public static float Duration(this Tween t, bool includeLoops = true)
        {
            if (t == null || !t.active) return 0f;
            return includeLoops ? t.FullDuration : t.LoopDuration;
        }

        public static float Elapsed(this Tween t, bool includeLoops = true)
        {
            if (t == null || !t.active) return 0f;
            return includeLoops ? t.FullPosition : t.position;
        }

        /// <summary>Something a coroutine can yield on until the tween is killed.</summary>
        public static YieldInstruction WaitForKill(this Tween t)
        {
            DOTweenComponent c = TweenManager.EnsureComponent();
            return c.StartCoroutine(c.WaitForKill(t));
        }

        /// <summary>Something a coroutine can yield on until the tween is completed or killed.</summary>
        public static YieldInstruction WaitForCompletion(this Tween t)
        {
            DOTweenComponent c = TweenManager.EnsureComponent();
            return c.StartCoroutine(c.WaitForCompletion(t));
        }
    }
}
