using UnityEngine;

namespace ScriptEngine
{
    /// <summary>
    /// A window of the script screen: opened and closed by making it active or not.
    /// </summary>
    public class UIWindow<T> : UIElement<T> where T : Engine
    {
        public virtual void Open()
        {
            SetActive(true);
        }

        public virtual void Close()
        {
            SetActive(false);
        }

        /// <summary>
        /// Returns the window to its starting state, closed.
        /// </summary>
        public virtual void Clear()
        {
            Close();
        }

        /// <summary>
        /// Waits until the window is closed; windows with their own course override it.
        /// </summary>
        public virtual CustomYieldInstruction WaitForComplete()
        {
            return new WaitWhile(() => IsActive);
        }
    }
}
