// Stands in for the Spine runtime (namespace Spine): skeleton data, animations, slots, attachments and the
// animation state with its tracks. Nothing is drawn; an animation is a name, a length and its events, and the
// state moves each track's time and raises Start, Event, Complete and End as the time passes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Spine
{
    /// <summary>A list whose backing array is open to callers (Items, Count).</summary>
    public class ExposedList<T> : IEnumerable<T>
    {
        public T[] Items = new T[4];
        public int Count;

        public ExposedList() { }

        public ExposedList(IEnumerable<T> items)
        {
            foreach (T t in items) Add(t);
        }

        public void Add(T item)
        {
            if (Count == Items.Length) Array.Resize(ref Items, Items.Length * 2);
            Items[Count++] = item;
        }

        public void Clear()
        {
            Array.Clear(Items, 0, Items.Length);
            Count = 0;
        }

        public void ForEach(Action<T> action)
        {
            for (int i = 0; i < Count; i++) action(Items[i]);
        }

        public T this[int index] { get { return Items[index]; } set { Items[index] = value; } }

        public IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < Count; i++) yield return Items[i];
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class EventData
    {
        public string Name { get; private set; }
        public int Int { get; set; }
        public float Float { get; set; }
        public string String { get; set; }

        public EventData(string name) { Name = name; }
    }

    public class Event
    {
        public EventData Data { get; private set; }
        public float Time { get; private set; }
        public int Int { get; set; }
        public float Float { get; set; }
        public string String { get; set; }

        public Event(float time, EventData data)
        {
            Time = time;
            Data = data;
            Int = data.Int;
            Float = data.Float;
            String = data.String;
        }
    }

    /// <summary>An animation: its name, length in seconds and the events keyed on its time line.</summary>
    public class Animation
    {
        public string Name { get; private set; }
        public float Duration { get; set; }
        public readonly List<Event> Events = new List<Event>();

        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }
    }

    public class SlotData
    {
        public string Name { get; private set; }
        public string AttachmentName { get; set; }

        public SlotData(string name) { Name = name; }
    }

    public abstract class Attachment
    {
        public string Name { get; private set; }
        protected Attachment(string name) { Name = name; }
    }

    /// <summary>A textured quad attached to a slot: size, scale, rotation, offset and colour.</summary>
    public class RegionAttachment : Attachment
    {
        public float X, Y, Rotation, ScaleX = 1f, ScaleY = 1f, Width, Height;
        public float R = 1f, G = 1f, B = 1f, A = 1f;
        public object RendererObject;
        public readonly float[] Offset = new float[8];

        public RegionAttachment(string name) : base(name) { }

        /// <summary>Works out the quad's four corners from its size, scale and rotation.</summary>
        public void UpdateOffset()
        {
            float hw = Width * 0.5f * ScaleX, hh = Height * 0.5f * ScaleY;
            double rad = Rotation * Math.PI / 180.0;
            float cos = (float)Math.Cos(rad), sin = (float)Math.Sin(rad);
            float[] local = { -hw, -hh, -hw, hh, hw, hh, hw, -hh };
            for (int i = 0; i < 8; i += 2)
            {
                float lx = local[i], ly = local[i + 1];
                Offset[i] = lx * cos - ly * sin + X;
                Offset[i + 1] = lx * sin + ly * cos + Y;
            }
        }
    }

    public class Slot
    {
        public SlotData Data { get; private set; }
        public Attachment Attachment { get; set; }
        public float R = 1f, G = 1f, B = 1f, A = 1f;

        public Slot(SlotData data) { Data = data; }
    }

    public class SkeletonData
    {
        public string Name { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public ExposedList<SlotData> Slots = new ExposedList<SlotData>();
        public ExposedList<Animation> Animations = new ExposedList<Animation>();

        public Animation FindAnimation(string animationName)
        {
            for (int i = 0; i < Animations.Count; i++)
            {
                if (Animations.Items[i].Name == animationName) return Animations.Items[i];
            }
            return null;
        }
    }

    public class AnimationStateData
    {
        public SkeletonData SkeletonData { get; private set; }
        public float DefaultMix { get; set; }

        public AnimationStateData(SkeletonData skeletonData) { SkeletonData = skeletonData; }
    }

    public class Skeleton
    {
        public SkeletonData Data { get; private set; }
        public ExposedList<Slot> Slots = new ExposedList<Slot>();
        public float R = 1f, G = 1f, B = 1f, A = 1f;
        public float X, Y;
        public bool FlipX, FlipY;

        public Skeleton(SkeletonData data)
        {
            Data = data;
            for (int i = 0; i < data.Slots.Count; i++)
            {
                SlotData sd = data.Slots.Items[i];
                Slot slot = new Slot(sd);
                // Every slot that names an attachment gets a new RegionAttachment of that name
                // with no size. The Spine runtime instead looks the attachment up in the skin, so
                // there it can be of any attachment type.
                if (!string.IsNullOrEmpty(sd.AttachmentName)) slot.Attachment = new RegionAttachment(sd.AttachmentName);
                Slots.Add(slot);
            }
        }

        public Slot FindSlot(string slotName)
        {
            for (int i = 0; i < Slots.Count; i++)
            {
                if (Slots.Items[i].Data.Name == slotName) return Slots.Items[i];
            }
            return null;
        }

        /// <summary>
        /// This does nothing here. In the Spine runtime it resets every bone and slot to the setup
        /// pose.
        /// </summary>
        public void SetToSetupPose() { }
        /// <summary>
        /// This does nothing here. In the Spine runtime it computes each bone's world transform
        /// from its local transform.
        /// </summary>
        public void UpdateWorldTransform() { }
    }

    /// <summary>One animation playing (or queued) on a track.</summary>
    public class TrackEntry
    {
        internal AnimationState state;
        internal TrackEntry next;
        internal int trackIndex;
        internal int completedLoops;
        internal bool HasCompleted { get { return completedLoops > 0; } }

        public Animation animation;
        public float delay;
        public float time;
        public float endTime;
        public float timeScale = 1f;
        public bool loop;

        public event AnimationState.StartEndDelegate Start;
        public event AnimationState.StartEndDelegate End;
        public event AnimationState.EventDelegate Event;
        public event AnimationState.CompleteDelegate Complete;

        public Animation Animation { get { return animation; } }
        public int TrackIndex { get { return trackIndex; } }
        public float Delay { get { return delay; } set { delay = value; } }
        public float Time { get { return time; } set { time = value; } }
        public float EndTime { get { return endTime; } set { endTime = value; } }
        public float TimeScale { get { return timeScale; } set { timeScale = value; } }
        public bool Loop { get { return loop; } set { loop = value; } }
        public TrackEntry Next { get { return next; } }
        public bool IsComplete { get { return !loop && time >= endTime; } }

        internal void OnStart(AnimationState s, int index) { if (Start != null) Start(s, index); }
        internal void OnEnd(AnimationState s, int index) { if (End != null) End(s, index); }
        internal void OnEvent(AnimationState s, int index, Event e) { if (Event != null) Event(s, index, e); }
        internal void OnComplete(AnimationState s, int index, int loopCount) { if (Complete != null) Complete(s, index, loopCount); }

        public override string ToString() { return animation == null ? "<none>" : animation.Name; }
    }

    /// <summary>Tracks of animations: what is set stays set; time moves on Update and raises the events.</summary>
    public class AnimationState
    {
        public delegate void StartEndDelegate(AnimationState state, int trackIndex);
        public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);
        public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

        public event StartEndDelegate Start;
        public event StartEndDelegate End;
        public event EventDelegate Event;
        public event CompleteDelegate Complete;

        readonly ExposedList<TrackEntry> tracks = new ExposedList<TrackEntry>();

        public AnimationStateData Data { get; private set; }
        public float TimeScale { get; set; }
        public ExposedList<TrackEntry> Tracks { get { return tracks; } }

        public AnimationState(AnimationStateData data)
        {
            Data = data;
            TimeScale = 1f;
        }

        /// <summary>Finds an animation of the skeleton; a name the data lacks (blank art) gives one of no length.</summary>
        internal Animation Find(string animationName)
        {
            Animation a = null;
            if (Data != null && Data.SkeletonData != null) a = Data.SkeletonData.FindAnimation(animationName);
            // The Spine runtime throws an ArgumentException for a name the skeleton lacks. Here
            // SetAnimation and AddAnimation by name never fail.
            return a ?? new Animation(animationName, 0f);
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < tracks.Count ? tracks.Items[trackIndex] : null;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            return SetAnimation(trackIndex, Find(animationName), loop);
        }

        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            if (animation == null) throw new ArgumentNullException("animation");
            TrackEntry current = GetCurrent(trackIndex);
            TrackEntry entry = NewEntry(trackIndex, animation, loop);
            if (current != null) current.next = null;
            // There is no crossfade here: the old entry is dropped at once and DefaultMix is never
            // read. The Spine runtime mixes from the previous animation over the mix duration.
            SetCurrent(trackIndex, entry);
            return entry;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            return AddAnimation(trackIndex, Find(animationName), loop, delay);
        }

        public TrackEntry AddAnimation(int trackIndex, Animation animation, bool loop, float delay)
        {
            if (animation == null) throw new ArgumentNullException("animation");
            TrackEntry entry = NewEntry(trackIndex, animation, loop);
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                entry.delay = delay;
                SetCurrent(trackIndex, entry);
                return entry;
            }
            while (last.next != null) last = last.next;
            last.next = entry;
            // A delay of 0 or less queues the entry after the previous one's length (plus the delay).
            if (delay <= 0f)
            {
                float previousLength = last.endTime;
                delay = delay + (previousLength > 0f ? previousLength : 0f);
            }
            entry.delay = delay;
            return entry;
        }

        TrackEntry NewEntry(int trackIndex, Animation animation, bool loop)
        {
            return new TrackEntry
            {
                state = this,
                trackIndex = trackIndex,
                animation = animation,
                loop = loop,
                time = 0f,
                endTime = animation.Duration,
            };
        }

        void SetCurrent(int index, TrackEntry entry)
        {
            while (tracks.Count <= index) tracks.Add(null);
            TrackEntry old = tracks.Items[index];
            tracks.Items[index] = entry;
            if (old != null && old != entry)
            {
                old.OnEnd(this, index);
                if (End != null) End(this, index);
            }
            if (entry != null)
            {
                entry.OnStart(this, index);
                if (Start != null) Start(this, index);
            }
        }

        public void ClearTracks()
        {
            for (int i = 0; i < tracks.Count; i++) ClearTrack(i);
            tracks.Clear();
        }

        public void ClearTrack(int trackIndex)
        {
            if (trackIndex >= tracks.Count) return;
            TrackEntry current = tracks.Items[trackIndex];
            if (current == null) return;
            tracks.Items[trackIndex] = null;
            current.OnEnd(this, trackIndex);
            if (End != null) End(this, trackIndex);
        }

        /// <summary>Moves every track's time on by delta seconds, raising events, Complete and the switch to queued entries.</summary>
        public void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry current = tracks.Items[i];
                if (current == null) continue;

                float trackDelta = delta * current.timeScale;
                float previous = current.time;
                current.time += trackDelta;
                FireEvents(current, i, previous, current.time);
                if (tracks.Items[i] != current) continue;

                if (current.loop)
                {
                    // A looping entry completes at the end of each loop; one of no length never does.
                    int loops = current.endTime > 0f ? (int)(current.time / current.endTime) : 0;
                    while (current.completedLoops < loops && tracks.Items[i] == current)
                    {
                        current.completedLoops++;
                        RaiseComplete(current, i, current.completedLoops);
                    }
                }
                else if (current.completedLoops == 0 && current.time >= current.endTime)
                {
                    current.completedLoops = 1;
                    RaiseComplete(current, i, 1);
                }
                if (tracks.Items[i] != current) continue;

                TrackEntry next = current.next;
                if (next != null)
                {
                    float elapsed = current.time - next.delay;
                    if (elapsed >= 0f)
                    {
                        next.time = elapsed;
                        current.next = null;
                        SetCurrent(i, next);
                    }
                }
            }
        }

        void RaiseComplete(TrackEntry entry, int index, int loopCount)
        {
            entry.OnComplete(this, index, loopCount);
            if (Complete != null) Complete(this, index, loopCount);
        }

        void FireEvents(TrackEntry entry, int index, float from, float to)
        {
            List<Event> events = entry.animation.Events;
            if (events.Count == 0) return;
            float dur = entry.endTime;
            if (entry.loop && dur > 0f)
            {
                // Walk each loop slice the time passed through.
                float start = from;
                while (start < to)
                {
                    float loopStart = (float)Math.Floor(start / dur) * dur;
                    float sliceEnd = Math.Min(to, loopStart + dur);
                    FireRange(entry, index, events, start - loopStart, sliceEnd - loopStart, start == loopStart);
                    start = sliceEnd;
                }
            }
            else
            {
                FireRange(entry, index, events, from, Math.Min(to, dur), from == 0f);
            }
        }

        void FireRange(TrackEntry entry, int index, List<Event> events, float from, float to, bool includeStart)
        {
            foreach (Event e in events.ToArray())
            {
                bool due = (e.Time > from || (includeStart && e.Time == from)) && e.Time <= to;
                if (!due) continue;
                entry.OnEvent(this, index, e);
                if (Event != null) Event(this, index, e);
            }
        }

        /// <summary>
        /// This does nothing here. In the Spine runtime it poses the skeleton from each track's
        /// animation at its current time.
        /// </summary>
        public void Apply(Skeleton skeleton) { }
    }
}
