// Stands in for NGUI's UIRoot: the top of a UI tree, with the height the UI is laid out for.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public enum Scaling { Flexible, Constrained, ConstrainedOnMobiles }
    public enum Constraint { Fit, Fill, FitWidth, FitHeight }

    public static List<UIRoot> list = new List<UIRoot>();

    public Scaling scalingStyle = Scaling.Flexible;
    public int manualWidth = 1280;
    public int manualHeight = 720;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;
    public bool fitWidth;
    public bool fitHeight = true;
    public bool adjustByDPI;
    public bool shrinkPortraitUI;

    /// <summary>The height the UI is laid out for: the manual height when constrained, else the screen's clamped to min/max.</summary>
    public int activeHeight
    {
        get
        {
            if (scalingStyle == Scaling.Flexible)
            {
                int h = Screen.height;
                if (h <= 0) return manualHeight;
                return Mathf.Clamp(h, minimumHeight, maximumHeight);
            }
            return manualHeight;
        }
    }

    public float pixelSizeAdjustment
    {
        get
        {
            int h = Screen.height;
            return h > 0 ? (float)activeHeight / h : 1f;
        }
    }

    public static float GetPixelSizeAdjustment(GameObject go)
    {
        UIRoot root = go != null ? go.GetComponentInParent<UIRoot>() : null;
        return root != null ? root.pixelSizeAdjustment : 1f;
    }

    public float GetPixelSizeAdjustment(int height)
    {
        return height > 0 ? (float)activeHeight / height : 1f;
    }

    /// <summary>Scales the root so that activeHeight units fill the screen's height.</summary>
    public void UpdateScale(bool updateAnchors = true)
    {
        int h = activeHeight;
        if (h <= 0) return;
        float s = 2f / h;
        Transform t = transform;
        if (Mathf.Abs(t.localScale.x - s) > float.Epsilon) t.localScale = new Vector3(s, s, s);
    }

    public static void Broadcast(string funcName)
    {
        foreach (UIRoot r in list.ToArray()) if (r != null) r.BroadcastMessage(funcName, SendMessageOptions.DontRequireReceiver);
    }

    public static void Broadcast(string funcName, object param)
    {
        foreach (UIRoot r in list.ToArray()) if (r != null) r.BroadcastMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
    }

    protected virtual void Awake() { }
    protected virtual void OnEnable() { if (!list.Contains(this)) list.Add(this); }
    protected virtual void OnDisable() { list.Remove(this); }
    protected virtual void Start() { UpdateScale(); }
    protected virtual void Update() { UpdateScale(); }
}
