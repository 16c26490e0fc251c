// Stands in for NGUI's NGUITools and NGUIMath: the helper calls the game makes (layers, activity, roots,
// child removal, raycast depth, index clamping, texture coordinates, pivot offsets).
using UnityEngine;

public static class NGUITools
{
    /// <summary>Puts the object and everything under it on a layer.</summary>
    public static void SetLayer(GameObject go, int layer)
    {
        if (go == null) return;
        go.layer = layer;
        Transform t = go.transform;
        for (int i = 0, imax = t.childCount; i < imax; i++) SetLayer(t.GetChild(i).gameObject, layer);
    }

    public static bool GetActive(Behaviour mb)
    {
        return mb != null && mb.enabled && mb.gameObject.activeInHierarchy;
    }

    public static bool GetActive(GameObject go)
    {
        return go != null && go.activeInHierarchy;
    }

    public static void SetActive(GameObject go, bool state)
    {
        if (go != null) go.SetActive(state);
    }

    /// <summary>The topmost object above go (the UI root when there is one).</summary>
    public static GameObject GetRoot(GameObject go)
    {
        if (go == null) return null;
        Transform t = go.transform;
        while (t.parent != null) t = t.parent;
        return t.gameObject;
    }

    public static void DestroyChildren(this Transform t)
    {
        bool playing = Application.isPlaying;
        while (t.childCount != 0)
        {
            Transform child = t.GetChild(0);
            if (playing)
            {
                child.parent = null;
                Object.Destroy(child.gameObject);
            }
            else
            {
                Object.DestroyImmediate(child.gameObject);
            }
        }
    }

    public static void Destroy(Object obj)
    {
        if (obj == null) return;
        if (obj is Transform t) obj = t.gameObject;
        if (obj is GameObject go) go.transform.parent = null;
        // Always the deferred Destroy, and the object is detached from its parent even outside
        // play mode; NGUI's Destroy uses DestroyImmediate when not playing and detaches only while
        // playing.
        Object.Destroy(obj);
    }

    /// <summary>The camera that draws the layer.</summary>
    public static Camera FindCameraForLayer(int layer)
    {
        int bit = 1 << layer;
        UICamera uic = UICamera.FindCameraForLayer(layer);
        if (uic != null && uic.cachedCamera != null) return uic.cachedCamera;
        Camera main = Camera.main;
        if (main != null && (main.cullingMask & bit) != 0) return main;
        foreach (Camera cam in Object.FindObjectsOfType<Camera>())
        {
            if (cam != null && cam.enabled && (cam.cullingMask & bit) != 0) return cam;
        }
        return null;
    }

    /// <summary>The depth a touch ray would see the object at: its widget's depth over its panel's, else the highest of the widgets under it.</summary>
    public static int CalculateRaycastDepth(GameObject go)
    {
        UIWidget w = go.GetComponent<UIWidget>();
        if (w != null) return w.raycastDepth;
        UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>();
        if (widgets.Length == 0) return 0;
        int depth = int.MaxValue;
        foreach (UIWidget child in widgets)
        {
            if (child.enabled) depth = Mathf.Min(depth, child.raycastDepth);
        }
        // When no child widget is enabled this stub gives 0, whereas NGUI returns int.MaxValue.
        return depth == int.MaxValue ? 0 : depth;
    }

    public static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject();
        if (parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab);
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        return go != null ? go.GetComponentInParent<T>() : null;
    }
}

public static class NGUIMath
{
    /// <summary>Keeps an index inside 0..size-1.</summary>
    public static int ClampIndex(int val, int max)
    {
        return val < 0 ? 0 : (val < max ? val : max - 1);
    }

    public static int RepeatIndex(int val, int max)
    {
        if (max < 1) return 0;
        while (val < 0) val += max;
        while (val >= max) val -= max;
        return val;
    }

    /// <summary>A rectangle in pixels (y from the top) as texture coordinates (0..1, y from the bottom).</summary>
    public static Rect ConvertToTexCoords(Rect rect, int width, int height)
    {
        Rect final = rect;
        if (width != 0f && height != 0f)
        {
            final.xMin = rect.xMin / width;
            final.xMax = rect.xMax / width;
            final.yMin = 1f - rect.yMax / height;
            final.yMax = 1f - rect.yMin / height;
        }
        return final;
    }

    public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
    {
        Vector2 v = Vector2.zero;
        if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom) v.x = 0.5f;
        else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) v.x = 1f;
        if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right) v.y = 0.5f;
        else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) v.y = 1f;
        return v;
    }

    public static float Lerp(float from, float to, float factor)
    {
        return from * (1f - factor) + to * factor;
    }

    /// <summary>Bounds of all widgets under trans, in trans's space.</summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform trans)
    {
        return CalculateRelativeWidgetBounds(trans, trans);
    }

    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
    {
        UIWidget[] widgets = content.GetComponentsInChildren<UIWidget>();
        if (widgets.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
        Vector3 vMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
        Vector3 vMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);
        foreach (UIWidget w in widgets)
        {
            if (!w.enabled) continue;
            Vector3[] corners = w.worldCorners;
            for (int j = 0; j < 4; j++)
            {
                Vector3 v = relativeTo.InverseTransformPoint(corners[j]);
                vMin = Vector3.Min(vMin, v);
                vMax = Vector3.Max(vMax, v);
            }
        }
        if (vMin.x > vMax.x) return new Bounds(Vector3.zero, Vector3.zero);
        Bounds b = new Bounds(vMin, Vector3.zero);
        b.Encapsulate(vMax);
        return b;
    }

    /// <summary>How far a rectangle must move to come inside a clip area (both as min/max corners).</summary>
    public static Vector2 ConstrainRect(Vector2 minRect, Vector2 maxRect, Vector2 minArea, Vector2 maxArea)
    {
        Vector2 offset = Vector2.zero;
        float contentX = maxRect.x - minRect.x, contentY = maxRect.y - minRect.y;
        float areaX = maxArea.x - minArea.x, areaY = maxArea.y - minArea.y;
        if (contentX > areaX) { float diff = contentX - areaX; minArea.x -= diff; maxArea.x += diff; }
        if (contentY > areaY) { float diff = contentY - areaY; minArea.y -= diff; maxArea.y += diff; }
        if (minRect.x < minArea.x) offset.x += minArea.x - minRect.x;
        if (maxRect.x > maxArea.x) offset.x -= maxRect.x - maxArea.x;
        if (minRect.y < minArea.y) offset.y += minArea.y - minRect.y;
        if (maxRect.y > maxArea.y) offset.y -= maxRect.y - maxArea.y;
        return offset;
    }

    /// <summary>How much of the remaining way a spring of this strength covers in deltaTime (exponential approach).</summary>
    public static float SpringLerp(float strength, float deltaTime)
    {
        if (deltaTime > 1f) deltaTime = 1f;
        // A closed form: strength 10 over 0.1 s gives 1 − e^−1 ≈ 0.632. NGUI instead repeats a
        // lerp of 0.001·strength once per whole millisecond, giving 1 − 0.99^100 ≈ 0.634 here, so
        // results differ slightly, and a lot once strength passes 1000.
        return 1f - Mathf.Exp(-strength * deltaTime);
    }

    public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
    {
        return Vector3.Lerp(from, to, SpringLerp(strength, deltaTime));
    }

    /// <summary>Slows a velocity by the strength over deltaTime and returns the distance travelled meanwhile.</summary>
    public static Vector3 SpringDampen(ref Vector3 velocity, float strength, float deltaTime)
    {
        if (deltaTime > 1f) deltaTime = 1f;
        float k = strength > 0f ? strength : 0.0001f;
        // NGUI's SpringDampen works in whole milliseconds with a per-millisecond factor of 1 −
        // 0.001·strength and scales the distance by a fixed constant, so the distance returned
        // here is on a different scale from NGUI's.
        float keep = Mathf.Exp(-k * deltaTime);
        Vector3 travelled = velocity * ((1f - keep) / k);
        velocity *= keep;
        return travelled;
    }

    public static Vector2 SpringDampen(ref Vector2 velocity, float strength, float deltaTime)
    {
        Vector3 v = velocity;
        Vector3 d = SpringDampen(ref v, strength, deltaTime);
        velocity = v;
        return d;
    }
}
