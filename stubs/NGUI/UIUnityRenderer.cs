// Stands in for the NGUI add-on UIUnityRenderer: puts an ordinary renderer (e.g. a Spine skeleton) into NGUI's
// depth order as a widget. Only the depth (and the widget's values) are kept; nothing is drawn.
using UnityEngine;

public class UIUnityRenderer : UIWidget
{
    public Renderer targetRenderer;

    public Renderer cachedRenderer
    {
        get { if (targetRenderer == null) targetRenderer = GetComponent<Renderer>(); return targetRenderer; }
    }
}
