namespace ScriptEngine
{
    /// <summary>
    /// The icon telling that a line is done and waits for a touch.
    /// </summary>
    public class UIBreakIcon : UIElement
    {
        public void Show()
        {
            SetActive(true);
        }

        public void Hide()
        {
            SetActive(false);
        }
    }
}
