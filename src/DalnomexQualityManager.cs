/*
 * Picks a default rendering quality from the graphics API version and GPU name, maps quality
 * levels to a camera buffer scale, and keeps the screen resolution and frame rate in step each
 * frame. OnAwake records the starting screen size and aspect, then caches the detected quality.
 * Update derives a target size from a height cap and that aspect, and raises the frame rate for VR
 * or for running downloads. It calls Screen.SetResolution only when size, rate or full-screen
 * state differ from what it last applied.
 */
using UnityEngine;

using System;

using TalsaRa;

using Evvivia;

public class DalnomexQualityManager : MonoBehaviourExtendSingleton<DalnomexQualityManager> {
    public enum GLESType
    {
        NONE,
        GLES_2,
        GLES_3,
        OTHER
    }

    public enum Quality
    {
        HIGH = 1,
        MIDDLE = 2,
        LOW = 3,
    }


    /// <summary>
    /// Set once detection has run, so the device queries and string parsing in UpdateDefaultQuality
    /// happen at most once per instance.
    /// </summary>
    bool _initializedQuality = false;

    Quality _defaultQuality = Quality.HIGH;
    GLESType _glesType = GLESType.NONE;

    public int originWidth{ get {return defaultWidth; }}
    public int originHeight{ get { return defaultHeight; }}

    /// <summary>
    /// Both getters run detection on demand, so they return detected values even if read before
    /// OnAwake.
    /// </summary>
    public GLESType glesType
    {
        get {
            UpdateDefaultQuality();
            return _glesType; }
    }

    public Quality defaultQuality
    {
        get {
            UpdateDefaultQuality();
            return _defaultQuality;
        }
    }

    //--------------------------------------------------------------------
    // Screen
    //--------------------------------------------------------------------
    public int defaultFPS = 30;
    /// <summary>
    /// Frame rate used instead of defaultFPS while VR mode is on or downloads are running or
    /// queued.
    /// </summary>
    public int maxFPS = 60;

    /// <summary>
    /// Last size, frame rate and full-screen state applied by Update; a difference in any of them
    /// triggers a new SetResolution call. Starting at zero, they differ from any nonzero computed
    /// size, so the first Update applies one.
    /// </summary>
    int currentFPS;
    /// <summary>
    /// Height cap for normal rendering, set in OnAwake to the smaller of 1280 and the starting
    /// screen height.
    /// </summary>
    int targetHeight;
    int currentWidth;
    int currentHeight;
    int defaultWidth;
    int defaultHeight;
    /// <summary>
    /// Width over height of the starting screen; every later size is derived from a height and this
    /// ratio.
    /// </summary>
    float aspect;
    bool fullScreen;

    bool isFlipped = false;
    bool isResolutionChangedCurrentFrame = false;

    private void UpdateDefaultQuality()
    {
        if (_initializedQuality)
            return;

        string versionGLES = SystemInfo.graphicsDeviceVersion;
        int iGLESNum = -1;
        // Splits the version string on spaces and reads the major number from the token after
        // "ES": "OpenGL ES 3.0 ..." gives "3.0", then 3. A token without exactly one dot leaves
        // -1, which falls to OTHER.
        string[] splitResult = versionGLES.Split(' ');
        for (int i = 0; i < splitResult.Length; ++i)
        {
            if (splitResult[i] == "ES" && (i + 1) < splitResult.Length)
            {
                string[] splitGLESNum = splitResult[i + 1].Split('.');
                if (splitGLESNum.Length == 2)
                {
                    int.TryParse(splitGLESNum[0], out iGLESNum);
                }
                break;
            }
        }
        // iOS is OTHER whatever the version string says, so it starts at HIGH unless the GPU check
        // below lowers it.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            _glesType = GLESType.OTHER;
        else if(iGLESNum == 3)
            _glesType = GLESType.GLES_3;
        else if (iGLESNum == 2)
            _glesType = GLESType.GLES_2;    
        else
            _glesType = GLESType.OTHER;


        if (_glesType == GLESType.GLES_2)
            _defaultQuality = Quality.MIDDLE;
        else
            _defaultQuality = Quality.HIGH;

        string graphicDeviceName = SystemInfo.graphicsDeviceName.ToLower();

        int iAdrenoNum = 0;
        // Parses the last three characters of the lowercased name, and only 300 to 309 pass the
        // division check. A name ending in "306" gives 306 / 10 = 30, so the default drops to
        // MIDDLE. A name ending in non-digits fails to parse and is skipped.
        if (graphicDeviceName.Contains("adreno") &&
            int.TryParse(graphicDeviceName.Substring(graphicDeviceName.Length - 3), out iAdrenoNum) &&
            iAdrenoNum / 10 == 30)
        {
            _defaultQuality = Quality.MIDDLE;
        }
        _initializedQuality = true;
    }


    protected override void OnAwake()
    {
        DontDestroyOnLoad(gameObject);

        defaultHeight = Screen.height;
        defaultWidth = Screen.width;

        // Caps the render height at 1280 without upscaling: a 1920-tall screen gets 1280, a
        // 720-tall one keeps 720.
        targetHeight = 1280;
        if (targetHeight > defaultHeight)
        {
            targetHeight = defaultHeight;
        }
        aspect = (float)Screen.width / (float)Screen.height;
        fullScreen = Screen.fullScreen;

        isFlipped = false;
        UpdateDefaultQuality();
    }

    public void SetEcoMode(bool isEco)
    {
        if(isEco)
        {
            defaultFPS = 30;
            GameCameraController.Instance.SetMSAA(4);
        }
        else
        {
            defaultFPS = 30;
            GameCameraController.Instance.SetMSAA(4);
        }
    }

    /// <summary>
    /// Casts the integer straight to the enum. Values other than 1, 2 or 3 reach the default branch
    /// with scale 1.0, but currentQuality still stores the raw value.
    /// </summary>
    public void SetQuality(int quality)
    {
        SetQuality((Quality)quality);
    }
    public void SetQuality(Quality quality)
    {
        switch(quality)
        {
            case Quality.HIGH:
                GameCameraController.Instance.SetBufferScale(1.0f);
                break;
            case Quality.MIDDLE:
                GameCameraController.Instance.SetBufferScale(0.8f);
                break;
            case Quality.LOW:
                GameCameraController.Instance.SetBufferScale(0.6f);
                break;
            default:
                GameCameraController.Instance.SetBufferScale(1.0f);
                break;
        }
        currentQuality = quality;
    }

    public Quality currentQuality { get; private set; }

    public void FlipScreen()
    {
    }

    public void SetScreenPortrait()
    {
        if (isFlipped) { FlipScreen(); }
    }

    void Update()
    {
        // Example: a 1080x1920 start gives aspect 0.5625 and targetHeight 1280, so width rounds to
        // 720 for a 720x1280 render size.
        int width = Mathf.RoundToInt((float)targetHeight * aspect);
        int height = targetHeight;

        int targetFPS = defaultFPS;

        //VRモードの場合は60fpsにする
        if (GameCameraController.HasInstance && GameCameraController.Instance.GetVRMode() != GameCameraController.VRMode.NONE)
        {
            // VR mode uses the full starting height instead of the cap, so the same screen renders
            // at 1080x1920 at maxFPS.
            height = defaultHeight;
            width = Mathf.RoundToInt((float)height * aspect);
            targetFPS = maxFPS;
        }

        //DLが動いていたら60fpsにする
        if (EvviviaManager.DownloadExecutor != null && EvviviaManager.DownloadExecutor.ExecutingCount + EvviviaManager.DownloadExecutor.QueuedCount > 0)
        {
            targetFPS = maxFPS;
        }
            

        if (isResolutionChangedCurrentFrame == false)
        {
            bool isChanged = false;
            // When width differs, height is recomputed from it and the aspect, then width again
            // from that height, so rounding cannot pull the two apart from the ratio.
            if (currentWidth != width)
            {
                isChanged = true;
                height = Mathf.RoundToInt((float)width / aspect);
            }
            if (currentHeight != height)
            {
                isChanged = true;
                width = Mathf.RoundToInt((float)height * aspect);
            }
            if (currentFPS != targetFPS)
            {
                isChanged = true;
            }
            // 常にフルスクリーンにする
            if (Screen.fullScreen != true)
            {
                Screen.fullScreen = true;
            }
            if (fullScreen != Screen.fullScreen)
            {
                isChanged = true;
            }

            if (isChanged)
            {
                Debug.Log("Set Screen Resolution: " + width + "x" + height + "   " + aspect);
                // Resolution and frame rate are set together, and the applied values are stored so
                // the same settings are not reapplied next frame.
                Screen.SetResolution(width, height, Screen.fullScreen, targetFPS);
                Application.targetFrameRate = targetFPS;

                currentWidth = width;
                currentHeight = height;
                currentFPS = targetFPS;
                fullScreen = Screen.fullScreen;
            }
        }

        isResolutionChangedCurrentFrame = false;
    }
}
