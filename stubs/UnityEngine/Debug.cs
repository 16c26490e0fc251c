// Stands in for the engine's Debug, Logger/ILogger and Application: logs go to the console and to
// Application.logMessageReceived; data paths are folders of the run (EngineHost.RunFolder).
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Routes every log call through one shared Logger, whose filter drops disallowed types.
    /// ConsoleLogHandler then formats the text and hands it to Debug.Write. Debug.Write prints to
    /// standard error when WriteToConsole is set, and always passes the message to
    /// Application.RaiseLog for the log events. Application also holds the quit, focus and
    /// low-memory events and answers platform queries from EngineHost or from fixed values.
    /// </summary>
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public interface ILogHandler
    {
        void LogFormat(LogType logType, Object context, string format, params object[] args);
        void LogException(Exception exception, Object context);
    }
    public interface ILogger : ILogHandler
    {
        ILogHandler logHandler { get; set; }
        bool logEnabled { get; set; }
        LogType filterLogType { get; set; }
        bool IsLogTypeAllowed(LogType logType);
        void Log(LogType logType, object message);
        void Log(LogType logType, object message, Object context);
        void Log(LogType logType, string tag, object message);
        void Log(object message);
        void Log(string tag, object message);
        void LogWarning(string tag, object message);
        void LogError(string tag, object message);
        void LogException(Exception exception);
        void LogFormat(LogType logType, string format, params object[] args);
    }

    internal sealed class ConsoleLogHandler : ILogHandler
    {
        public void LogFormat(LogType logType, Object context, string format, params object[] args)
            => Debug.Write(logType, args == null || args.Length == 0 ? format : string.Format(format, args), null);
        public void LogException(Exception exception, Object context)
            => Debug.Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
    }

    public class Logger : ILogger
    {
        public Logger(ILogHandler logHandler) { this.logHandler = logHandler; logEnabled = true; filterLogType = LogType.Log; }
        public ILogHandler logHandler { get; set; }
        public bool logEnabled { get; set; }
        public LogType filterLogType { get; set; }
        public bool IsLogTypeAllowed(LogType logType)
        {
            if (!logEnabled) return false;
            if (logType == LogType.Exception) return true;
            if (filterLogType == LogType.Exception) return false;
            return logType <= filterLogType;
        }
        static string Str(object m) => m == null ? "Null" : m.ToString();
        public void Log(LogType logType, object message) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, null, "{0}", Str(message)); }
        public void Log(LogType logType, object message, Object context) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, context, "{0}", Str(message)); }
        public void Log(LogType logType, string tag, object message) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, null, "{0}: {1}", tag, Str(message)); }
        public void Log(LogType logType, string tag, object message, Object context) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, context, "{0}: {1}", tag, Str(message)); }
        public void Log(object message) => Log(LogType.Log, message);
        public void Log(string tag, object message) => Log(LogType.Log, tag, message);
        public void LogWarning(string tag, object message) => Log(LogType.Warning, tag, message);
        public void LogError(string tag, object message) => Log(LogType.Error, tag, message);
        public void LogException(Exception exception) { if (logEnabled) logHandler.LogException(exception, null); }
        public void LogException(Exception exception, Object context) { if (logEnabled) logHandler.LogException(exception, context); }
        public void LogFormat(LogType logType, string format, params object[] args) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, null, format, args); }
        public void LogFormat(LogType logType, Object context, string format, params object[] args) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, context, format, args); }
    }

    public class Debug
    {
        static readonly Logger s_Logger = new Logger(new ConsoleLogHandler());
        public static ILogger unityLogger => s_Logger;
        [Obsolete] public static ILogger logger => s_Logger;
        public static bool isDebugBuild { get; set; } = true;
        public static bool developerConsoleVisible { get; set; }
        /// <summary>Log lines go to standard error (standard output stays free for the host); set to false to keep
        /// them off the console (they still reach Application.logMessageReceived).</summary>
        public static bool WriteToConsole = true;

        internal static void Write(LogType type, string message, string stackTrace)
        {
            if (WriteToConsole)
            {
                string prefix = type == LogType.Log ? "" : "[" + type + "] ";
                var w = Console.Error;
                lock (w) w.WriteLine(prefix + message);
            }
            Application.RaiseLog(message, stackTrace, type);
        }

        public static void Log(object message) => s_Logger.Log(LogType.Log, message);
        public static void Log(object message, Object context) => s_Logger.Log(LogType.Log, message, context);
        public static void LogFormat(string format, params object[] args) => s_Logger.LogFormat(LogType.Log, format, args);
        public static void LogFormat(Object context, string format, params object[] args) => s_Logger.LogFormat(LogType.Log, context, format, args);
        public static void LogWarning(object message) => s_Logger.Log(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => s_Logger.Log(LogType.Warning, message, context);
        public static void LogWarningFormat(string format, params object[] args) => s_Logger.LogFormat(LogType.Warning, format, args);
        public static void LogWarningFormat(Object context, string format, params object[] args) => s_Logger.LogFormat(LogType.Warning, context, format, args);
        public static void LogError(object message) => s_Logger.Log(LogType.Error, message);
        public static void LogError(object message, Object context) => s_Logger.Log(LogType.Error, message, context);
        public static void LogErrorFormat(string format, params object[] args) => s_Logger.LogFormat(LogType.Error, format, args);
        public static void LogErrorFormat(Object context, string format, params object[] args) => s_Logger.LogFormat(LogType.Error, context, format, args);
        public static void LogException(Exception exception) => s_Logger.LogException(exception, null);
        public static void LogException(Exception exception, Object context) => s_Logger.LogException(exception, context);
        /// <summary>
        /// Unlike Unity, where LogAssertion and the Assert calls are compiled only when
        /// UNITY_ASSERTIONS is defined, these and the Assert methods below run in every build.
        /// </summary>
        public static void LogAssertion(object message) => s_Logger.Log(LogType.Assert, message);
        public static void LogAssertionFormat(string format, params object[] args) => s_Logger.LogFormat(LogType.Assert, format, args);
        public static void Assert(bool condition) { if (!condition) s_Logger.Log(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) s_Logger.Log(LogType.Assert, message); }
        public static void Assert(bool condition, string message) { if (!condition) s_Logger.Log(LogType.Assert, message); }
        public static void Assert(bool condition, object message, Object context) { if (!condition) s_Logger.Log(LogType.Assert, message, context); }
        public static void AssertFormat(bool condition, string format, params object[] args) { if (!condition) s_Logger.LogFormat(LogType.Assert, format, args); }
        /// <summary>
        /// Draws nothing, while Unity shows the line in the editor's Scene view; the same holds for
        /// the other DrawLine and DrawRay overloads.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void Break() { }
        public static void ClearDeveloperConsole() { }
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
        public UnityException(string message, Exception inner) : base(message, inner) { }
    }
    public class MissingReferenceException : Exception { public MissingReferenceException() { } public MissingReferenceException(string message) : base(message) { } }
    public class MissingComponentException : Exception { public MissingComponentException() { } public MissingComponentException(string message) : base(message) { } }
    public class UnassignedReferenceException : Exception { public UnassignedReferenceException() { } public UnassignedReferenceException(string message) : base(message) { } }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }
    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
    public enum ApplicationInstallMode { Unknown, Store, DeveloperBuild, Adhoc, Enterprise, Editor }
    public enum ApplicationSandboxType { Unknown, NotSandboxed, Sandboxed, SandboxBroken }

    public class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        static LogCallback s_Legacy;
        [Obsolete] public static void RegisterLogCallback(LogCallback handler) { s_Legacy = handler; }
        /// <summary>
        /// Fills the same single slot as RegisterLogCallback, which RaiseLog calls only on the main
        /// thread, while Unity passes a handler registered this way messages from every thread.
        /// </summary>
        [Obsolete] public static void RegisterLogCallbackThreaded(LogCallback handler) { s_Legacy = handler; }
        public static event Action quitting;
        public static event Func<bool> wantsToQuit;
        public static event Action<bool> focusChanged;
        public static event Action lowMemory;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            // As in the engine, logMessageReceived hears only the main thread (the one running frames); every thread reaches the Threaded event.
            if (stackTrace == null && (logMessageReceived != null || logMessageReceivedThreaded != null || s_Legacy != null)) stackTrace = Environment.StackTrace;
            // The trace filled in above from Environment.StackTrace also lists this stub's own
            // logging frames (Debug.Write, RaiseLog and the rest), whereas Unity's trace starts at
            // the calling script.
            try
            {
                if (EngineLoop.OnMainThread) { logMessageReceived?.Invoke(condition, stackTrace, type); s_Legacy?.Invoke(condition, stackTrace, type); }
                logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
            }
            catch (Exception e) { Console.Error.WriteLine("log callback failed: " + e.Message); }
        }

        static string Dir(string sub) { var p = Path.Combine(EngineHost.RunFolder, sub); Directory.CreateDirectory(p); return p; }
        public static string dataPath => Dir("Data");
        public static string persistentDataPath => Dir("persistent");
        public static string temporaryCachePath => Dir("cache");
        public static string streamingAssetsPath => Dir(Path.Combine("Data", "StreamingAssets"));
        public static string absoluteURL => "";
        public static RuntimePlatform platform => EngineHost.Platform;
        public static bool isEditor => false;
        public static bool isMobilePlatform => EngineHost.Platform == RuntimePlatform.Android || EngineHost.Platform == RuntimePlatform.IPhonePlayer;
        public static bool isConsolePlatform => false;
        public static bool isPlaying => true;
        /// <summary>
        /// Fixed at true, as is isBatchMode below, whereas Unity reports focus from the real window
        /// and batch mode only when started with -batchmode.
        /// </summary>
        public static bool isFocused => true;
        public static bool isBatchMode => true;
        public static string version => EngineHost.Version;
        public static string unityVersion => "5.6.0f3";
        public static string productName => EngineHost.ProductName;
        public static string companyName => EngineHost.CompanyName;
        public static string identifier => EngineHost.Identifier;
        [Obsolete] public static string bundleIdentifier => EngineHost.Identifier;
        public static string cloudProjectId => "";
        public static string buildGUID => "";
        public static bool genuine => true;
        public static bool genuineCheckAvailable => false;
        public static ApplicationInstallMode installMode => ApplicationInstallMode.Unknown;
        public static ApplicationSandboxType sandboxType => ApplicationSandboxType.NotSandboxed;
        public static SystemLanguage systemLanguage => EngineHost.Language;
        /// <summary>
        /// Always reports a local-network connection, whereas Unity reports the device's current
        /// reachability, including NotReachable.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        [Obsolete] public static int levelCount => EngineHost.SceneNames.Count;
        [Obsolete] public static int loadedLevel => SceneManagement.SceneManager.GetActiveScene().buildIndex;
        [Obsolete] public static string loadedLevelName => SceneManagement.SceneManager.GetActiveScene().name;
        [Obsolete] public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
        [Obsolete] public static void LoadLevel(int index) => SceneManagement.SceneManager.LoadScene(index);
        [Obsolete] public static AsyncOperation LoadLevelAsync(string name) => SceneManagement.SceneManager.LoadSceneAsync(name);
        /// <summary>
        /// True for any name, unlike Unity, which answers false for a scene that is not in the
        /// build.
        /// </summary>
        public static bool CanStreamedLevelBeLoaded(string levelName) => true;
        public static bool CanStreamedLevelBeLoaded(int levelIndex) => levelIndex >= 0;

        /// <summary>Records the request; the host ends its loop when EngineLoop.QuitRequested is true.</summary>
        public static void Quit()
        {
            if (wantsToQuit != null) foreach (Func<bool> f in wantsToQuit.GetInvocationList()) if (!f()) return;
            EngineLoop.QuitRequested = true;
            quitting?.Invoke();
        }
        /// <summary>
        /// Drops exitCode; Unity uses it as the process exit code where the platform supports one.
        /// </summary>
        public static void Quit(int exitCode) => Quit();
        /// <summary>Records the URL (nothing is opened); the host may read EngineHost.OpenedUrls.</summary>
        public static void OpenURL(string url) { EngineHost.OpenedUrls.Add(url); Debug.Log("OpenURL: " + url); }
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod) => false;
        public static void ExternalCall(string functionName, params object[] args) { }
        public static void ExternalEval(string script) { }
        public static bool HasUserAuthorization(UserAuthorization mode) => false;
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode) => new AsyncOperation();
        public static StackTraceLogType GetStackTraceLogType(LogType logType) => StackTraceLogType.ScriptOnly;
        /// <summary>
        /// Ignores the setting, so GetStackTraceLogType keeps answering ScriptOnly, whereas Unity
        /// stores the choice per log type.
        /// </summary>
        public static void SetStackTraceLogType(LogType logType, StackTraceLogType stackTraceType) { }
        internal static void RaiseFocus(bool f) { focusChanged?.Invoke(f); }
        internal static void RaiseLowMemory() { lowMemory?.Invoke(); }
    }
    public enum UserAuthorization { WebCam = 1, Microphone = 2 }
    public enum StackTraceLogType { None, ScriptOnly, Full }
}
