// Stands in for NGUI's UIAnchor: keeps the object at a side of a container widget (or of the screen), shifted by
// a share of that area's size (relativeOffset) and by pixels (pixelOffset).
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
    public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

    public Camera uiCamera;
    public GameObject container;
    public Side side = Side.Center;
    public bool runOnlyOnce = true;
    public Vector2 relativeOffset = Vector2.zero;
    public Vector2 pixelOffset = Vector2.zero;

    [System.NonSerialized] Transform mTrans;
    [System.NonSerialized] bool mStarted;
    void Awake()
    {
        mTrans = transform;
    }

    void Start()
    {
        if (uiCamera == null) uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
        mStarted = true;
        Update();
    }

    /// <summary>The area anchored to, in the parent's space: the container widget's or panel's rectangle, else the screen's in UI units.</summary>
    Rect GetArea()
    {
        Transform parentT = mTrans.parent;
        UIRect rect = container != null ? container.GetComponent<UIRect>() : null;
        if (rect != null)
        {
            Vector3[] c = rect.worldCorners;
            Vector3 a = parentT != null ? parentT.InverseTransformPoint(c[0]) : c[0];
            Vector3 b = parentT != null ? parentT.InverseTransformPoint(c[2]) : c[2];
            return Rect.MinMaxRect(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y));
        }
        UIRoot root = GetComponentInParent<UIRoot>();
        float h = root != null ? root.activeHeight : Screen.height;
        float w = Screen.height > 0 ? h * Screen.width / Screen.height : h;
        return new Rect(-w * 0.5f, -h * 0.5f, w, h);
    }

    void Update()
    {
        if (mTrans == null) mTrans = transform;
        Rect r = GetArea();
        float x = r.center.x, y = r.center.y;
        if (side == Side.Left || side == Side.TopLeft || side == Side.BottomLeft) x = r.xMin;
        else if (side == Side.Right || side == Side.TopRight || side == Side.BottomRight) x = r.xMax;
        if (side == Side.Top || side == Side.TopLeft || side == Side.TopRight) y = r.yMax;
        else if (side == Side.Bottom || side == Side.BottomLeft || side == Side.BottomRight) y = r.yMin;

        Vector3 v = new Vector3(x + relativeOffset.x * r.width + pixelOffset.x, y + relativeOffset.y * r.height + pixelOffset.y, mTrans.localPosition.z);
        if (mTrans.localPosition != v) mTrans.localPosition = v;
        if (runOnlyOnce && mStarted && Application.isPlaying) enabled = false;
    }
}
