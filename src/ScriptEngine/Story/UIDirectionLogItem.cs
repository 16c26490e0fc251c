using UnityEngine;

namespace ScriptEngine.Story
{
    /// <summary>
    /// A backlog entry of narration.
    /// </summary>
    public class UIDirectionLogItem : UIElement
    {
        [SerializeField] UIText _text = null;

        public void SetText(string text) => _text.SetText(text);
    }
}
