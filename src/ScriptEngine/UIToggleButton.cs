using UnityEngine;
using UnityEngine.UI;

namespace ScriptEngine
{
    /// <summary>
    /// A toggle part; its handlers are set on the Toggle's value-changed event.
    /// </summary>
    [RequireComponent(typeof(Toggle))]
    public class UIToggleButton<T> : UIElement<T> where T : Engine
    {
    }
}
