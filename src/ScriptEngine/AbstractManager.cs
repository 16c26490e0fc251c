using UnityEngine;

namespace ScriptEngine
{
    /// <summary>
    /// Base for the engine's managers. The engine hands itself over in Initialize when a manager
    /// is first requested, and calls Clear when the script is cleared.
    /// </summary>
    public abstract class AbstractManager : MonoBehaviour
    {
        public Engine Engine { get; protected set; }

        public void Initialize(Engine engine)
        {
            Engine = engine;
        }

        public void Clear()
        {
            OnClear();
        }

        protected virtual void Awake()
        {
        }

        protected virtual void OnClear()
        {
        }
    }

    /// <summary>
    /// Gives managers the concrete engine type. Engine is null if the engine is not a T.
    /// </summary>
    public abstract class AbstractManager<T> : AbstractManager where T : Engine
    {
        public new T Engine
        {
            get { return base.Engine as T; }
        }
    }
}
