namespace ScriptEngine
{
    /// <summary>
    /// The canvas drawn in front of the eyes in VR mode.
    /// </summary>
    public class UIVRCanvas : UIElement
    {
    }
}
