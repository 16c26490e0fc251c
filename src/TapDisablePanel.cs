/*
 * Full-screen overlay that catches taps. Create instantiates the prefab under a parent and copies
 * the parent's layer. Awake stretches the widget over the screen and forwards its clicks to
 * OnClickscreen, and SetEnable turns the tap-catching widget on or off.
 */
using UnityEngine;
using TalsaRa;

public class TapDisablePanel : MonoBehaviourExtend {
	[SerializeField]
	private UIWidget _widget;

	public System.Action OnClickscreen;

	private UIPanel _panel;

	public static TapDisablePanel Create ( GameObject parent ) {
		TapDisablePanel panel = GameObject.Instantiate(Resources.Load<TapDisablePanel>("Prefabs/TapDisablePanel"));
		panel.MoveParentWithLocalTransform( parent );
    panel.SetLayer( parent.layer );
		return panel;
	}

	void Awake () {
		_panel = WeakAddComponent<UIPanel> ( gameObject );
		// Adds four units per axis; for example, 1920x1080 becomes 1924x1084.
		_widget.width = (int)ScreenManager.ScreenSize.x + 4;
		_widget.height = (int)ScreenManager.ScreenSize.y + 4;
		UIEventListener.Get ( _widget.gameObject ).onClick = _OnClickscreen;
  }

	private void _OnClickscreen ( GameObject go ) {
		if ( OnClickscreen != null ) {
			OnClickscreen ();
		}
	}

	public void SetPanelDepth( int value ) {
		_panel.depth = value;
	}

	public void Destroy () {
		GameObject.Destroy ( gameObject );
	}

  public void SetEnable ( bool enable ) {
    _widget.gameObject.SetActive ( enable );
  }
}
