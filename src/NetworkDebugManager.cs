/*
 * Holds a network connection until a debug panel releases it, optionally injecting an error code
 * or a delay. ConnectionDelegate is a coroutine: it wraps the connection, opens the SRDebugger
 * options panel, then yields each frame until StartConnection or Onfinished clears _processing.
 * StartConnection stores a code and a wait time on the wrapper. When either is set, it adds an
 * intercepter that returns a DalnomexConnectionError for a real code. Instance is located by
 * GameObject name, which matches the name Create uses.
 */
using System;
using System.Collections;
using Network;
using SRDebugger;
using UnityEngine;

/// <summary> ネットワークのデバッグ用マネージャー </summary>
public class NetworkDebugManager : MonoBehaviour
{
	static NetworkDebugManager _instance;

	public static string defaultErrorString = "Input error code";

	/// <summary>
	/// True only when Instance finds an object named NetworkDebugManager that carries this
	/// component.
	/// </summary>
	public static bool EnableDebug { get { return Instance != null; } }

	//---------- シングルトン ----------

	public static NetworkDebugManager Instance
	{
		get
		{
			// The lookup is retried on every access until it succeeds, and the result is then
			// cached.
			if(_instance == null)
			{
				GameObject obj = GameObject.Find("NetworkDebugManager");
				if(obj != null)
				{
					_instance = obj.GetComponent<NetworkDebugManager>();
				}
			}

			return _instance;
		}
	}

	public bool Active = false;

	public static void Create()
	{
		GameObject obj = new GameObject("NetworkDebugManager");
		obj.AddComponent<NetworkDebugManager>();
	}

	/// <summary> 通信中か </summary>
	bool _processing = false;
	public bool Proccessing { get { return _processing; } }

	[SerializeField]
	NetworkDebugConnection _Connection = null;

	public string ConnectionName
	{
		get
		{
			if(_Connection == null)
			{
				return string.Empty;
			}
			return _Connection.Name;
		}
	}

	public float TimeOut { get; private set; }

	public IEnumerator ConnectionDelegate(IDalnomexNetworkConnection connection)
	{
		_processing = true;
		_Connection = new NetworkDebugConnection(connection);

		// The panel is opened only when it is not already visible.
		if (!SRDebug.Instance.IsDebugPanelVisible)
			SRDebug.Instance.ShowDebugPanel(DefaultTabs.Options, true);

		// Polls once per frame until StartConnection or Onfinished clears the flag.
		while (_processing)
		{
			yield return null;
		}

		// Waits the chosen delay only when Onfinished has not already cleared _Connection.
		if (_Connection != null)
			yield return new WaitForSeconds(_Connection.Error.waitSeconds);
	}

	public void Onfinished()
	{
		_processing = false;
		_Connection = null;
	}

	public void StartConnection()
	{
		StartConnection(null, 0f, 0f);
	}

	public void StartConnection(string code, float waitTime, float timeOut)
	{
		// With no waiting connection this returns before anything changes, TimeOut included.
		if (_Connection == null)
			return;

		TimeOut = timeOut;

		_Connection.Error.code = code;
		_Connection.Error.waitSeconds = waitTime;

		// For example, a null code with waitTime 0 leaves the connection untouched, while code
		// "500" adds an intercepter.
		if (!string.IsNullOrEmpty(code) || waitTime != 0f)
			_Connection.ReflectError();

		// Clearing the flag releases the loop in ConnectionDelegate, which then waits
		// Error.waitSeconds.
		_processing = false;
	}

	void Awake()
	{
		Destroy(this);
	}

	[Serializable]
	public class NetworkDebugConnection
	{
		IDalnomexNetworkConnection _connection = null;

		public NetworkErrorSimulater Error = null;
		public string Name = string.Empty;

		public NetworkDebugConnection(IDalnomexNetworkConnection connection)
		{
			_connection = connection;
			// This is the runtime type's full name, which ConnectionName reports.
			Name = connection.GetType().ToString();
			Error = new NetworkErrorSimulater();
		}

		public void ReflectError()
		{
			// Using + appends to the delegate, so every call adds another handler. A delegate with
			// a return value yields only the last handler's result.
			_connection.BeforeConnectionIntercepter =
				(_connection.BeforeConnectionIntercepter + delegate()
				 {
					 // A code equal to defaultErrorString counts as no code, and a null return
					 // means no injected error.
					 if (Error != null && !string.IsNullOrEmpty(Error.code) && !string.Equals(Error.code, NetworkDebugManager.defaultErrorString) )
					 {
						 var manual = new DalnomexConnectionError(Error.code);
						 return manual;
					 }

					 return null;
				 }
			);
		}
	}

	[Serializable]
	public class NetworkErrorSimulater
	{
		public string code = null;
		public float waitSeconds = 0;
	}
}
