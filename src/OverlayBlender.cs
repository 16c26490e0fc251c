/*
 * Passes an NGUI widget's draw-call material to the overlay blending base class. The widget is
 * looked up once and cached. The dynamic material exists only while the widget has a draw call, so
 * until then the texture accessors and the matrix update do nothing. LateUpdate refreshes both
 * overlay matrices every frame.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
[DisallowMultipleComponent]
public class OverlayBlender : AbstOverlayBlender {

	// アタッチ先のNGUIウイジェット
	protected UIWidget _cachedWidget;
  
  public UIWidget TargetWidget {
    get {
      if ( null != _cachedWidget ) {
				return _cachedWidget;
      }

      return ( _cachedWidget = TalsaRa.MonoBehaviourExtend.WeakAddComponent<UIWidget> ( this ) );
    }
	}

	public Material DynamicMaterial {
		get {
			var widget = TargetWidget;
			if ( null == widget || null == widget.drawCall ) {
				return null;
			}
			return ( widget.drawCall.dynamicMaterial );
		}
	}

	public Texture MainTexture {
		get {
			return ( _GetTexture ( PropertyId.MAIN_TEXTURE ) );
		}
		set {
			_SetTexture ( PropertyId.MAIN_TEXTURE, value );
		}
	}

	public Texture OverlayTexture {
		get {
			return ( _GetTexture ( PropertyId.OVERLAY_TEXTURE ) );
		}
		set {
			_SetTexture ( PropertyId.OVERLAY_TEXTURE, value );
		}
	}
  
	public override Vector2 TargetWidgetSize {
		get {
			var widget = TargetWidget;
			return ( null != widget ) ? widget.localSize : Vector2.zero;
		}
	}

	public void UpdateOverlayMatrix() {
		var material = DynamicMaterial;
		if ( null == material ) {
			return;
		}

		// Both matrix properties receive the same zero arguments, which the base class interprets.
		_UpdateOverlayMatrix ( material, PropertyId.OVERLAY_MATRIX, 0, Vector2.zero, Vector2.zero );
		_UpdateOverlayMatrix ( material, PropertyId.OVERLAY_MATRIX_2, 0, Vector2.zero, Vector2.zero );
	}

	protected override void OnDestroy () {

		// キャッシュクリア
		_cachedWidget = null;

		// 本体処理
		base.OnDestroy();
	}
  
	protected virtual void LateUpdate () {
		UpdateOverlayMatrix();
	}

	protected void _SetTexture ( int textureId, Texture texture ) {
		var material = DynamicMaterial;
		if ( null == material ) {
			return;
		}
		// A non-null material can only come through TargetWidget, so _cachedWidget is already set
		// for the MarkAsChanged call below.
		material.SetTexture ( textureId, texture );
		// textureを変更したので、ドローコールの効率化のフラグを折っておきます
		_cachedWidget.MarkAsChanged ();
	}

	protected Texture _GetTexture ( int textureId ) {
		var material = DynamicMaterial;
		if ( null == material ) {
			return ( null );
		}
		return ( material.GetTexture ( textureId ) );
	}
}
