/*
 * Each time the window opens it shows _count down to 1, one number per second, then sets the flag
 * that the WaitUntil from WaitForComplete polls; Close clears the flag.
 */
using System.Collections;
using UnityEngine;

namespace ScriptEngine.Story
{
    /// <summary>
    /// Counts down a second at a time before VR playback starts; complete at zero.
    /// </summary>
    public class UIVRCountDownWindow : UIWindow<StoryEngine>
    {
        [SerializeField] UIText _countText = null;
        [SerializeField] int _count = 3;
        bool _isComplete = false;

        public override void Open()
        {
            base.Open();
            _isComplete = false;
            StartCoroutine(CountDown());
        }

        IEnumerator CountDown()
        {
            // With _count 3 the text shows 3, 2, 1 and the flag is set after three seconds; with 0
            // or less the loop is skipped and the flag is set inside Open, since a coroutine runs
            // to its first yield at once.
            for (int i = _count; i > 0; i--)
            {
                _countText.SetText(i.ToString());
                yield return new WaitForSeconds(1f);
            }
            _isComplete = true;
        }

        public override void Close()
        {
            base.Close();
            _isComplete = false;
        }

        public override CustomYieldInstruction WaitForComplete()
        {
            return new WaitUntil(() => _isComplete);
        }
    }
}
