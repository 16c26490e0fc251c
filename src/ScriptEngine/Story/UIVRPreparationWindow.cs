using System.Collections;
using UnityEngine;

namespace ScriptEngine.Story
{
    /// <summary>
    /// Tells the player to get the viewer ready; complete once it has been shown for its time.
    /// </summary>
    public class UIVRPreparationWindow : UIWindow<StoryEngine>
    {
        [SerializeField] float _displayTime = 3f;
        bool _isComplete = false;

        public override void Open()
        {
            base.Open();
            _isComplete = false;
            StartCoroutine(Count());
        }

        IEnumerator Count()
        {
            yield return new WaitForSeconds(_displayTime);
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
