using UnityEngine;

namespace ScriptEngine.Story
{
    /// <summary>
    /// A backlog line with the speaker's name in the speaker's colour.
    /// </summary>
    public class UIMessageLogItem : UIElement
    {
        [SerializeField] UIText _nameText = null;
        [SerializeField] UIText _text = null;

        public void SetName(string name, Color color)
        {
            _nameText.SetText(name);
            _nameText.SetColor(color);
        }

        public void SetText(string text) => _text.SetText(text);
    }
}
