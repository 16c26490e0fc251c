/*
 * Bar gauge whose fill is clipped by a panel; OnValidate reapplies size, colour, margins, depth
 * and ratio whenever inspector values change.
 */
using UnityEngine;
using TalsaRa;

[ExecuteInEditMode]
public class Gauge : MonoBehaviourExtend
{
    const int SIDE_MARGINE = 6;
    const int TOP_MARGINE = 4;
    const int BOTTOM_MARGINE = 8; // 裏面
    const int PANEL_SIDE_MARGINE = 2; // 端に寄りすぎないように
    
    [SerializeField]
    UISprite _gaugeBase;
    [SerializeField]
    UISprite _gauge;
    [SerializeField]
    UIPanel _panel;

    public int width = 100;
    public int height = 20;
    public int depth = 1;
    public Color color = Color.white;
    [Range(0,1)][SerializeField]
    public float ratio = 1.0f;

    /// <summary>
    /// Full travel used by SetValue: the fill width plus a fixed allowance.
    /// </summary>
    public int gaugeMaxWidth { get{ return _gauge.width + 4; } }

    void OnValidate() {
        _gaugeBase.width = width;
        _gaugeBase.height = height;
        _gauge.color = color;
        _gauge.leftAnchor.absolute = SIDE_MARGINE;
        _gauge.rightAnchor.absolute = -SIDE_MARGINE;
        _gauge.topAnchor.absolute = -TOP_MARGINE;
        _gauge.bottomAnchor.absolute = BOTTOM_MARGINE;
        _gauge.UpdateAnchors();

        _panel.depth = depth;
        SetValue(ratio);
    }

    public void SetValue(float r) {
        ratio = r;
        // Moves the panel's right edge left by the unfilled part. Example: fill width 96 gives
        // 100, so ratio 0.25 sets the anchor to 2 - 75 = -73.
        _panel.rightAnchor.absolute = PANEL_SIDE_MARGINE - (int)(gaugeMaxWidth * (1-r));
        _panel.UpdateAnchors();
    }

    public void SetColor(Color c) {
        _gauge.color = c;
    }

    public void SetDepth(int d) {
        _panel.depth = d;
    }
}
