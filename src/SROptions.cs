/*
 * Holds the debug-panel options behind one shared instance returned by Current. It covers logger
 * stress tests, a Unity log filter level saved to PlayerPrefs, network debug controls that drive
 * NetworkDebugManager, and Evvivia cache sizes shown in megabytes. The network options share
 * _active, _errorCode, _waitTime and _timeOut: Active creates or winds down the debug manager,
 * ErrorCode accepts input only while a request is processing, and Execute passes all three values
 * on. Nested attributes carry range, increment, sort and display-name metadata, and
 * PropertyChanged reaches listeners through OnPropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Reflection;
using Network;
using UnityEngine;
using TalsaRa;
using MsgPack;
using Evvivia;

/// <summary>
/// SRDebuggerで表示したい項目をここに追加（インスタンスを保持します）
/// [SR#...] のひとうひとつが１項目
/// 
/// [SR#Category...]
/// [SR#DisplayName...]
/// [SR#SortPriority...]
/// [SR#Number...]
/// [SR#Increment...]
/// </summary>
public class SROptions
{
	#region Parameter

	private const string EVVIVIA_CATEGORY = "Evvivia";

	/// <summary>
	/// 0x100000 is 1,048,576 bytes, the divisor and multiplier for the megabyte cache properties.
	/// </summary>
	private const int MEGA_BYTE = 0x100000;

	private bool _active = false;
	private string _errorCode;
	private float _waitTime;
	private float _timeOut;

	/// <summary>
	/// Evaluates to "SROptions.LOG_LEVEL_KEY".
	/// </summary>
	private static readonly string LOG_LEVEL_KEY = typeof(SROptions).Name + ".LOG_LEVEL_KEY";

    #endregion Parameter

    #region Propaty

    /// <summary>
    /// Created once at type initialization; Current always returns this same object.
    /// </summary>
    private static readonly SROptions _current = new SROptions();
    #endregion Propaty

	[Category("Growthbeat Debug")]
	public void OutputRegistrationTokenToLog()
	{
		Debug.Log("Registration Token: " + GrowthbeatManager.GetDeviceToken());
	}


	#region [SR#Logger Test] Test
	#region Public Methods

	/// <summary>
	/// Logger Test Dummy Log Size (MB).
	/// </summary>
	[SROptions.DisplayName("DumySize (MB)")]
	[SROptions.NumberRange(1, 20)]
	[Category("Logger Test")]
	public int dummyLogSize { get; set; }

	/// <summary>
	/// Logger Test Create Dummy Log.
	/// </summary>
	[SROptions.DisplayName("CreateDummyLog")]
	[Category("Logger Test")]
	public void CreateDummyLog()
	{
		// Builds a 1024-character line of repeating digits "0123456789...".
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < 1024; i++)
		{
			sb.Append(i % 10);
		}

		for (int i = 0; i < dummyLogSize; i++)
		{
            for (int j = 0; j < 1024; j++)
			{
				TalsaRa.LoggerManager.logger.Log(sb.ToString());
			}
		}
	}
	#endregion Public Methods
	#endregion

	#region [SR#Logger UnityEngine.Debug.logger.filterLogType] Test
        #region Public Methods
	/// <summary>
	/// Logger Test LogLevel
	/// </summary>
	[Category("Logger Test")]
	public LogType LogLevel
	{
		get { return UnityEngine.Debug.logger.filterLogType; }
		set
		{
			UnityEngine.Debug.logger.filterLogType = value;
			// Saving on every change lets LoadLogLevel restore the level on a later run.
			SaveLogLevel();
		}
	}

	/// <summary>
	/// SROptions.LOG_LEVEL_KEYで最後に保存された値を読み込む.
	/// </summary>
	public void LoadLogLevel()
	{
		string filterLogTypeString = PlayerPrefs.GetString(LOG_LEVEL_KEY);
		// A missing key reads as an empty string. That value, or any name that is not a LogType
		// member, falls back to LogType.Log instead of reaching Enum.Parse.
		LogType filterLogType = Enum.IsDefined(typeof(LogType), filterLogTypeString) ?
			(LogType)Enum.Parse(typeof(LogType), filterLogTypeString) : LogType.Log;
		Debug.LogFormat("LoadLogLevel: {0}", filterLogType);
		Debug.logger.filterLogType = filterLogType;
	}

	/// <summary>
	/// [SROptions.LogLevel]で編集した値を保存する.
	/// </summary>
	public void SaveLogLevel()
	{
		PlayerPrefs.SetString(LOG_LEVEL_KEY, UnityEngine.Debug.logger.filterLogType.ToString());
	}
	#endregion Public Methods
	#endregion
	#region [SR#Network Debug] Test
	#region Public Methods
	/// <summary>
	/// Network Debug 有効にします
	/// 編集後 SRDebugger は隠蔽されます。
	/// </summary>
	[Category("Network Debug")]
	public bool Active
	{
		get
			{
			return _active;
		}
		set
		{
			_active = value;
			if (_active)
			{
				// The manager is created only when it is not yet enabled, so turning the option on
				// twice does not create a second one.
				if (!NetworkDebugManager.EnableDebug)
				{
					NetworkDebugManager.Create();
				}
				NetworkDebugManager.Instance.Active = _active;
			}
			else
			{
				if (NetworkDebugManager.EnableDebug)
				{
					// When switching off, StartConnection is called with no arguments before
					// deactivating, and the timeout is then reset to 0.
					NetworkDebugManager.Instance.StartConnection();
					NetworkDebugManager.Instance.Active = _active;
				}

				_timeOut = 0f;
			}

			// 編集後にパネル隠蔽
			SRDebug.Instance.HideDebugPanel();
		}
	}

	/// <summary>
	/// Network Debug エラーコード
	/// </summary>
	[Category("Network Debug")]
	public string ErrorCode
	{
		get
		{
			return _errorCode;
		}
		set
		{
			// Input is dropped unless network debug is on and a request is processing. Because of
			// the &&, Instance is only read when _active is true.
			if (_active && NetworkDebugManager.Instance.Proccessing)
			{
				_errorCode = value;
			}
		}
	}

	/// <summary>
	/// Network Debug　リクエスト前タイマー
	/// </summary>
	[Category("Network Debug")]
	public float WaitTime
	{
		get
		{
			return _waitTime;
		}
		set
		{
			_waitTime = value;
		}
	}

	/// <summary>
	/// Network Debug 接続情報の更新実行
	/// 編集後 SRDebugger は隠蔽されます。
	/// </summary>
	[Category("Network Debug")]
	public void Execute()
	{
		// Does nothing unless the manager exists and a request is waiting.
		if (!NetworkDebugManager.EnableDebug || !NetworkDebugManager.Instance.Proccessing)
		{
			return;
		}

		NetworkDebugManager.Instance.StartConnection(
			_errorCode,
			_waitTime,
			_timeOut
			);
		// Error code and wait time are cleared after use, but _timeOut is kept as a preset for
		// later requests.
		_errorCode = string.Empty;
		_waitTime = 0;

		// 編集後にパネル隠蔽
		SRDebug.Instance.HideDebugPanel();
	}

	/// <summary>
	/// Network Debug 実行している接続名、行われていない場合は空文字
	/// </summary>
	[Category("Network Debug")]
	public string ConnectionName
	{
		get
		{
			if (!_active)
			{
				return string.Empty;
			}

			return NetworkDebugManager.Instance.ConnectionName;
		}
	}

	/// <summary>
	/// Network Debug タイムアウト時間
	/// リクエスト処理に入る前に設定してください
	/// </summary>
	[Category("Network Debug 事前設定項目")]
	public float TimeOut
	{
		get
		{
			return _timeOut;
		}
		set
		{
			_timeOut = value;
		}
	}
	#endregion Public Methods
	#endregion

	#region [SR#Evvivia] Test
	#region Propaty

	/// <summary>
	/// キャッシュサイズを取得.
	/// </summary>
	[Category("Evvivia")]
	[DisplayName("Current cache size (MB)")]
	public int EvviviaCacheSize
	{
		// Division truncates, so 2,621,440 bytes shows as 2.
		get { return (int)(EvviviaManager.Caching.SpaceOccupied / MEGA_BYTE); }
	}

	/// <summary>
	/// 個数キャッシュサイズを取得.
	/// </summary>
	[Category("Evvivia")]
	[DisplayName("Max cache size (MB)")]
	public int EvviviaMaxCacheSize
	{
		get { return (int)(EvviviaManager.Caching.MaximumAvailableDiskSpace / MEGA_BYTE); }
		// Stored in bytes, so entering 5 sets 5,242,880.
		set { EvviviaManager.Caching.MaximumAvailableDiskSpace = value * MEGA_BYTE; }
	}
	#endregion

	#endregion










	public static SROptions Current
	{
		get
		{
			return _current;
		}
	}

	/// <summary>
	/// AttributeTargets.Property
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class NumberRangeAttribute : Attribute
	{
		public readonly double Max;
		public readonly double Min;

		/// <summary>
		/// Stored as given, with no check that min is not above max.
		/// </summary>
		public NumberRangeAttribute(double min, double max)
		{
			Min = min;
			Max = max;
		}
	}

	/// <summary>
	/// AttributeTargets.Property
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class IncrementAttribute : Attribute
	{
		public readonly double Increment;

		public IncrementAttribute(double increment)
		{
			Increment = increment;
		}
	}

	/// <summary>
	/// AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Method
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Class | AttributeTargets.Method)]
	public sealed class SortAttribute : Attribute
	{
		public readonly int SortPriority;

		public SortAttribute(int priority)
		{
			SortPriority = priority;
		}
	}

	/// <summary>
	/// AttributeTargets.Class | AttributeTargets.Property
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Class | AttributeTargets.Method)]
	public sealed class DisplayNameAttribute : Attribute
	{
		public readonly string Name;

		public DisplayNameAttribute(string name)
		{
			Name = name;
		}
	}

	public event SROptionsPropertyChanged PropertyChanged;

	public void OnPropertyChanged(string propertyName)
	{
		// Skips raising the event when there are no subscribers.
		if (this.PropertyChanged != null)
		{
			this.PropertyChanged (this, propertyName);
		}
	}
}
