/*
 * Wraps one AudioSource to add a master volume, a loop region inside the clip, pause state and a
 * completion callback. Play stops any current sound, stores the loop points and callback, then
 * starts the source, optionally after a delay. While playing and unpaused, Update runs every
 * frame: it rewinds by the loop length once the end point is passed, or calls Stop when the source
 * has stopped on its own. Stop resets the source and the player's state and invokes the stored
 * callback once.
 */
using UnityEngine;
using System;

namespace ScriptEngine
{
    [RequireComponent(typeof(AudioSource))]
    public class AudioPlayer : MonoBehaviour
    {
        protected AudioSource source;
        protected float masterVolume = 1f;
        protected float volume = 1f;

        /// <summary>
        /// AddComponent also adds the AudioSource that RequireComponent demands.
        /// </summary>
        public static AudioPlayer Create(string name, Transform parent = null)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                go.transform.SetParent(parent);
            }
            return go.AddComponent<AudioPlayer>();
        }
        
        /// <summary>
        /// Fetched once on first use and then cached.
        /// </summary>
        public AudioSource Source
        {
            get
            {
                if (source == null)
                {
                    source = GetComponent<AudioSource>();
                }
                return source;
            }
        }
        
        /// <summary>
        /// The source's volume is always the product of the two clamped values; for example, master
        /// 0.5 and volume 0.8 give 0.4.
        /// </summary>
        public float MasterVolume
        {
            get { return masterVolume; }
            set
            {
                masterVolume = Mathf.Clamp01(value);
                Source.volume = masterVolume * Volume;
            }
        }

        public float Volume
        {
            get { return volume; }
            set
            {
                volume = Mathf.Clamp01(value);
                Source.volume = MasterVolume * volume;
            }
        }
        
        public AudioClip Clip { get { return Source.clip; } }
        public float Position { get { return Source.time; } }

        public bool Loop
        {
            get { return Source.loop; }
            set { Source.loop = value; }
        }

        public float Pitch
        {
            get { return Source.pitch; }
            set { Source.pitch = value; }
        }

        public float LoopStartTime { get; private set; }
        public float LoopEndTime { get; private set; }

        public bool IsPlaying { get; private set; }
        public bool IsPaused { get; private set; }

        public Action OnComplete { get; private set; }

        /// <summary>
        /// Loops the whole clip, with loop start 0 and loop end at the clip's length.
        /// </summary>
        public void Play(AudioClip clip, bool loop = false, float volume = 1f, float delay = 0f, Action callback = null)
        {
            Play(clip, loop, volume, 0f, clip != null ? clip.length : 0f, delay, callback);
        }
        
        public void Play(AudioClip clip, bool loop, float volume, float loopStartTime, float loopEndTime, float delay = 0f, Action callback = null)
        {
            if (clip == null)
            {
                return;
            }
            
            // Stopping first runs the previous sound's callback, before the new callback is
            // stored.
            if (IsPlaying)
            {
                Stop();
            }

            Volume = volume;
            Loop = loop;
            LoopStartTime = loopStartTime;
            LoopEndTime = loopEndTime;
            IsPaused = false;
            IsPlaying = true;
            OnComplete = callback;

            Source.clip = clip;
            Source.time = 0f;
            if (delay > 0f)
            {
                Source.PlayDelayed(delay);
            }
            else
            {
                Source.Play();
            }
        }
        
        public void Seek(float position)
        {
            if (Clip == null)
            {
                return;
            }
            
            // Keeps the position just under the clip length; for example, Seek(45) on a 30 s clip
            // lands at 29.99999 and Seek(-1) lands at 0.
            Source.time = Mathf.Clamp(position, 0f, Clip.length - 0.00001f);
        }
        
        public void Pause()
        {
            if (Clip == null || IsPaused)
            {
                return;
            }
            Source.Pause();
            IsPaused = true;
        }
        
        public void Resume()
        {
            if (Clip == null || !IsPaused)
            {
                return;
            }
            Source.UnPause();
            IsPaused = false;
        }
        
        public void Stop()
        {
            // With no clip there is nothing to stop, and the callback is not invoked.
            if (Clip == null)
            {
                return;
            }
            
            Source.Stop();
            Source.clip = null;
            Source.loop = false;
            Source.pitch = 1f;
            LoopStartTime = 0f;
            LoopEndTime = 0f;
            IsPlaying = false;
            IsPaused = false;

            if (OnComplete != null)
            {
                // The callback is cleared before it is called, so a callback that starts a new
                // Play keeps its own new callback.
                Action callback = OnComplete;
                OnComplete = null;
                callback();
            }
        }

        private void Update()
        {
            if (!IsPlaying || IsPaused)
            {
                return;
            }

            // Steps back by the loop length; for example, start 2 and end 10 at time 10.02 gives
            // 2.02. The source is restarted if it had stopped.
            if (Loop && Source.time >= LoopEndTime)
            {
                Source.time -= (LoopEndTime - LoopStartTime);
                if (!Source.isPlaying)
                {
                    Source.Play();
                }
            }
            else if (!Source.isPlaying)
            {
                // Outside the loop case, a stopped source means the sound has finished, so Stop
                // fires the callback.
                Stop();
            }
        }
    }
}
