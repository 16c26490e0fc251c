using UnityEngine;

namespace ScriptEngine.Story
{
    /// <summary>
    /// A backlog line spoken by no one.
    /// </summary>
    public class UIMonologueLogItem : UIElement
    {
        [SerializeField] UIText _text = null;

        public void SetText(string text) => _text.SetText(text);
    }
}
