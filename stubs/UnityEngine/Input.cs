// Stands in for the engine's Input, Touch, Gyroscope, Compass, Screen, SystemInfo, QualitySettings, Handheld etc.
// Input is fed by the host through EngineInput (mouse/keys/touches); the screen has a fixed size the host may set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32, Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39,
        LeftParen = 40, RightParen = 41, Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64, LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109, N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127, Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263, Keypad8 = 264, Keypad9 = 265,
        KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293, F13 = 294, F14 = 295, F15 = 296,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311, RightWindows = 312, AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Mouse3 = 326, Mouse4 = 327, Mouse5 = 328, Mouse6 = 329,
        JoystickButton0 = 330, JoystickButton1 = 331, JoystickButton2 = 332, JoystickButton3 = 333
    }
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
    public enum TouchType { Direct = 0, Indirect = 1, Stylus = 2 }
    public enum DeviceOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, FaceUp = 5, FaceDown = 6 }
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, Landscape = 3, LandscapeRight = 4, AutoRotation = 5 }
    public enum IMECompositionMode { Auto = 0, On = 1, Off = 2 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public float pressure { get; set; }
        public float maximumPossiblePressure { get; set; }
        public TouchType type { get; set; }
        public float radius { get; set; }
        public float radiusVariance { get; set; }
        public float altitudeAngle { get; set; }
        public float azimuthAngle { get; set; }
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        /// <summary>
        /// Rotation rate, unbiased rate and user acceleration are fixed at zero and gravity is
        /// fixed straight down, whatever the device does, unlike Unity, which reads the sensor.
        /// Only attitude changes, and only when the host calls EngineInput.SetGyroAttitude.
        /// </summary>
        public Vector3 rotationRate => Vector3.zero;
        public Vector3 rotationRateUnbiased => Vector3.zero;
        public Vector3 gravity => new Vector3(0, -1, 0);
        public Vector3 userAcceleration => Vector3.zero;
        public Quaternion attitude => EngineInput.s_Attitude;
        public float updateInterval { get; set; } = 0.0167f;
    }
    public class Compass
    {
        public bool enabled { get; set; }
        /// <summary>
        /// Every compass reading is a fixed zero and enabled changes nothing, unlike Unity, which
        /// reports the device's heading.
        /// </summary>
        public float magneticHeading => 0f;
        public float trueHeading => 0f;
        public float headingAccuracy => 0f;
        public Vector3 rawVector => Vector3.zero;
        public double timestamp => 0;
    }

    /// <summary>The host's side of Input: set pointer, buttons, keys and touches between frames.</summary>
    public static class EngineInput
    {
        internal static Vector3 s_Mouse;
        internal static readonly Dictionary<int, (bool down, int frame)> s_Buttons = new Dictionary<int, (bool, int)>();
        internal static readonly Dictionary<KeyCode, (bool down, int frame)> s_Keys = new Dictionary<KeyCode, (bool, int)>();
        internal static Touch[] s_Touches = new Touch[0];
        internal static string s_InputString = "";
        internal static Quaternion s_Attitude = Quaternion.identity;
        public static void SetMousePosition(Vector3 p) { s_Mouse = p; }
        public static void SetMouseButton(int button, bool down) { if (!s_Buttons.TryGetValue(button, out var s) || s.down != down) s_Buttons[button] = (down, Time.frameCount); }
        public static void SetKey(KeyCode key, bool down) { if (!s_Keys.TryGetValue(key, out var s) || s.down != down) s_Keys[key] = (down, Time.frameCount); }
        public static void SetTouches(params Touch[] touches) { s_Touches = touches ?? new Touch[0]; }
        public static void SetInputString(string s) { s_InputString = s ?? ""; }
        /// <summary>How the device is turned: the gyroscope's attitude (in the sensor's own frame, as the device reports it).</summary>
        public static void SetGyroAttitude(Quaternion attitude) { s_Attitude = attitude; }
    }

    public class Input
    {
        static readonly Gyroscope s_Gyro = new Gyroscope();
        static readonly Compass s_Compass = new Compass();
        public static Vector3 mousePosition => EngineInput.s_Mouse;
        public static Vector2 mouseScrollDelta => Vector2.zero;
        public static bool mousePresent => true;
        public static bool touchSupported => true;
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static bool anyKey { get { foreach (var s in EngineInput.s_Keys.Values) if (s.down) return true; foreach (var s in EngineInput.s_Buttons.Values) if (s.down) return true; return false; } }
        public static bool anyKeyDown { get { foreach (var s in EngineInput.s_Keys.Values) if (s.down && s.frame == Time.frameCount) return true; foreach (var s in EngineInput.s_Buttons.Values) if (s.down && s.frame == Time.frameCount) return true; return false; } }
        public static string inputString => EngineInput.s_InputString;
        public static string compositionString => "";
        public static IMECompositionMode imeCompositionMode { get; set; }
        public static Vector2 compositionCursorPos { get; set; }
        public static int touchCount => EngineInput.s_Touches.Length;
        public static Touch[] touches => (Touch[])EngineInput.s_Touches.Clone();
        public static Touch GetTouch(int index) => EngineInput.s_Touches[index];
        /// <summary>
        /// Acceleration is fixed at (0, 0, -1), the acceleration event count at 0 and
        /// deviceOrientation at Portrait, while Unity reads them from the device.
        /// </summary>
        public static Vector3 acceleration => new Vector3(0, 0, -1);
        public static int accelerationEventCount => 0;
        public static Gyroscope gyro => s_Gyro;
        public static Compass compass => s_Compass;
        public static DeviceOrientation deviceOrientation => DeviceOrientation.Portrait;
        public static bool compensateSensors { get; set; } = true;
        public static bool GetMouseButton(int button) => EngineInput.s_Buttons.TryGetValue(button, out var s) && s.down;
        public static bool GetMouseButtonDown(int button) => EngineInput.s_Buttons.TryGetValue(button, out var s) && s.down && s.frame == Time.frameCount;
        public static bool GetMouseButtonUp(int button) => EngineInput.s_Buttons.TryGetValue(button, out var s) && !s.down && s.frame == Time.frameCount;
        public static bool GetKey(KeyCode key) => EngineInput.s_Keys.TryGetValue(key, out var s) && s.down;
        public static bool GetKeyDown(KeyCode key) => EngineInput.s_Keys.TryGetValue(key, out var s) && s.down && s.frame == Time.frameCount;
        public static bool GetKeyUp(KeyCode key) => EngineInput.s_Keys.TryGetValue(key, out var s) && !s.down && s.frame == Time.frameCount;
        /// <summary>
        /// Names are matched against KeyCode member names ignoring case, so a Unity name with a
        /// space such as "left shift" becomes KeyCode.None and reads false. Unity instead uses its
        /// own key-name list and throws ArgumentException for a name it does not know.
        /// </summary>
        static KeyCode Parse(string name) => Enum.TryParse<KeyCode>(name, true, out var k) ? k : name == "escape" ? KeyCode.Escape : KeyCode.None;
        public static bool GetKey(string name) => GetKey(Parse(name));
        public static bool GetKeyDown(string name) => GetKeyDown(Parse(name));
        public static bool GetKeyUp(string name) => GetKeyUp(Parse(name));
        /// <summary>
        /// Axes and virtual buttons read 0 or false for any name, unlike Unity, which reads them
        /// from the Input Manager and throws ArgumentException for a name not set up there.
        /// </summary>
        public static float GetAxis(string axisName) => 0f;
        public static float GetAxisRaw(string axisName) => 0f;
        public static bool GetButton(string buttonName) => false;
        public static bool GetButtonDown(string buttonName) => false;
        public static bool GetButtonUp(string buttonName) => false;
        public static void ResetInputAxes() { }
        public static string[] GetJoystickNames() => new string[0];
    }

    public struct Resolution { public int width { get; set; } public int height { get; set; } public int refreshRate { get; set; } public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz"; }
    public enum FullScreenMode { ExclusiveFullScreen = 0, FullScreenWindow = 1, MaximizedWindow = 2, Windowed = 3 }

    public sealed class Screen
    {
        /// <summary>
        /// The host can set width and height here, and SetResolution changes them at once. In Unity
        /// these are read-only, and a resolution switch takes effect only after the current frame.
        /// </summary>
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
        public static float dpi { get; set; } = 320f;
        public static bool fullScreen { get; set; } = true;
        public static FullScreenMode fullScreenMode { get; set; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
        public static int sleepTimeout { get; set; } = -2;
        /// <summary>
        /// The safe area is always the whole screen and the refresh rate always 60, and the
        /// preferred rate given to SetResolution is ignored.
        /// </summary>
        public static Rect safeArea => new Rect(0, 0, width, height);
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
        public static Resolution[] resolutions => new[] { currentResolution };
        public static bool showCursor { get; set; } = true;
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; fullScreen = fullscreen; }
        public static void SetResolution(int w, int h, bool fullscreen, int preferredRefreshRate) => SetResolution(w, h, fullscreen);
        public static void SetResolution(int w, int h, FullScreenMode mode) { width = w; height = h; fullScreenMode = mode; }
    }
    public sealed class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }
    public enum OperatingSystemFamily { Other = 0, MacOSX = 1, Windows = 2, Linux = 3 }
    public enum GraphicsDeviceType { OpenGL2 = 0, Direct3D9 = 1, Direct3D11 = 2, Null = 4, OpenGLES2 = 8, OpenGLES3 = 11, Metal = 16, OpenGLCore = 17, Vulkan = 21 }
    public sealed class SystemInfo
    {
        public const string unsupportedIdentifier = "n/a";
        /// <summary>
        /// Only the identifier, model, platform text and processor count vary here. The rest are
        /// fixed values, such as batteryLevel 1, rather than the hardware figures Unity reports.
        /// </summary>
        public static string deviceUniqueIdentifier => EngineHost.DeviceId;
        public static string deviceName => "stand-in";
        public static string deviceModel => EngineHost.DeviceModel;
        public static DeviceType deviceType => DeviceType.Handheld;
        public static string operatingSystem => (EngineHost.Platform == RuntimePlatform.IPhonePlayer ? "iOS 12.0" : "Android OS 9 / API-28");
        public static OperatingSystemFamily operatingSystemFamily => OperatingSystemFamily.Other;
        public static int systemMemorySize => 4096;
        public static int graphicsMemorySize => 1024;
        public static string graphicsDeviceName => "stand-in";
        public static string graphicsDeviceVendor => "stand-in";
        public static string graphicsDeviceVersion => "OpenGL ES 3.0";
        public static int graphicsDeviceID => 0;
        public static int graphicsDeviceVendorID => 0;
        public static GraphicsDeviceType graphicsDeviceType => GraphicsDeviceType.OpenGLES3;
        public static int graphicsShaderLevel => 35;
        public static bool graphicsMultiThreaded => false;
        public static int maxTextureSize => 4096;
        public static int processorCount => Environment.ProcessorCount;
        public static string processorType => "stand-in";
        public static int processorFrequency => 2000;
        public static bool supportsGyroscope => true;
        public static bool supportsAccelerometer => true;
        public static bool supportsVibration => true;
        public static bool supportsLocationService => false;
        public static bool supportsImageEffects => true;
        public static bool supportsRenderTextures => true;
        public static bool supportsInstancing => true;
        public static bool supportsComputeShaders => false;
        public static int supportedRenderTargetCount => 4;
        public static float batteryLevel => 1f;
        public static BatteryStatus batteryStatus => BatteryStatus.Full;
        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) => true;
        public static bool SupportsTextureFormat(TextureFormat format) => true;
    }
    public enum BatteryStatus { Unknown = 0, Charging = 1, Discharging = 2, NotCharging = 3, Full = 4 }

    public sealed class QualitySettings
    {
        public static string[] names => new[] { "Low", "Medium", "High" };
        static int s_Level = 2;
        public static int GetQualityLevel() => s_Level;
        /// <summary>
        /// Stores the index as given and changes none of the settings below, whereas Unity switches
        /// all quality settings to that level's values.
        /// </summary>
        public static void SetQualityLevel(int index) { s_Level = index; }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_Level = index; }
        public static int vSyncCount { get; set; } = 1;
        public static int antiAliasing { get; set; }
        public static int pixelLightCount { get; set; } = 1;
        public static int masterTextureLimit { get; set; }
        public static float shadowDistance { get; set; } = 40f;
        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
        public static float lodBias { get; set; } = 1f;
        public static ColorSpace activeColorSpace => ColorSpace.Gamma;
        public static BlendWeights blendWeights { get; set; } = BlendWeights.FourBones;
        public static AnisotropicFiltering anisotropicFiltering { get; set; }
        public static int maximumLODLevel { get; set; }
        public static bool softParticles { get; set; }
    }
    public enum ShadowQuality { Disable = 0, HardOnly = 1, All = 2 }
    public enum ColorSpace { Uninitialized = -1, Gamma = 0, Linear = 1 }
    public enum BlendWeights { OneBone = 1, TwoBones = 2, FourBones = 4 }
    public enum AnisotropicFiltering { Disable = 0, Enable = 1, ForceEnable = 2 }

    public class Handheld
    {
        /// <summary>
        /// These calls do nothing here, so no vibration, movie or activity indicator happens as it
        /// would on a Unity handheld device.
        /// </summary>
        public static void Vibrate() { }
        public static void PlayFullScreenMovie(string path) { }
        public static void PlayFullScreenMovie(string path, Color bgColor) { }
        public static void PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) { }
        public static void PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode) { }
        public static void SetActivityIndicatorStyle(int style) { }
        public static void StartActivityIndicator() { }
        public static void StopActivityIndicator() { }
        public static void ClearShaderCache() { }
    }
    public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }
    public enum FullScreenMovieScalingMode { None = 0, AspectFit = 1, AspectFill = 2, Fill = 3 }

    public class RenderSettings
    {
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = Color.gray;
        public static float fogDensity { get; set; } = 0.01f;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
        public static FogMode fogMode { get; set; } = FogMode.Exponential;
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f);
        public static Color ambientSkyColor { get; set; }
        public static float ambientIntensity { get; set; } = 1f;
        public static Material skybox { get; set; }
        public static Light sun { get; set; }
    }
    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

    public sealed class Graphics
    {
        /// <summary>
        /// Blits, mesh and texture draws and command buffers do nothing here. SetRenderTarget only
        /// sets RenderTexture.active, and the active buffers are default values.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
        public static void Blit(Texture source, Material mat) { }
        public static void Blit(Texture source, Material mat, int pass) { }
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) { }
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }
        public static void DrawTexture(Rect screenRect, Texture texture) { }
        public static void DrawTexture(Rect screenRect, Texture texture, Material mat) { }
        public static void SetRenderTarget(RenderTexture rt) { RenderTexture.active = rt; }
        public static void ExecuteCommandBuffer(Rendering.CommandBuffer buffer) { }
        public static RenderBuffer activeColorBuffer => default(RenderBuffer);
        public static RenderBuffer activeDepthBuffer => default(RenderBuffer);
    }
    public struct RenderBuffer { }

    public sealed class GL
    {
        /// <summary>
        /// Every GL call is a no-op here, so nothing is drawn, cleared or flushed, unlike Unity's
        /// immediate-mode GL.
        /// </summary>
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
        public static void LoadIdentity() { }
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth) { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Vertex3(float x, float y, float z) { }
        public static void TexCoord2(float x, float y) { }
        public static void Color(Color c) { }
        public static void IssuePluginEvent(IntPtr callback, int eventID) { }
        public static void Flush() { }
        public static bool invertCulling { get; set; }
        public static bool sRGBWrite { get; set; }
        public const int TRIANGLES = 4, TRIANGLE_STRIP = 5, QUADS = 7, LINES = 1, LINE_STRIP = 2;
    }
}
