using UnityEngine;

namespace TalsaRa
{
	/// <summary>
	/// MonoBehaviourSingleton with the MonoBehaviourExtend helpers. Instance finds the object in
	/// the scene or creates one on first use; a second one that wakes while the first lives
	/// removes itself. Subclasses initialise in OnAwake, which runs once the instance is set.
	/// </summary>
	public abstract class MonoBehaviourExtendSingleton<T> : MonoBehaviourExtend where T : MonoBehaviourExtendSingleton<T>
	{
		protected static T _instance = null;

		public static T Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = Object.FindObjectOfType<T>();
					if (_instance == null)
					{
						// AddComponent runs Awake, which sets the instance.
						var created = new GameObject(typeof(T).Name).AddComponent<T>();
						if (_instance == null)
						{
							_instance = created;
						}
					}
				}
				return _instance;
			}
		}

		public static bool HasInstance
		{
			get { return _instance != null; }
		}

		protected virtual void Awake()
		{
			if (_instance != null && _instance != this)
			{
				Destroy(this);
				return;
			}
			_instance = (T)this;
			OnAwake();
		}

		protected virtual void OnAwake()
		{
		}

		protected virtual void OnDestroy()
		{
			if (_instance == this)
			{
				_instance = null;
			}
		}
	}
}
