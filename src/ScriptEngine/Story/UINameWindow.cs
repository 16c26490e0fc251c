/*
 * Shows a speaker name on a background tinted with a given color, or with DefaultNameColor. An
 * empty or null name closes the window, and Close clears the name.
 */
using UnityEngine;

namespace ScriptEngine.Story
{
    public class UINameWindow : UIWindow<StoryEngine>
    {
        // Field / Property
        public static readonly Color DefaultNameColor = new Color32(21, 176, 237, 255);
        [SerializeField] UIText _nameText = null;
        [SerializeField] UIImage _background = null;

        // Method
        public void SetName(string name) => SetName(name, DefaultNameColor);

        public void SetName(string name, Color color)
        {
            _nameText.SetText(name);
            _background.SetColor(color);

            if (string.IsNullOrEmpty(name))
            {
                // This calls base.Close rather than Close, because the override calls SetName
                // again and would recurse without end.
                base.Close();
            }
        }

        // Method / Override
        public override void Close()
        {
            base.Close();
            SetName(string.Empty);
        }
    }
}
