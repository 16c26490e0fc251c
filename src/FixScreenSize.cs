/*
 * Sizes the attached widget to ScreenManager's screen size once in Awake, then removes itself.
 */
using UnityEngine;
using TalsaRa;

[RequireComponent(typeof(UIWidget))]
public class FixScreenSize : MonoBehaviourExtend
{
    private void Awake()
    {
        var widget = GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.width = (int)ScreenManager.ScreenSize.x;
            widget.height = (int)ScreenManager.ScreenSize.y;
        }
        Destroy(this);
    }
}
