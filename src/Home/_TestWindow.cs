/*
 * Popup that runs Init on awake, calls SetFrontHitArea(false, 0) and closes itself through
 * backClick.
 */
using UnityEngine;

namespace Home
{
/// <summary>
/// テストウィンドウ.
/// </summary>
public class _TestWindow : CommonPopupWindowBase
{
    protected override void _OnDestroy()
    {
    }

    protected override void OnAwake()
    {
        Init();

        SetFrontHitArea(false, 0);
        backClick = () =>
        {
            Close();
        };
    }
}
}
