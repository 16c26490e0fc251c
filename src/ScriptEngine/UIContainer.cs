using UnityEngine;

namespace ScriptEngine
{
    /// <summary>
    /// Holds one piece of content, found below it; if it holds none of the asked type yet, a child
    /// with one is made.
    /// </summary>
    public class UIContainer : UIElement
    {
        public T GetContent<T>() where T : Component
        {
            T content = GetComponentInChildren<T>(true);
            if (content == null)
            {
                GameObject child = new GameObject(typeof (T).Name);
                child.transform.SetParent(transform, false);
                content = child.AddComponent<T>();
            }
            return content;
        }
    }
}
