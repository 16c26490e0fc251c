/*
 * Ensures a UIWidget exists on Awake, then on Start resolves the parent, adjusts anchors and calls
 * the OnStart hook for subclasses.
 */
using UnityEngine;

public class ContentsBase : PartsBase
{
    private void Awake()
    {
        CheckDependencyComponent();
    }

    private void Start()
    {
        parent = FindParent();
        AdjustAnchor();
        OnStart();
    }

    protected virtual void OnStart() {}

    protected virtual void CheckDependencyComponent()
    {
        var widget = GetComponent<UIWidget>();
        if (widget == null)
        {
            gameObject.AddComponent<UIWidget>();
        }
    }

    /// <summary>
    /// Keeps a parent already set, such as by PartsBase's create helpers, and falls back to the
    /// transform's parent.
    /// </summary>
    protected GameObject FindParent()
    {
        if (parent == null)
        {
            if (transform.parent != null)
            {
                parent = transform.parent.gameObject;
            }
            else
            {
                Debug.Log("not found parent!!");
            }
        }
        return parent;
    }

    protected virtual void AdjustAnchor() {}
}
