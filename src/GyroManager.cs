/*
 * Produces a device orientation quaternion from one of two sources: Unity's Input.gyro on devices
 * that match the black list, and a Cardboard head tracker on all others. The black-list check runs
 * once and is cached in a static field shared by all instances. EnableGyro picks and toggles the
 * source, then snaps the orientation to it; Orientation then lerps toward the sensor reading at
 * most once per frame. Pause and resume calls reach only the Cardboard tracker.
 */
using UnityEngine;

public class GyroManager
{
	public enum BlackListState
	{
		UNKNOWN,
		HIT,
		SAFE,
	}

	private static readonly Quaternion STD_GYRO_QUATERNION = Quaternion.Euler(90.0f, 0.0f, 0.0f);
	private static readonly Quaternion CB_GYRO_QUATERNION = Quaternion.Euler(0.0f, 0.0f, 90.0f);

	/// <summary>
	/// Entries are lowercase substrings matched with Contains against the lowercased device model
	/// name.
	/// </summary>
	private static readonly System.Collections.Generic.List<string> CARDBOARD_BLACK_LIST = new System.Collections.Generic.List<string>{
		"206sh",
		"302sh",
		"303sh",
		"305sh",
		"402sh",
		"shl22",
		"shl23",
		"shl24",
		"sh-01f",
		"sh-02f",
		"sh-03g",
		"sh-06e",
		"sh-07e",
		"sh-08e",
		"sh-90b",
		"sh02f",
		"sh90b",
		"sh-05f"};

	private static BlackListState _blackListState = BlackListState.UNKNOWN;

	public static bool IsBlackListDevice
	{
		get
		{
			if (_blackListState == BlackListState.UNKNOWN)
			{
				// An empty model name or a missing gyroscope also counts as a hit, which routes
				// the device to the standard gyro path.
				if (string.IsNullOrEmpty(SystemInfo.deviceModel))
				{
					_blackListState = BlackListState.HIT;
					return true;
				}
				if (!SystemInfo.supportsGyroscope)
				{
					_blackListState = BlackListState.HIT;
					return true;
				}
				string lowerDeviceModel = SystemInfo.deviceModel.ToLower();
				if (CARDBOARD_BLACK_LIST.FindIndex(black => lowerDeviceModel.Contains(black)) > -1)
				{
					_blackListState = BlackListState.HIT;
				}
				else
				{
					_blackListState = BlackListState.SAFE;
				}
			}
			return _blackListState == BlackListState.HIT;
		}
	}

	private Gyroscope			_stdGyro;
	private CardboardAndroidHeadTracker _cardboardGyro;
	private bool				_enableCardboardGyro;


	private Quaternion	_orientation;
	private float		_updateFactor = 1.0f;
	private int			_lastAccessFrame = int.MinValue;

	private bool _SupportGyro
	{
		get { return SystemInfo.supportsGyroscope == true; }
	}

	private bool _EnableCardboardGyro
	{
		set
		{
			_enableCardboardGyro = value;
			if (value)
			{
				// The tracker is created and initialized on the first enable and kept afterwards;
				// disabling only pauses it.
				if (_cardboardGyro == null)
				{
					_cardboardGyro = new CardboardAndroidHeadTracker();
					_cardboardGyro.Initialize();
				}
				_cardboardGyro.ResumeGyro();
			}
			else
			{
				if (_cardboardGyro != null)
				{
					_cardboardGyro.PauseGyro();
				}
			}
		}
		get { return _enableCardboardGyro && _cardboardGyro != null; }
	}

	private bool _EnableStdGyro
	{
		set
		{
			// Input.gyro is fetched only on the first enable, so disabling before that does
			// nothing.
			if (value && _stdGyro == null)
			{
				_stdGyro = Input.gyro;
			}
			if (_stdGyro != null)
			{
				_stdGyro.enabled = value;
			}
		}
		get { return _stdGyro != null && _stdGyro.enabled; }
	}

	public bool EnableGyro
	{
		set
		{
			// Without gyroscope hardware, neither source is ever turned on.
			if (!_SupportGyro)
			{
				return;
			}
			if (IsBlackListDevice)
			{
				_EnableStdGyro = value;
			}
			else
			{
				_EnableCardboardGyro = value;
			}
			if (_EnableStdGyro || _EnableCardboardGyro)
			{
				// A factor of 1 jumps straight to the current reading instead of blending from the
				// old value.
				_UpdateOrientation(1.0f);
			}
		}
		get { return _EnableStdGyro || _EnableCardboardGyro; }
	}

	public float UpdateFactor
	{
		// Clamped to 0..1: 1.5 becomes 1, and 0 freezes the orientation.
		set { _updateFactor = Mathf.Clamp01(value); }
		get { return _updateFactor; }
	}

	public Quaternion Orientation
	{
		get
		{
			// Repeated reads in the same frame return the same value, so the smoothing is applied
			// once per frame and its speed depends on the frame rate.
			if (_lastAccessFrame != Time.frameCount)
			{
				_lastAccessFrame = Time.frameCount;
				_UpdateOrientation(_updateFactor);
			}
			return _orientation;
		}
	}
	
	public void OnResumeApplication()
	{
		if (!_SupportGyro)
		{
			return;
		}
		if (_EnableCardboardGyro)
		{
			_cardboardGyro.ResumeGyro();
		}
	}

	public void OnPauseApplication()
	{
		if (!_SupportGyro)
		{
			return;
		}
		if (_EnableCardboardGyro)
		{
			_cardboardGyro.PauseGyro();
		}
	}

	private void _UpdateOrientation(float updateFactor)
	{
		if (_EnableCardboardGyro)
		{
			_cardboardGyro.Update();
			// The Cardboard pose is rotated 90 degrees about Z, while the standard attitude below
			// has its components reordered and negated and is then rotated 90 degrees about X.
			_orientation = Quaternion.Lerp(_orientation, _cardboardGyro.headPose.Orientation * CB_GYRO_QUATERNION, updateFactor);
		}
		else if (_EnableStdGyro)
		{
			Quaternion attitude = _stdGyro.attitude;
			_orientation = Quaternion.Lerp(_orientation, new Quaternion(-attitude.x, -attitude.z, -attitude.y, attitude.w) * STD_GYRO_QUATERNION, updateFactor);

		}
	}
}
