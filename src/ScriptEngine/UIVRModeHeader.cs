namespace ScriptEngine
{
    /// <summary>
    /// The header of VR mode, shown on a touch and hidden again.
    /// </summary>
    public class UIVRModeHeader : UIElement
    {
        public void Show()
        {
            SetVisible(true);
        }

        public void Hide()
        {
            SetVisible(false);
        }
    }
}
