/*
 * Two matching queue entries describe one motion to play, with its transition duration, delay,
 * additive-idle flag and swing-force reset flag, plus a callback fired through Invoke. The
 * non-generic entry runs a parameterless Action through InvocationHelper.InvokeSafe. The generic
 * one passes its stored onPlayParam to its own delegate type.
 */
using System;
using UnityEngine;
using TalsaRa.InvokeExtension;

namespace Character
{

    public class CharacterMotionQueueData : ICharacterMotionQueueData
    {
        public Action onPlay;

        /// <summary>
        /// Defaults are no transition, no delay, additive idle on and swing force reset on.
        /// </summary>
        public CharacterMotionQueueData()
        {
            this.transitionDuration = 0;

            this.useAdditiveIdle = true;

            this.resetCSwingForce = true;

            this.delay = 0;
        }

        public MotionDefine motion { get; set; }

        public float transitionDuration { get; set; }

        public bool useAdditiveIdle { get; set; }

        public bool resetCSwingForce { get; set; }

        public float delay { get; set; }

        public void Invoke()
        {
            InvocationHelper.InvokeSafe(onPlay);
        }
    }

    public class CharacterMotionQueueData<T> : ICharacterMotionQueueData
    {
        public delegate void OnMotionPlay(T obj);
        public OnMotionPlay onPlay;

        public T onPlayParam;

        public CharacterMotionQueueData()
        {
            this.transitionDuration = 0;

            this.useAdditiveIdle = true;

            this.resetCSwingForce = true;

            this.delay = 0;
        }

        public MotionDefine motion { get; set; }

        public float transitionDuration { get; set; }

        public bool useAdditiveIdle { get; set; }

        public bool resetCSwingForce { get; set; }

        public float delay { get; set; }

        /// <summary>
        /// Does nothing when no handler is set. onPlayParam is read at call time, so the handler
        /// gets its value at that moment.
        /// </summary>
        public void Invoke()
        {
            if (onPlay != null)
                onPlay(onPlayParam);
        }
    }
}
