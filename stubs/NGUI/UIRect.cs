// Stands in for NGUI's UIRect: the base of widgets and panels — alpha, the four edge anchors and the rectangle's
// sides in another object's space.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    /// <summary>One edge's anchor: a target, a relative point along the target's sides (0..1) and a pixel offset.</summary>
    [System.Serializable]
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;
        [System.NonSerialized] public UIRect rect;
        [System.NonSerialized] public Camera targetCam;

        public AnchorPoint() { }
        public AnchorPoint(float relative) { this.relative = relative; }

        public void Set(float relative, float absolute)
        {
            this.relative = relative;
            this.absolute = Mathf.FloorToInt(absolute + 0.5f);
        }

        public void Set(Transform target, float relative, float absolute)
        {
            if (this.target != target) rect = null;
            this.target = target;
            this.relative = relative;
            this.absolute = Mathf.FloorToInt(absolute + 0.5f);
        }

        /// <summary>
        /// The parent and the target are ignored here, and absolute becomes the rounded local
        /// position itself. NGUI's anchor measures it from the target's side at the relative point.
        /// </summary>
        public void SetHorizontal(Transform parent, float localPos)
        {
            absolute = Mathf.FloorToInt(localPos + 0.5f);
        }

        public void SetVertical(Transform parent, float localPos)
        {
            absolute = Mathf.FloorToInt(localPos + 0.5f);
        }
    }

    public enum AnchorUpdate { OnEnable, OnUpdate, OnStart }

    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint();
    public AnchorPoint topAnchor = new AnchorPoint(1f);
    public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

    [System.NonSerialized] protected GameObject mGo;
    [System.NonSerialized] protected Transform mTrans;
    [System.NonSerialized] protected UIRect mParent;
    [System.NonSerialized] protected bool mParentFound;
    [System.NonSerialized] protected bool mStarted;
    [System.NonSerialized] protected bool mAnchorsCached;
    [System.NonSerialized] public float finalAlpha = 1f;

    public GameObject cachedGameObject { get { if (mGo == null) mGo = gameObject; return mGo; } }
    public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

    public bool isFullyAnchored { get { return leftAnchor.target && rightAnchor.target && topAnchor.target && bottomAnchor.target; } }
    public virtual bool isAnchoredHorizontally { get { return leftAnchor.target || rightAnchor.target; } }
    public virtual bool isAnchoredVertically { get { return bottomAnchor.target || topAnchor.target; } }
    public bool isAnchored { get { return isAnchoredHorizontally || isAnchoredVertically; } }

    public abstract float alpha { get; set; }
    public abstract float CalculateFinalAlpha(int frameID);
    public abstract Vector3[] localCorners { get; }
    public abstract Vector3[] worldCorners { get; }

    /// <summary>The nearest UIRect on a parent object.</summary>
    public UIRect parent
    {
        get
        {
            if (!mParentFound)
            {
                mParentFound = true;
                Transform p = cachedTransform.parent;
                mParent = p != null ? p.GetComponentInParent<UIRect>() : null;
            }
            return mParent;
        }
    }

    public UIRoot root
    {
        get { return cachedTransform.GetComponentInParent<UIRoot>(); }
    }

    public Camera anchorCamera { get { return NGUITools.FindCameraForLayer(cachedGameObject.layer); } }

    /// <summary>Left, top, right and bottom middle points of the rectangle, in relativeTo's space.</summary>
    public virtual Vector3[] GetSides(Transform relativeTo)
    {
        Vector3[] c = worldCorners;
        Vector3[] sides = new Vector3[4];
        sides[0] = Vector3.Lerp(c[0], c[1], 0.5f);
        sides[1] = Vector3.Lerp(c[1], c[2], 0.5f);
        sides[2] = Vector3.Lerp(c[2], c[3], 0.5f);
        sides[3] = Vector3.Lerp(c[3], c[0], 0.5f);
        if (relativeTo != null)
        {
            for (int i = 0; i < 4; i++) sides[i] = relativeTo.InverseTransformPoint(sides[i]);
        }
        return sides;
    }

    /// <summary>The sides of an anchor's target in relativeTo's space (a target without a rectangle is a point).</summary>
    protected Vector3[] GetTargetSides(AnchorPoint ap, Transform relativeTo)
    {
        if (ap.rect == null && ap.target != null) ap.rect = ap.target.GetComponent<UIRect>();
        if (ap.rect != null) return ap.rect.GetSides(relativeTo);
        // A target with a Camera but no UIRect still counts as a single point here, and targetCam
        // is never filled. NGUI's anchor uses the camera's view sides for such a target.
        Vector3 p = ap.target.position;
        if (relativeTo != null) p = relativeTo.InverseTransformPoint(p);
        return new[] { p, p, p, p };
    }

    /// <summary>
    /// Empty in this stub. NGUI's UIRect marks the rectangle as changed and, if asked, its children
    /// too.
    /// </summary>
    public virtual void Invalidate(bool includeChildren) { }

    public virtual void ParentHasChanged()
    {
        mParentFound = false;
        mAnchorsCached = false;
    }

    public void SetAnchor(Transform t)
    {
        leftAnchor.target = t; rightAnchor.target = t; topAnchor.target = t; bottomAnchor.target = t;
        mAnchorsCached = false;
        ResetAnchors();
        UpdateAnchors();
    }

    public void SetAnchor(GameObject go)
    {
        SetAnchor(go != null ? go.transform : null);
    }

    public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
    {
        Transform t = go != null ? go.transform : null;
        leftAnchor.target = t; rightAnchor.target = t; topAnchor.target = t; bottomAnchor.target = t;
        leftAnchor.relative = 0f; rightAnchor.relative = 1f; bottomAnchor.relative = 0f; topAnchor.relative = 1f;
        leftAnchor.absolute = left; rightAnchor.absolute = right; bottomAnchor.absolute = bottom; topAnchor.absolute = top;
        mAnchorsCached = false;
        UpdateAnchors();
    }

    /// <summary>Looks up the anchor targets' rectangles again.</summary>
    public void ResetAnchors()
    {
        mAnchorsCached = true;
        leftAnchor.rect = leftAnchor.target ? leftAnchor.target.GetComponent<UIRect>() : null;
        rightAnchor.rect = rightAnchor.target ? rightAnchor.target.GetComponent<UIRect>() : null;
        bottomAnchor.rect = bottomAnchor.target ? bottomAnchor.target.GetComponent<UIRect>() : null;
        topAnchor.rect = topAnchor.target ? topAnchor.target.GetComponent<UIRect>() : null;
    }

    public void ResetAndUpdateAnchors()
    {
        ResetAnchors();
        UpdateAnchors();
    }

    /// <summary>Moves the edges to where the anchors put them.</summary>
    public void UpdateAnchors()
    {
        if (!mAnchorsCached) ResetAnchors();
        if (isAnchored) OnAnchor();
    }

    protected abstract void OnAnchor();
    protected abstract void OnStart();
    protected virtual void OnInit() { mParentFound = false; }

    protected virtual void Awake()
    {
        mGo = gameObject;
        mTrans = transform;
    }

    protected virtual void OnEnable()
    {
        mAnchorsCached = false;
        if (mStarted) OnInit();
        if (mStarted && updateAnchors == AnchorUpdate.OnEnable) UpdateAnchors();
    }

    protected virtual void OnDisable() { }

    protected void Start()
    {
        mStarted = true;
        OnInit();
        OnStart();
        if (updateAnchors != AnchorUpdate.OnUpdate || isAnchored) UpdateAnchors();
    }

    public virtual void Update()
    {
        if (!mAnchorsCached) ResetAnchors();
        if (updateAnchors == AnchorUpdate.OnUpdate && isAnchored) OnAnchor();
        OnUpdate();
    }

    protected virtual void OnUpdate() { }
}
