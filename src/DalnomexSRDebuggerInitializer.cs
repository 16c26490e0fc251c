/*
 * Turns mouse and touch input on the UI camera for layer 5 off, along with InputManager, while a
 * debug panel is visible, and turns them back on when it hides.
 */
using UnityEngine;
using SRDebugger;
using TalsaRa;
using Dalnomex.Api;
public static class DalnomexSRDebuggerInitializer
{
    [RuntimeInitializeOnLoadMethodAttribute]
    public static void OnLoad()
    {
    }

    static void OnPanelVisibilityChanged(bool isVisible)
    {
        // If no camera renders layer 5, nothing changes, and InputManager is not touched either.
        var cam = UICamera.FindCameraForLayer(5);
        if (cam != null)
        {
            if (isVisible)
            {
                cam.useMouse = false;
                cam.useTouch = false;
                InputManager.Instance.enabled = false;
            }
            else
            {
                cam.useMouse = true;
                cam.useTouch = true;
                InputManager.Instance.enabled = true;
            }
        }
    }

}
