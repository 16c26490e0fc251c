// Stands in for Spine's engine components (namespace Spine.Unity): the skeleton data asset, SkeletonAnimation
// and SkeletonGraphic (which hold a skeleton and an AnimationState and move it each frame), and the wait for an
// animation's end. Nothing is drawn.
using System.Collections;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        public float scale = 0.01f;
        public float defaultMix;
        /// <summary>The skeleton (slots, animations); a blank asset has none of either.</summary>
        public SkeletonData skeletonData;
        AnimationStateData stateData;

        public void Clear()
        {
            skeletonData = null;
            stateData = null;
        }

        public SkeletonData GetSkeletonData(bool quiet)
        {
            // This never gives null here: with no skeleton loaded it makes an empty SkeletonData
            // named after the asset. Spine reads the skeleton file and atlas instead, and gives
            // null when it cannot.
            if (skeletonData == null) skeletonData = new SkeletonData { Name = name };
            return skeletonData;
        }

        public AnimationStateData GetAnimationStateData()
        {
            SkeletonData data = GetSkeletonData(true);
            if (stateData == null || stateData.SkeletonData != data) stateData = new AnimationStateData(data) { DefaultMix = defaultMix };
            return stateData;
        }
    }

    /// <summary>Holds the skeleton built from the data asset.</summary>
    [RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;
        [System.NonSerialized] public bool valid;
        [System.NonSerialized] public Skeleton skeleton;

        public Skeleton Skeleton
        {
            get
            {
                if (!valid) Initialize(false);
                return skeleton;
            }
        }

        public virtual void Awake()
        {
            Initialize(false);
        }

        public virtual void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            // With no data asset this builds an empty skeleton and marks the component valid.
            // Spine's SkeletonRenderer returns without a skeleton and stays invalid.
            SkeletonData data = skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(false) : new SkeletonData();
            skeleton = new Skeleton(data);
            valid = true;
        }

        /// <summary>
        /// This is empty here. In Spine it builds the mesh from the skeleton each frame.
        /// </summary>
        public virtual void LateUpdate() { }
    }

    /// <summary>A skeleton with an AnimationState moved on each frame by the frame's time.</summary>
    public class SkeletonAnimation : SkeletonRenderer
    {
        public AnimationState state;
        public bool loop;
        public float timeScale = 1f;
        [SerializeField] protected string _animationName;

        public AnimationState AnimationState
        {
            get
            {
                if (!valid) Initialize(false);
                return state;
            }
        }

        /// <summary>The animation on track 0; setting a name plays it (with loop), setting null or empty clears the track.</summary>
        public string AnimationName
        {
            get
            {
                if (!valid) return _animationName;
                TrackEntry entry = state.GetCurrent(0);
                return entry == null ? null : entry.Animation.Name;
            }
            set
            {
                if (_animationName == value && valid && state.GetCurrent(0) != null) return;
                _animationName = value;
                if (!valid) Initialize(false);
                if (string.IsNullOrEmpty(value))
                {
                    state.ClearTrack(0);
                }
                else
                {
                    state.SetAnimation(0, value, loop);
                }
            }
        }

        public override void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            base.Initialize(overwrite);
            AnimationStateData data = skeletonDataAsset != null ? skeletonDataAsset.GetAnimationStateData() : new AnimationStateData(skeleton.Data);
            state = new AnimationState(data);
            if (!string.IsNullOrEmpty(_animationName)) state.SetAnimation(0, _animationName, loop);
        }

        public virtual void Update()
        {
            Update(Time.deltaTime);
        }

        public virtual void Update(float deltaTime)
        {
            if (!valid) return;
            deltaTime *= timeScale;
            state.Update(deltaTime);
            state.Apply(skeleton);
        }
    }

    /// <summary>The canvas form of a skeleton: data asset, skeleton and AnimationState, moved each frame.</summary>
    public class SkeletonGraphic : UnityEngine.UI.MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string startingAnimation;
        public bool startingLoop;
        public float timeScale = 1f;
        public bool freeze;
        protected Skeleton skeleton;
        protected AnimationState state;

        public Skeleton Skeleton { get { return skeleton; } }
        public AnimationState AnimationState { get { return state; } }
        public bool IsValid { get { return skeleton != null; } }

        protected override void Awake()
        {
            base.Awake();
            if (skeletonDataAsset != null) Initialize(false);
        }

        public void Clear()
        {
            skeleton = null;
            state = null;
        }

        public void Initialize(bool overwrite)
        {
            if (IsValid && !overwrite) return;
            if (skeletonDataAsset == null) return;
            SkeletonData data = skeletonDataAsset.GetSkeletonData(false);
            skeleton = new Skeleton(data);
            state = new AnimationState(skeletonDataAsset.GetAnimationStateData());
            if (!string.IsNullOrEmpty(startingAnimation)) state.SetAnimation(0, startingAnimation, startingLoop);
        }

        public virtual void Update()
        {
            if (freeze) return;
            Update(Time.deltaTime);
        }

        public virtual void Update(float deltaTime)
        {
            if (!IsValid) return;
            deltaTime *= timeScale;
            state.Update(deltaTime);
            state.Apply(skeleton);
        }
    }

    /// <summary>Yielded in a coroutine: waits until the track entry's animation completes.</summary>
    public class WaitForSpineAnimationComplete : IEnumerator
    {
        bool done;

        public WaitForSpineAnimationComplete(TrackEntry trackEntry)
        {
            SafeSubscribe(trackEntry);
        }

        void SafeSubscribe(TrackEntry trackEntry)
        {
            if (trackEntry == null)
            {
                done = true;
                return;
            }
            // An entry that already completed (e.g. an animation of no length) ends the wait at once.
            if (trackEntry.HasCompleted)
            {
                done = true;
                return;
            }
            trackEntry.Complete += HandleComplete;
        }

        void HandleComplete(AnimationState state, int trackIndex, int loopCount)
        {
            done = true;
        }

        public bool MoveNext()
        {
            if (done)
            {
                done = false;
                return false;
            }
            return true;
        }

        public void Reset() { done = false; }
        public object Current { get { return null; } }
    }
}

namespace Spine.Unity.Modules
{
    /// <summary>Puts a sprite on a slot of the skeleton, named by <see cref="slot"/>.</summary>
    public class SpriteAttacher : MonoBehaviour
    {
        public bool attachOnStart = true;
        public Sprite sprite;
        public string slot;
        RegionAttachment attachment;

        void Start()
        {
            if (attachOnStart) Attach();
        }

        public void Attach()
        {
            SkeletonRenderer renderer = GetComponent<SkeletonRenderer>();
            if (renderer == null || sprite == null) return;
            Slot target = renderer.Skeleton.FindSlot(slot);
            if (target == null) return;
            attachment = new RegionAttachment(sprite.name)
            {
                RendererObject = sprite,
                Width = sprite.rect.width,
                Height = sprite.rect.height,
            };
            attachment.UpdateOffset();
            target.Attachment = attachment;
        }
    }
}
