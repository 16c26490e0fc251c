// Stands in for NGUI's UICamera: the UI's input. Nothing reads a screen here; a touch is given by the object it lands
// on (Tap / Press / Release / Drag), and the object gets the same messages a real touch sends (OnPress(true),
// OnPress(false), OnClick, OnSelect, OnDragStart, OnDrag, OnDragEnd) through SendMessage; the engine's Input sees the
// same touch (button 0 and one touch held at the object's screen point while pressed), and a tap holds it for a frame.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public enum ControlScheme { Mouse, Touch, Controller }
    public enum ClickNotification { None, Always, BasedOnDelta }
    public enum EventType { World_3D, UI_3D, World_2D, UI_2D }

    /// <summary>One touch (or the mouse): where it is, what it pressed and whether it is dragging.</summary>
    public class MouseOrTouch
    {
        public KeyCode key = KeyCode.None;
        public Vector2 pos;
        public Vector2 lastPos;
        public Vector2 delta;
        public Vector2 totalDelta;
        public Camera pressedCam;
        public GameObject last;
        public GameObject current;
        public GameObject pressed;
        public GameObject dragged;
        public float pressTime;
        public float clickTime;
        public ClickNotification clickNotification = ClickNotification.Always;
        public bool touchBegan = true;
        public bool pressStarted;
        public bool dragStarted;
        public int ignoreDelta;

        public float deltaTime { get { return Time.unscaledTime - pressTime; } }
        public bool isOverUI { get { return current != null && current != fallThrough; } }
    }

    public delegate void OnScreenResize();
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    public static List<UICamera> list = new List<UICamera>();
    public static GameObject fallThrough;
    public static GameObject genericEventHandler;
    public static Camera currentCamera;
    public static UICamera current;
    public static ControlScheme currentScheme = ControlScheme.Touch;
    public static int currentTouchID = -100;
    public static MouseOrTouch currentTouch;
    public static Vector2 lastTouchPosition = Vector2.zero;
    public static Vector2 lastEventPosition = Vector2.zero;
    public static RaycastHit lastHit;
    public static bool inputHasFocus;
    public static GameObject hoveredObject;
    public static VoidDelegate onClick;
    public static BoolDelegate onPress;

    static readonly MouseOrTouch sTouch = new MouseOrTouch();
    static GameObject mSelected;
    static bool mPressing;

    public EventType eventType = EventType.UI_3D;
    public LayerMask eventReceiverMask = -1;
    public bool useMouse = true;
    public bool useTouch = true;
    public bool allowMultiTouch = true;
    public bool useKeyboard = true;
    public bool useController = true;
    public float dragThreshold = 4f;
    [System.NonSerialized] Camera mCam;
    public Camera cachedCamera { get { if (mCam == null) mCam = GetComponent<Camera>(); return mCam; } }

    public static Camera mainCamera
    {
        get
        {
            UICamera c = eventHandler;
            return c != null ? c.cachedCamera : null;
        }
    }

    public static UICamera eventHandler
    {
        get
        {
            foreach (UICamera c in list) if (c != null && c.enabled && NGUITools.GetActive(c.gameObject)) return c;
            return null;
        }
    }

    public static bool isDragging { get { return mPressing && sTouch.dragStarted; } }

    /// <summary>Touches held right now (0 or 1 here).</summary>
    public static int touchCount { get { return mPressing ? 1 : 0; } }
    public static int dragCount { get { return isDragging ? 1 : 0; } }

    public static int CountInputSources()
    {
        return touchCount;
    }

    /// <summary>The object that last got the selection (a press selects what it lands on).</summary>
    public static GameObject selectedObject
    {
        get { return mSelected; }
        set
        {
            if (mSelected == value) return;
            GameObject old = mSelected;
            mSelected = null;
            if (old != null) Notify(old, "OnSelect", false);
            mSelected = value;
            if (value != null) Notify(value, "OnSelect", true);
        }
    }

    public static bool IsPressed(GameObject go)
    {
        return mPressing && sTouch.pressed == go;
    }

    /// <summary>Sends a message to the object's components (and to the generic handler), if the object is active.</summary>
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (!NGUITools.GetActive(go)) return;
        go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
        if (genericEventHandler != null && genericEventHandler != go)
            genericEventHandler.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>The UI camera whose culling mask takes the layer.</summary>
    public static UICamera FindCameraForLayer(int layer)
    {
        int bit = 1 << layer;
        foreach (UICamera c in list)
        {
            Camera cam = c != null ? c.cachedCamera : null;
            if (cam != null && (cam.cullingMask & bit) != 0) return c;
        }
        return null;
    }

    /// <summary>Whether a touch on the object would land: it is active, its collider (if it has one) is enabled and it is
    /// visible as NGUI's raycast counts it (its widget's final alpha, else its nearest rect's, above 0.001).</summary>
    public static bool CanReceiveTouch(GameObject go)
    {
        if (!NGUITools.GetActive(go)) return false;
        Collider col = go.GetComponent<Collider>();
        if (col != null && !col.enabled) return false;
        UIWidget w = go.GetComponent<UIWidget>();
        if (w != null) return w.isVisible;
        UIRect rect = NGUITools.FindInParents<UIRect>(go);
        return rect == null || rect.CalculateFinalAlpha(Time.frameCount) > 0.001f;
    }

    static void BeginEvent(GameObject go)
    {
        sTouch.current = go;
        sTouch.last = go;
        currentTouch = sTouch;
        currentTouchID = 0;
        UICamera forLayer = go != null ? FindCameraForLayer(go.layer) : null;
        current = forLayer != null ? forLayer : eventHandler;
        // The camera that sees the object (its UI camera, else any camera drawing its layer).
        currentCamera = current != null ? current.cachedCamera : (go != null ? NGUITools.FindCameraForLayer(go.layer) : null);
        if (go != null)
        {
            Vector3 p = go.transform.position;
            Camera cam = currentCamera;
            sTouch.pos = cam != null ? (Vector2)cam.WorldToScreenPoint(p) : new Vector2(p.x, p.y);
        }
        lastTouchPosition = sTouch.pos;
        lastEventPosition = sTouch.pos;
    }

    static void EndEvent()
    {
        currentTouch = null;
        currentTouchID = -100;
        current = null;
    }

    /// <summary>A finger goes down on the object: it is selected and gets OnPress(true). Returns false if the touch would not land.</summary>
    public static bool Press(GameObject go)
    {
        GameObject target = go != null && CanReceiveTouch(go) ? go : fallThrough;
        if (target == null) return false;
        BeginEvent(target);
        mPressing = true;
        // The device's touch goes down where the object is (the engine's Input sees it from the next frame on).
        EngineInput.SetMousePosition(sTouch.pos);
        EngineInput.SetMouseButton(0, true);
        EngineInput.SetTouches(new Touch { fingerId = 0, position = sTouch.pos, phase = TouchPhase.Began, tapCount = 1 });
        sTouch.pressed = target;
        sTouch.pressStarted = true;
        sTouch.dragStarted = false;
        sTouch.delta = Vector2.zero;
        sTouch.totalDelta = Vector2.zero;
        sTouch.pressTime = Time.unscaledTime;
        if (onPress != null) onPress(target, true);
        Notify(target, "OnPress", true);
        if (mSelected != target) selectedObject = target;
        EndEvent();
        return target == go;
    }

    /// <summary>The finger comes up: the pressed object gets OnPress(false), and OnClick when the touch did not drag.</summary>
    public static void Release()
    {
        GameObject target = sTouch.pressed;
        if (!mPressing || target == null) return;
        BeginEvent(target);
        bool click = !sTouch.dragStarted;
        if (sTouch.dragStarted) Notify(sTouch.dragged, "OnDragEnd", null);
        mPressing = false;
        // The device's touch comes up (the engine's Input sees it from the next frame on).
        EngineInput.SetMouseButton(0, false);
        EngineInput.SetTouches();
        if (onPress != null) onPress(target, false);
        Notify(target, "OnPress", false);
        if (click)
        {
            sTouch.clickTime = Time.unscaledTime;
            if (onClick != null) onClick(target);
            Notify(target, "OnClick", null);
        }
        sTouch.pressed = null;
        sTouch.dragged = null;
        sTouch.dragStarted = false;
        EndEvent();
    }

    /// <summary>A full tap on the object, as a device gives it: the touch goes down on it (press), stays down for a
    /// frame, then comes up (release with a click). Returns false if the touch would not land on it.</summary>
    public static bool Tap(GameObject go)
    {
        bool landed = Press(go);
        if (mPressing) EngineLoop.RunFrame(FrameTime);
        Release();
        return landed;
    }

    /// <summary>A press on the object, held for a frame, a drag by delta (screen pixels) for a frame, then the release (no click).</summary>
    public static bool Drag(GameObject go, Vector2 delta)
    {
        bool landed = Press(go);
        GameObject target = sTouch.pressed;
        if (target == null) return false;
        EngineLoop.RunFrame(FrameTime);
        BeginEvent(target);
        sTouch.dragStarted = true;
        sTouch.dragged = target;
        Notify(target, "OnDragStart", null);
        sTouch.delta = delta;
        sTouch.totalDelta += delta;
        sTouch.pos += delta;
        EngineInput.SetMousePosition(sTouch.pos);
        Notify(target, "OnDrag", delta);
        EndEvent();
        EngineLoop.RunFrame(FrameTime);
        Release();
        return landed;
    }

    static float FrameTime { get { return Time.unscaledDeltaTime > 0f ? Time.unscaledDeltaTime : 1f / 30f; } }

    protected virtual void Awake() { }
    protected virtual void OnEnable() { if (!list.Contains(this)) list.Add(this); }
    protected virtual void OnDisable() { list.Remove(this); }
}
