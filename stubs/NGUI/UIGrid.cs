// Stands in for NGUI's UIWidgetContainer and UIGrid: a grid places its (active) children in rows or columns of
// fixed cell size when Reposition runs (or on the next update after repositionNow is set).
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour { }

public class UIGrid : UIWidgetContainer
{
    public delegate void OnReposition();
    public enum Arrangement { Horizontal, Vertical, CellSnap }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool animateSmoothly;
    public bool hideInactive;
    public bool keepWithinPanel;
    public OnReposition onReposition;
    public System.Comparison<Transform> onCustomSort;

    [System.NonSerialized] protected bool mReposition;
    [System.NonSerialized] protected bool mInitDone;
    [System.NonSerialized] protected UIPanel mPanel;
    public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

    /// <summary>The children the grid places: all of them, or only active ones when hideInactive; sorted as set.</summary>
    public List<Transform> GetChildList()
    {
        Transform myTrans = transform;
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < myTrans.childCount; i++)
        {
            Transform t = myTrans.GetChild(i);
            if (!hideInactive || (t != null && t.gameObject.activeSelf)) list.Add(t);
        }
        if (sorting != Sorting.None)
        {
            if (sorting == Sorting.Alphabetic) StableSort(list, SortByName);
            else if (sorting == Sorting.Horizontal) StableSort(list, SortHorizontal);
            else if (sorting == Sorting.Vertical) StableSort(list, SortVertical);
            else if (onCustomSort != null) StableSort(list, onCustomSort);
            else Sort(list);
        }
        return list;
    }

    static void StableSort(List<Transform> list, System.Comparison<Transform> cmp)
    {
        List<Transform> copy = new List<Transform>(list);
        list.Sort((a, b) => { int c = cmp(a, b); return c != 0 ? c : copy.IndexOf(a).CompareTo(copy.IndexOf(b)); });
    }

    public Transform GetChild(int index)
    {
        List<Transform> list = GetChildList();
        return index < list.Count ? list[index] : null;
    }

    public int GetIndex(Transform trans) { return GetChildList().IndexOf(trans); }

    public void AddChild(Transform trans) { AddChild(trans, true); }

    public void AddChild(Transform trans, bool sort)
    {
        if (trans == null) return;
        trans.parent = transform;
        ResetPosition(GetChildList());
    }

    public bool RemoveChild(Transform t)
    {
        List<Transform> list = GetChildList();
        if (list.Remove(t))
        {
            ResetPosition(list);
            return true;
        }
        return false;
    }

    public static int SortByName(Transform a, Transform b) { return string.CompareOrdinal(a.name, b.name); }
    public static int SortHorizontal(Transform a, Transform b) { return a.localPosition.x.CompareTo(b.localPosition.x); }
    public static int SortVertical(Transform a, Transform b) { return b.localPosition.y.CompareTo(a.localPosition.y); }

    protected virtual void Sort(List<Transform> list) { }

    protected virtual void Init()
    {
        mInitDone = true;
        mPanel = GetComponentInParent<UIPanel>();
    }

    protected virtual void Start()
    {
        if (!mInitDone) Init();
        Reposition();
        enabled = false;
    }

    protected virtual void Update()
    {
        Reposition();
        enabled = false;
    }

    /// <summary>Places the children now and tells onReposition.</summary>
    [ContextMenu("Execute")]
    public virtual void Reposition()
    {
        if (!mInitDone) Init();
        mReposition = false;
        List<Transform> list = GetChildList();
        ResetPosition(list);
        // keepWithinPanel is never read, so the grid is never pulled back inside its panel; NGUI's
        // UIGrid constrains the grid to the panel's bounds after repositioning when that flag is
        // set.
        if (onReposition != null) onReposition();
    }

    /// <summary>Puts the children into cells: along a row (or column) until maxPerLine, then the next line; the whole block is shifted by the pivot.</summary>
    protected virtual void ResetPosition(List<Transform> list)
    {
        mReposition = false;
        int x = 0, y = 0, maxX = 0, maxY = 0;
        foreach (Transform t in list)
        {
            Vector3 pos = t.localPosition;
            float depth = pos.z;
            if (arrangement == Arrangement.CellSnap)
            {
                if (cellWidth > 0) pos.x = Mathf.Round(pos.x / cellWidth) * cellWidth;
                if (cellHeight > 0) pos.y = Mathf.Round(pos.y / cellHeight) * cellHeight;
            }
            else
            {
                pos = arrangement == Arrangement.Horizontal
                    ? new Vector3(cellWidth * x, -cellHeight * y, depth)
                    : new Vector3(cellWidth * y, -cellHeight * x, depth);
            }
            // Children always jump straight to their cell because animateSmoothly is never read;
            // NGUI's UIGrid instead springs them there over several frames when it is set and the
            // game is playing.
            t.localPosition = pos;
            maxX = Mathf.Max(maxX, x);
            maxY = Mathf.Max(maxY, y);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }

        if (pivot != UIWidget.Pivot.TopLeft)
        {
            Vector2 po = NGUIMath.GetPivotOffset(pivot);
            float fx, fy;
            if (arrangement == Arrangement.Horizontal)
            {
                fx = Mathf.Lerp(0f, maxX * cellWidth, po.x);
                fy = Mathf.Lerp(-maxY * cellHeight, 0f, po.y);
            }
            else
            {
                fx = Mathf.Lerp(0f, maxY * cellWidth, po.x);
                fy = Mathf.Lerp(-maxX * cellHeight, 0f, po.y);
            }
            foreach (Transform t in list)
            {
                Vector3 pos = t.localPosition;
                pos.x -= fx;
                pos.y -= fy;
                t.localPosition = pos;
            }
        }
    }
}
