/*
 * Wraps the Spine SkeletonGraphic on the same GameObject, which RequireComponent guarantees is
 * present. Initialize names the object and element after the id, assigns the skeleton data and
 * rebuilds the skeleton; PlayAnimation then sets animations on tracks.
 */
using UnityEngine;
using Spine.Unity;

namespace ScriptEngine.Story
{
    [RequireComponent(typeof(SkeletonGraphic))]
    public class UISkeletonGraphic : UIElement<StoryEngine>
    {
        SkeletonGraphic _target = null;
        public SkeletonGraphic Target
        {
            get
            {
                // The component is looked up once and cached for later calls.
                if (_target == null)
                {
                    _target = GetComponent<SkeletonGraphic>();
                }
                return _target;
            }
        }

        public void Initialize(string id, SkeletonDataAsset skeletonDataAsset)
        {
            var name = id;
            gameObject.name = name;
            Id = name;
            Target.skeletonDataAsset = skeletonDataAsset;
            Target.Initialize(true);
        }

        public Spine.TrackEntry PlayAnimation(int trackIndex, Spine.Animation animation, bool loop)
        {
            var track = Target.AnimationState.SetAnimation(trackIndex, animation, loop);
            // Updating with zero delta applies the new animation's pose at once without advancing
            // time.
            Target.Update(0f);
            return track;
        }
    }
}
