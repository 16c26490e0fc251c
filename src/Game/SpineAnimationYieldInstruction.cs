/*
 * keepWaiting stays true from construction until the animation's Complete event fires. It ends
 * early once the animation object is destroyed and reads as null.
 */
using Spine.Unity;
using UnityEngine;

namespace Game
{
  /// <summary>
  /// SpineAnimationの再生を待つためのCustomYieldInstruction
  /// </summary>
  public class SpineAnimationYieldInstruction : CustomYieldInstruction
  {
    private bool _isPlaying;

    public SpineAnimationYieldInstruction(SkeletonAnimation playingAnimation)
    {
      PlayingAnimation = playingAnimation;
      _isPlaying = true;
      // Subscribed in the constructor, so only completions after creation end the wait.
      playingAnimation.state.Complete += delegate
      {
        _isPlaying = false;
      };
    }

    /// <summary>
    /// 再生されているアニメーション
    /// </summary>
    public SkeletonAnimation PlayingAnimation { get; private set; }

    public override bool keepWaiting
    {
      get
      {
        if (PlayingAnimation == null)
        {
          return false;
        }
        return _isPlaying;
      }
    }
  }
}
