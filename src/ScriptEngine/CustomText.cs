using UnityEngine.UI;

namespace ScriptEngine
{
    /// <summary>
    /// The text graphic that UIText drives.
    /// </summary>
    public class CustomText : Text
    {
    }
}
