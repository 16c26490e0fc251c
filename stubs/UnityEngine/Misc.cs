// Stands in for the rest of the engine the game names: Android bridge classes (no Java here: calls go to the Java
// class stand-ins registered in EngineHost.JavaClasses; other classes and methods do nothing and return defaults), Social (no sign-in service: authentication fails), immediate-mode GUI (draws nothing),
// Assertions, Profiling, Gizmos, ParticleSystem (plain), PropertyName, Experimental.Director (plain).
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public class AndroidJavaException : Exception { public AndroidJavaException(string message) : base(message) { } }
    /// <summary>A Java class stand-in, registered by name in EngineHost.JavaClasses: its static fields and methods and the
    /// objects it makes. What it doesn't know answers null (the caller gets the default).</summary>
    public class JavaClass
    {
        public virtual object GetStatic(string fieldName) => null;
        public virtual object CallStatic(string methodName, object[] args) => null;
        public virtual JavaObject New(object[] args) => null;
    }
    /// <summary>A Java object stand-in behind an AndroidJavaObject: answers calls by method name (null: the default).</summary>
    public class JavaObject
    {
        public virtual object Call(string methodName, object[] args) => null;
    }

    public class AndroidJavaObject : IDisposable
    {
        readonly Dictionary<string, object> m_Fields = new Dictionary<string, object>();
        readonly JavaClass m_Class;
        readonly JavaObject m_Object;
        public string ClassName { get; }
        public AndroidJavaObject(string className, params object[] args) : this(className, true, args) { }
        internal AndroidJavaObject(string className, bool construct, object[] args)
        {
            ClassName = className;
            // When the class name is not registered in EngineHost.JavaClasses, both m_Class and
            // m_Object stay null, so every later Call or CallStatic does nothing and returns the
            // default. Unity on Android throws an AndroidJavaException for a Java class it cannot
            // find.
            if (className != null && EngineHost.JavaClasses.TryGetValue(className, out m_Class) && construct) m_Object = m_Class.New(args ?? new object[0]);
        }
        AndroidJavaObject(JavaObject obj) { m_Object = obj; ClassName = obj.GetType().Name; }
        protected AndroidJavaObject() { }
        public void Call(string methodName, params object[] args) => m_Object?.Call(methodName, args ?? new object[0]);
        public ReturnType Call<ReturnType>(string methodName, params object[] args) => To<ReturnType>(m_Object?.Call(methodName, args ?? new object[0]));
        public void CallStatic(string methodName, params object[] args) => m_Class?.CallStatic(methodName, args ?? new object[0]);
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) => To<ReturnType>(m_Class?.CallStatic(methodName, args ?? new object[0]));
        public FieldType Get<FieldType>(string fieldName) => m_Fields.TryGetValue(fieldName, out var v) && v is FieldType t ? t : default(FieldType);
        public void Set<FieldType>(string fieldName, FieldType val) => m_Fields[fieldName] = val;
        public FieldType GetStatic<FieldType>(string fieldName) => m_Class != null && !m_Fields.ContainsKey(fieldName) ? To<FieldType>(m_Class.GetStatic(fieldName)) : Get<FieldType>(fieldName);
        public void SetStatic<FieldType>(string fieldName, FieldType val) => Set(fieldName, val);
        /// <summary>
        /// Both raw handles are always IntPtr.Zero, and Dispose frees nothing, where Unity hands
        /// out and releases real JNI references.
        /// </summary>
        public IntPtr GetRawObject() => IntPtr.Zero;
        public IntPtr GetRawClass() => IntPtr.Zero;
        public void Dispose() { }

        // A Java stand-in's answer as the caller's type: its objects wrapped as AndroidJavaObject, numbers converted.
        static T To<T>(object value)
        {
            if (value == null) return default(T);
            if (value is JavaObject jo && typeof(T).IsAssignableFrom(typeof(AndroidJavaObject))) return (T)(object)new AndroidJavaObject(jo);
            if (value is T t) return t;
            return (T)Convert.ChangeType(value, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }
    }
    public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className, false, null) { } }
    public class AndroidJavaProxy
    {
        public readonly AndroidJavaClass javaInterface;
        public AndroidJavaProxy(string javaInterface) { this.javaInterface = new AndroidJavaClass(javaInterface); }
        public AndroidJavaProxy(AndroidJavaClass javaInterface) { this.javaInterface = javaInterface; }
        /// <summary>
        /// Unity's default Invoke finds a C# method of the same name on the proxy by reflection and
        /// calls it. Here neither overload calls anything, so overriding Invoke is the only way a
        /// proxy answers.
        /// </summary>
        public virtual AndroidJavaObject Invoke(string methodName, object[] args) => null;
        public virtual AndroidJavaObject Invoke(string methodName, AndroidJavaObject[] javaArgs) => null;
        public virtual bool equals(AndroidJavaObject obj) => false;
        public virtual int hashCode() => GetHashCode();
        public virtual string toString() => ToString();
    }
    public class AndroidJNI
    {
        /// <summary>
        /// Every AndroidJNI member returns a fixed zero, false or IntPtr.Zero and touches no JVM.
        /// </summary>
        public static bool IsInstanceOf(IntPtr obj, IntPtr clazz) => false;
        public static int AttachCurrentThread() => 0;
        public static int DetachCurrentThread() => 0;
        public static IntPtr FindClass(string name) => IntPtr.Zero;
        public static IntPtr ExceptionOccurred() => IntPtr.Zero;
        public static void ExceptionClear() { }
    }
    public class AndroidJNIHelper { public static bool debug { get; set; } public static IntPtr GetMethodID(IntPtr javaClass, string methodName) => IntPtr.Zero; }

    public static class Social
    {
        static ISocialPlatform s_Active;
        public static ISocialPlatform Active { get => s_Active ?? (s_Active = new Local()); set => s_Active = value; }
        public static ILocalUser localUser => Active.localUser;
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        /// <summary>No social service here: a local user whose sign-in always fails.</summary>
        sealed class Local : ISocialPlatform
        {
            readonly LocalUser m_User = new LocalUser();
            public ILocalUser localUser => m_User;
            /// <summary>
            /// Unity's built-in local platform marks the user authenticated and reports success.
            /// Here the user argument is ignored and the callbacks for sign-in, progress and scores
            /// always get false.
            /// </summary>
            public void Authenticate(ILocalUser user, Action<bool> callback) => callback?.Invoke(false);
            public void ShowAchievementsUI() { }
            public void ShowLeaderboardUI() { }
            public void ReportProgress(string achievementID, double progress, Action<bool> callback) => callback?.Invoke(false);
            public void ReportScore(long score, string board, Action<bool> callback) => callback?.Invoke(false);
        }
        sealed class LocalUser : ILocalUser
        {
            public bool authenticated => false;
            public bool underage => false;
            public string userName => "";
            public string id => "0";
            public bool isFriend => false;
            public UserState state => UserState.Offline;
            public Texture2D image => null;
            public IUserProfile[] friends => new IUserProfile[0];
            public void Authenticate(Action<bool> callback) => callback?.Invoke(false);
            public void Authenticate(Action<bool, string> callback) => callback?.Invoke(false, "no social service");
            public void LoadFriends(Action<bool> callback) => callback?.Invoke(false);
        }
    }

    public class GUIContent
    {
        public string text { get; set; } = "";
        public Texture image { get; set; }
        public string tooltip { get; set; } = "";
        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
        public GUIContent(Texture image) { this.image = image; }
        public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
        public static GUIContent none => new GUIContent();
    }
    public class GUIStyleState { public Color textColor { get; set; } = Color.black; public Texture2D background { get; set; } }
    public class GUIStyle
    {
        public GUIStyle() { }
        /// <summary>
        /// Only fontSize, fontStyle, alignment, wordWrap and richText are copied. Name, state
        /// colors, font, padding, margin, border and fixed sizes keep their defaults, unlike
        /// Unity's full copy.
        /// </summary>
        public GUIStyle(GUIStyle other) { if (other != null) { fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment; wordWrap = other.wordWrap; richText = other.richText; } }
        public string name { get; set; } = "";
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState hover { get; set; } = new GUIStyleState();
        public GUIStyleState active { get; set; } = new GUIStyleState();
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public Font font { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public bool richText { get; set; } = true;
        public bool stretchWidth { get; set; }
        public bool stretchHeight { get; set; }
        public float fixedWidth { get; set; }
        public float fixedHeight { get; set; }
        public RectOffset padding { get; set; } = new RectOffset();
        public RectOffset margin { get; set; } = new RectOffset();
        public RectOffset border { get; set; } = new RectOffset();
        /// <summary>
        /// The size is a rough estimate, not a font measurement: half the font size per character
        /// wide and one font size tall, with a floor of 1 and padding ignored. For example, "Play"
        /// at fontSize 20 gives 4 × 20 × 0.5 = 40 by 20.
        /// </summary>
        public Vector2 CalcSize(GUIContent content) => new Vector2((content?.text?.Length ?? 0) * Math.Max(1, fontSize) * 0.5f, Math.Max(1, fontSize));
        public float CalcHeight(GUIContent content, float width) => Math.Max(1, fontSize);
        public static GUIStyle none => new GUIStyle();
        /// <summary>
        /// Unity resolves a string to the style of that name in the current skin. Here it yields a
        /// fresh blank style that only carries the name, as GetStyle below does for any name.
        /// </summary>
        public static implicit operator GUIStyle(string str) => new GUIStyle { name = str };
    }
    public sealed class GUISkin : ScriptableObject
    {
        public Font font { get; set; }
        public GUIStyle box { get; set; } = new GUIStyle { name = "box" };
        public GUIStyle label { get; set; } = new GUIStyle { name = "label" };
        public GUIStyle button { get; set; } = new GUIStyle { name = "button" };
        public GUIStyle toggle { get; set; } = new GUIStyle { name = "toggle" };
        public GUIStyle textField { get; set; } = new GUIStyle { name = "textfield" };
        public GUIStyle textArea { get; set; } = new GUIStyle { name = "textarea" };
        public GUIStyle window { get; set; } = new GUIStyle { name = "window" };
        public GUIStyle verticalScrollbar { get; set; } = new GUIStyle();
        public GUIStyle horizontalScrollbar { get; set; } = new GUIStyle();
        public GUIStyle GetStyle(string styleName) => new GUIStyle { name = styleName };
    }
    public sealed class GUILayoutOption { }
    /// <summary>Immediate-mode GUI: nothing is drawn and no control is ever pressed.</summary>
    public class GUI
    {
        static GUISkin s_Skin;
        public static GUISkin skin { get => s_Skin ?? (s_Skin = ScriptableObject.CreateInstance<GUISkin>()); set => s_Skin = value; }
        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static bool changed { get; set; }
        public static int depth { get; set; }
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Label(Rect position, GUIContent content) { }
        public static void Label(Rect position, GUIContent content, GUIStyle style) { }
        public static void Label(Rect position, Texture image) { }
        public static void Box(Rect position, string text) { }
        public static void Box(Rect position, string text, GUIStyle style) { }
        public static void Box(Rect position, GUIContent content) { }
        public static bool Button(Rect position, string text) => false;
        public static bool Button(Rect position, string text, GUIStyle style) => false;
        public static bool Button(Rect position, GUIContent content) => false;
        public static bool Button(Rect position, Texture image) => false;
        public static bool Toggle(Rect position, bool value, string text) => value;
        public static string TextField(Rect position, string text) => text;
        public static string TextField(Rect position, string text, int maxLength) => text;
        public static string TextArea(Rect position, string text) => text;
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) => value;
        public static void DrawTexture(Rect position, Texture image) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
        /// <summary>
        /// The window function is never called, so nothing inside it runs, whereas Unity calls it
        /// to lay out the window contents.
        /// </summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) => clientRect;
        public delegate void WindowFunction(int id);
        public static void BeginGroup(Rect position) { }
        public static void EndGroup() { }
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) => scrollPosition;
        public static void EndScrollView() { }
        public static void FocusControl(string name) { }
        public static void SetNextControlName(string name) { }
    }
    public enum ScaleMode { StretchToFill = 0, ScaleAndCrop = 1, ScaleToFit = 2 }
    public class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
        public static void Label(GUIContent content, params GUILayoutOption[] options) { }
        public static void Label(Texture image, params GUILayoutOption[] options) { }
        public static void Box(string text, params GUILayoutOption[] options) { }
        public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { }
        public static bool Button(string text, params GUILayoutOption[] options) => false;
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) => false;
        public static bool Button(GUIContent content, params GUILayoutOption[] options) => false;
        public static bool Button(Texture image, params GUILayoutOption[] options) => false;
        public static bool RepeatButton(string text, params GUILayoutOption[] options) => false;
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) => value;
        public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options) => value;
        public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options) => value;
        public static string TextField(string text, params GUILayoutOption[] options) => text;
        public static string TextField(string text, int maxLength, params GUILayoutOption[] options) => text;
        public static string TextArea(string text, params GUILayoutOption[] options) => text;
        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) => value;
        public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options) => selected;
        public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options) => selected;
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginArea(Rect screenRect) { }
        public static void BeginArea(Rect screenRect, GUIStyle style) { }
        public static void EndArea() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
        public static GUILayoutOption Width(float width) => new GUILayoutOption();
        public static GUILayoutOption Height(float height) => new GUILayoutOption();
        public static GUILayoutOption MinWidth(float minWidth) => new GUILayoutOption();
        public static GUILayoutOption MaxWidth(float maxWidth) => new GUILayoutOption();
        public static GUILayoutOption MinHeight(float minHeight) => new GUILayoutOption();
        public static GUILayoutOption MaxHeight(float maxHeight) => new GUILayoutOption();
        public static GUILayoutOption ExpandWidth(bool expand) => new GUILayoutOption();
        public static GUILayoutOption ExpandHeight(bool expand) => new GUILayoutOption();
        public class HorizontalScope : IDisposable { public HorizontalScope(params GUILayoutOption[] options) { } public HorizontalScope(GUIStyle style, params GUILayoutOption[] options) { } public void Dispose() { } }
        public class VerticalScope : IDisposable { public VerticalScope(params GUILayoutOption[] options) { } public VerticalScope(GUIStyle style, params GUILayoutOption[] options) { } public void Dispose() { } }
        public class AreaScope : IDisposable { public AreaScope(Rect screenRect) { } public void Dispose() { } }
        public class ScrollViewScope : IDisposable
        {
            public Vector2 scrollPosition { get; }
            public bool handleScrollWheel { get; set; } = true;
            public ScrollViewScope(Vector2 scrollPosition, params GUILayoutOption[] options) { this.scrollPosition = scrollPosition; }
            public ScrollViewScope(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) { this.scrollPosition = scrollPosition; }
            public void Dispose() { }
        }
    }
    /// <summary>
    /// systemCopyBuffer is a plain in-memory string and never reaches the operating system
    /// clipboard.
    /// </summary>
    public class GUIUtility { public static int hotControl { get; set; } public static int keyboardControl { get; set; } public static string systemCopyBuffer { get; set; } = ""; public static void ExitGUI() { } }
    /// <summary>
    /// Event.current is always null here. Unity sets it to the event being handled during OnGUI, so
    /// code that reads its fields without a null check will throw.
    /// </summary>
    public class Event { public static Event current => null; public EventType type { get; set; } public KeyCode keyCode { get; set; } public Vector2 mousePosition { get; set; } public void Use() { } }
    public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, Used = 12 }

    public class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawRay(Ray r) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawIcon(Vector3 center, string name) { }
        public static void DrawFrustum(Vector3 center, float fov, float maxRange, float minRange, float aspect) { }
    }

    public struct PropertyName : IEquatable<PropertyName>
    {
        readonly int m_Id;
        public PropertyName(string name) { m_Id = Animator.StringToHash(name); }
        public static implicit operator PropertyName(string name) => new PropertyName(name);
        public bool Equals(PropertyName o) => m_Id == o.m_Id;
        public override bool Equals(object o) => o is PropertyName p && Equals(p);
        public override int GetHashCode() => m_Id;
    }
}

namespace UnityEngine.SocialPlatforms
{
    public enum UserState { Online = 0, OnlineAndAway = 1, OnlineAndBusy = 2, Offline = 3, Playing = 4 }
    public interface IUserProfile { string userName { get; } string id { get; } bool isFriend { get; } UserState state { get; } Texture2D image { get; } }
    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        void Authenticate(Action<bool, string> callback);
        void LoadFriends(Action<bool> callback);
        IUserProfile[] friends { get; }
        bool authenticated { get; }
        bool underage { get; }
    }
    /// <summary>The members the game reaches through Social.Active.</summary>
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void Authenticate(ILocalUser user, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
    }
}

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        public AssertionException(string message, string userMessage) : base(userMessage != null ? message + "\n" + userMessage : message) { }
    }
    /// <summary>Failed assertions log an Assert message (raiseExceptions: throw), as in a development build.</summary>
    public static class Assert
    {
        public static bool raiseExceptions = false;
        static void Fail(string message, string userMessage)
        {
            if (raiseExceptions) throw new AssertionException(message, userMessage);
            Debug.LogAssertion(userMessage != null ? message + "\n" + userMessage : message);
        }
        public static void IsTrue(bool condition) { if (!condition) Fail("Value was False", null); }
        public static void IsTrue(bool condition, string message) { if (!condition) Fail("Value was False", message); }
        public static void IsFalse(bool condition) { if (condition) Fail("Value was True", null); }
        public static void IsFalse(bool condition, string message) { if (condition) Fail("Value was True", message); }
        public static void IsNull<T>(T value) where T : class { if (!IsNullish(value)) Fail("Value was not Null", null); }
        public static void IsNull<T>(T value, string message) where T : class { if (!IsNullish(value)) Fail("Value was not Null", message); }
        public static void IsNotNull<T>(T value) where T : class { if (IsNullish(value)) Fail("Value was Null", null); }
        public static void IsNotNull<T>(T value, string message) where T : class { if (IsNullish(value)) Fail("Value was Null", message); }
        static bool IsNullish(object o) => o == null || (o is Object uo && uo == null);
        public static void AreEqual<T>(T expected, T actual) { if (!EqualityComparer<T>.Default.Equals(expected, actual)) Fail("Values are not equal. Expected: " + expected + " == " + actual, null); }
        public static void AreEqual<T>(T expected, T actual, string message) { if (!EqualityComparer<T>.Default.Equals(expected, actual)) Fail("Values are not equal. Expected: " + expected + " == " + actual, message); }
        public static void AreNotEqual<T>(T expected, T actual) { if (EqualityComparer<T>.Default.Equals(expected, actual)) Fail("Values are equal. Expected: " + expected + " != " + actual, null); }
        public static void AreNotEqual<T>(T expected, T actual, string message) { if (EqualityComparer<T>.Default.Equals(expected, actual)) Fail("Values are equal. Expected: " + expected + " != " + actual, message); }
        public static void AreApproximatelyEqual(float expected, float actual) { if (Math.Abs(expected - actual) > 1e-5f) Fail("Values are not close enough.", null); }
        public static void AreApproximatelyEqual(float expected, float actual, string message) { if (Math.Abs(expected - actual) > 1e-5f) Fail("Values are not close enough.", message); }
        public static void AreApproximatelyEqual(float expected, float actual, float tolerance) { if (Math.Abs(expected - actual) > tolerance) Fail("Values are not close enough.", null); }
    }
}

namespace UnityEngine.Profiling
{
    public sealed class Profiler
    {
        public static bool enabled { get; set; }
        public static bool supported => false;
        public static void BeginSample(string name) { }
        public static void BeginSample(string name, Object targetObject) { }
        public static void EndSample() { }
        public static long GetMonoUsedSizeLong() => GC.GetTotalMemory(false);
        public static long GetMonoHeapSizeLong() => GC.GetTotalMemory(false);
        /// <summary>
        /// All four totals report the managed heap from GC.GetTotalMemory. Unity measures these
        /// itself and includes native allocations in the total and reserved figures.
        /// </summary>
        public static long GetTotalAllocatedMemoryLong() => GC.GetTotalMemory(false);
        public static long GetTotalReservedMemoryLong() => GC.GetTotalMemory(false);
        public static long GetRuntimeMemorySizeLong(Object o) => 0;
    }
}
