/*
 * Shows two arrows that slide apart and back, as a swipe hint. The tween is built on the first
 * Show and replayed from the start on later calls. Hide deactivates the arrows and stops the
 * tween, and it is also the tween's completion callback.
 */
using UnityEngine;

namespace ScriptEngine.Story
{
    public class UISwipeGuideArrow : UIElement<StoryEngine>
    {
        // Field / Property
        [SerializeField] UIImage _arrowL = null;
        [SerializeField] UIImage _arrowR = null;
        AbstractTween _tween = null;

        // Method
        public void Show()
        {
            SetActive(true);

            if (_tween != null)
            {
                // Restarting the existing tween returns the arrows to the start positions captured
                // when it was built, even if an earlier Hide stopped them mid-move.
                _tween.GotoAndPlay(0f);
                return;
            }

            // Each arrow moves 20 units outward, the left one to the left and the right one to the
            // right, over a third of a second.
            var distance = Vector2.right * 20f;
            var duration = 1f / 3f;
            _tween = Engine.Tween.Parallel()
                .AddTween(Engine.Tween.By(_arrowL.GetPosition(), -distance, duration, x => _arrowL.SetPosition(x)))
                .AddTween(Engine.Tween.By(_arrowR.GetPosition(), distance, duration, x => _arrowR.SetPosition(x)))
                .Ease(Easing.QuadOut)
                .Yoyo()
                .Repeat(3)
                .OnComplete(Hide)
                .Play();
        }

        public void Hide()
        {
            SetActive(false);

            if (_tween != null)
            {
                _tween.Stop();
            }
        }
    }
}
