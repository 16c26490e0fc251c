/*
 * Shows a speaker name and message text with a break icon, passing name calls to a nested
 * UINameWindow. Open and Close also open and close the name window. Close blanks the message and
 * hides the icon, so the next Open starts empty.
 */
using UnityEngine;

namespace ScriptEngine.Story
{
    public class UIMessageWindow : UIWindow<StoryEngine>
    {
        // Field / Property
        [SerializeField] UINameWindow _nameWindow = null;
        [SerializeField] UIText _messageText = null;
        [SerializeField] UIBreakIcon _breakIcon = null;

        // Method
        public void SetName(string name, Color color) => _nameWindow.SetName(name, color);
        public void SetMessage(string text) => _messageText.SetText(text);
        public void ShowBreakIcon() => _breakIcon.Show();
        public void HideBreakIcon() => _breakIcon.Hide();
        public void SetVisibleBreakIcon(bool isVisible) => _breakIcon.SetVisible(isVisible);

        // Method / Override
        public override void Open()
        {
            base.Open();
            _nameWindow.Open();
        }

        public override void Close()
        {
            base.Close();
            _nameWindow.Close();
            SetMessage(string.Empty);
            HideBreakIcon();
        }

        public override void Clear()
        {
            base.Clear();
            // Visibility is set again after base.Clear, so a window hidden with SetVisible(false)
            // shows again after clearing.
            SetVisible(true);
        }
    }
}
