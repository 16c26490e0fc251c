// Stands in for NGUI's SpringPosition: moves an object towards a target position over frames, slowing as it nears.
using UnityEngine;

public class SpringPosition : MonoBehaviour
{
    public delegate void OnFinished();

    public static SpringPosition current;

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public bool worldSpace;
    public bool ignoreTimeScale;
    public bool updateScrollView;
    public OnFinished onFinished;

    [System.NonSerialized] Transform mTrans;
    void Start()
    {
        mTrans = transform;
    }

    void Update()
    {
        if (mTrans == null) mTrans = transform;
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        Vector3 from = worldSpace ? mTrans.position : mTrans.localPosition;
        Vector3 to = NGUIMath.SpringLerp(from, target, strength, delta);
        // The spring stops within a fixed 0.1 units (squared distance 0.01); NGUI's SpringPosition
        // stops once the squared distance falls to a thousandth of its value when the move began.
        bool done = (to - target).sqrMagnitude < 0.01f;
        if (done) to = target;
        if (worldSpace) mTrans.position = to; else mTrans.localPosition = to;
        if (updateScrollView)
        {
            UIScrollView sv = GetComponentInParent<UIScrollView>();
            if (sv != null) sv.UpdateScrollbars(true);
        }
        if (done)
        {
            enabled = false;
            if (onFinished != null)
            {
                current = this;
                onFinished();
                current = null;
            }
        }
    }

    /// <summary>Starts (or retargets) the spring on the object.</summary>
    public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPosition sp = go.GetComponent<SpringPosition>();
        if (sp == null) sp = go.AddComponent<SpringPosition>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        if (!sp.enabled) sp.enabled = true;
        return sp;
    }
}
