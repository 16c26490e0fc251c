/*
 * Counts frames over each second of real time and draws the latest count as a label filling the
 * whole screen, using a style built once in Start from the public font fields.
 */
using System.Text;
using TalsaRa;
using UnityEngine;

public class FPSCounterOnGUI : MonoBehaviourSingleton<FPSCounterOnGUI>
{
    public Color fontColor = Color.white;

    public int fontSize = 32;

    public TextAnchor fontAnchor;

    private float _current;

    private int _fpsAccumulator;

    private int _currentFps;

    private string _display;

    private StringBuilder _displayText;

    private GUIStyle _style;

    protected override void OnAwake()
    {
        Destroy(base.gameObject);
    }

    private void Start()
    {
        _current = Time.realtimeSinceStartup;
        _displayText = new StringBuilder();
        _display = " 0 FPS";
        _style = new GUIStyle();
        _style.normal.textColor = fontColor;
        _style.fontSize = fontSize;
        _style.alignment = fontAnchor;
    }

    private void Update()
    {
        _fpsAccumulator++;
        // realtimeSinceStartup ignores Time.timeScale, so pausing or slowing game time does not
        // stall the count.
        if (Time.realtimeSinceStartup - _current >= 1f)
        {
            // The count is capped at 99, so 144 frames in one second shows as "99 FPS".
            _currentFps = Mathf.Clamp(_fpsAccumulator, 0, 99);
            // Clearing the length reuses the builder rather than allocating a new one each second.
            _displayText.Length = 0;
            _displayText.Append(_currentFps).Append(" FPS");
            _display = _displayText.ToString();
            _fpsAccumulator = 0;
            _current = Time.realtimeSinceStartup;
        }
    }

    private void OnGUI()
    {
        GUI.Label(new Rect(0f, 0f, Screen.width, Screen.height), _display, _style);
    }
}
