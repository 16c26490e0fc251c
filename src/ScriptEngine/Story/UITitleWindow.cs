/*
 * Shows an episode label and title that fade in and then out when opened. Open starts a coroutine
 * that plays a chained alpha tween and sets _isComplete when it ends. WaitForComplete yields until
 * then, and Close resets the flag. SetTitle should be called before Open so the text is in place
 * when the fade starts.
 */
using System.Collections;
using UnityEngine;

namespace ScriptEngine.Story
{
    public class UITitleWindow : UIWindow<StoryEngine>
    {
        //Field / Property
        [SerializeField] UIText _episodeText = null;
        [SerializeField] UIText _titleText = null;
        bool _isComplete = false;

        // Publc Method
        public void SetTitle(string episode, string title)
        {
            _episodeText.SetText(episode);
            _titleText.SetText(title);
        }

        // Method / Override
        public override void Open()
        {
            base.Open();
            StartCoroutine(StartAnimation());
        }

        // Method
        IEnumerator StartAnimation()
        {
            // Alpha is zeroed first so the window does not flash fully opaque before the tween's
            // first frame.
            Alpha = 0f;
            yield return
            Engine.Tween.Chain(0f, x => Alpha = x)
                .To(1f, 0.5f, Easing.None, 0.5f, 0f)
                .To(0f, 0.5f, Easing.None, 2.0f, 0.5f)
                .Play()
                .WaitForCompletion();

            _isComplete = true;
        }

        public override void Close()
        {
            base.Close();
            // Resetting the flag makes the next Open's wait block until its own animation
            // finishes.
            _isComplete = false;
        }

        public override CustomYieldInstruction WaitForComplete()
        {
            return new WaitUntil(() => _isComplete);
        }
    }
}
