/*
 * Starts and polls a native head tracker on Android. Initialize reads screen size and density from
 * a Java class, passes them to the native Start and marks the tracker initialized. Update is meant
 * to run after that: it pulls a 16-float pose from the library, copies it into a matrix and stores
 * the matrix's inverse in headPose. PauseGyro and ResumeGyro reach the library only once
 * Initialize has run.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

public class CardboardAndroidHeadTracker
{
	const string ActivityListenerClass = "com.google.vr.platform.unity.UnityVrActivityListener";
	public struct DisplayMetrics
	{
		public int width;
		public int height;
		public float xdpi;
		public float ydpi;
	}

	private bool initialized = false;
	public MutablePose3D headPose = new MutablePose3D();
	/// <summary>
	/// Reused buffer that the native GetHeadPose fills each Update; 16 floats, one 4x4 matrix.
	/// </summary>
	float[] headData = new float[16];
	Matrix4x4 headView = new Matrix4x4();

	public void Initialize()
	{
		DisplayMetrics metrics = GetDisplayMetrics();
		Start(metrics.width, metrics.height, metrics.xdpi, metrics.ydpi);
		initialized = true;
	}

	public void Update()
	{
		GetHeadPose(headData);
		ExtractMatrix(ref headView, headData);
		headPose.SetRightHanded(headView.inverse);
	}

	public DisplayMetrics GetDisplayMetrics()
	{
		using (AndroidJavaClass activityListenerClass = GetClass(ActivityListenerClass))
		{
			float[] metrics = activityListenerClass.CallStatic<float[]>("getDisplayMetrics");
			int longside;
			int shortside;
			// Width is the longer of the first two entries and height the shorter, whatever the
			// orientation; e.g. {1080, 1920, …} gives width 1920, height 1080. Equal values take
			// the else branch with the same result.
			if (metrics[0] > metrics[1])
			{
				longside = (int)metrics[0];
				shortside = (int)metrics[1];
			}
			else
			{
				longside = (int)metrics[1];
				shortside = (int)metrics[0];
			}

			// xdpi is read from index 3 and ydpi from index 2.
			DisplayMetrics displayMetrics = new DisplayMetrics
			{
				width = longside,
				height = shortside,
				xdpi = metrics[3],
				ydpi = metrics[2]
			};

			return displayMetrics;
		}
	}

	public void ResumeGyro()
	{
		// The flag keeps Pause and Resume from reaching the library before Initialize has called
		// Start.
		if (initialized) {
			Resume();
		}
	}

	public void PauseGyro()
	{
		if (initialized) {
			Pause();
		}
	}

	/// <summary>
	/// Copies 16 values from data, starting at i, into mat in row-major order: data[i] is row 0
	/// column 0 and data[i+4] is row 1 column 0. Returns the index after the last value read, i+16.
	/// </summary>
	private int ExtractMatrix(ref Matrix4x4 mat, float[] data, int i=0)
	{
		for (int y = 0; y < 4; ++y)
		{
			for (int x = 0; x < 4; ++x)
			{
				mat[y, x] = data[i];
				++i;
			}
		}

		return i;
	}

	protected AndroidJavaClass GetClass(string className)
	{
		// On a Java exception the error is logged and null is returned instead of throwing.
		AndroidJavaClass cvrclass = null;
		try
		{
			cvrclass = new AndroidJavaClass(className);
		}
		catch (AndroidJavaException e)
		{
			Debug.LogError("Exception getting class " + className + ": "+e);
		}
		return cvrclass;
	}

	delegate void VREventCallback(int eventID);

	const string dllName = "vrunity";

	[DllImport(dllName)]
	private static extern void Start(int width, int height, float xdpi, float ydpi);

    [DllImport(dllName)]
    private static extern void SetEventCallback(VREventCallback callback);

	[DllImport(dllName)]
	private static extern void SetTextureId(int id);

	[DllImport(dllName)]
	private static extern bool SetDefaultProfile(byte[] uri, int size);

	[DllImport(dllName)]
	private static extern void SetUnityVersion(byte[] version_str, int version_length);

	[DllImport(dllName)]
	private static extern void EnableDistortionCorrection(bool enable);

	[DllImport(dllName)]
	private static extern void EnableAutoDriftCorrection(bool enable);

	[DllImport(dllName)]
	private static extern void EnableElectronicDisplayStabilization(bool enable);

	[DllImport(dllName)]
	private static extern void SetNeckModelFactor(float factor);

	[DllImport(dllName)]
	private static extern void ResetHeadTracker();

	[DllImport(dllName)]
	private static extern void GetProfile(float[] profile);

	[DllImport(dllName)]
	private static extern void GetHeadPose(float[] pose);

	[DllImport(dllName)]
	private static extern void GetViewParameters(float[] viewParams);

	[DllImport(dllName)]
	private static extern void Pause();

	[DllImport(dllName)]
	private static extern void Resume();

	[DllImport(dllName)]
	private static extern void Stop();

}
