/*
 * Cross-fades between two widget groups in an endless DOTween sequence, and lets a button restart
 * it from the other group. Init stops any running sequence, hooks up the button and shows only the
 * first group. PlayAnim hides both groups and plays the two fades in turn. Callbacks in the
 * sequence keep _showFirst set to the group that is fading in.
 */
using UnityEngine;
using DG.Tweening;

public class DalnomexUISwapAnim : TalsaRa.MonoBehaviourExtend {

	[SerializeField]
	private UIWidget[] _firstShowWidget;
	[SerializeField]
	private UIWidget[] _secondShowWidget;
	[SerializeField]
	private DalnomexButtonBase _changeButton;

	private Sequence _seq;

  private bool _showFirst;

	public void Init () {
		KillAnim ();
		_changeButton.onClick = OnClick;
		_showFirst = true;
		SetAlpha ( false );
	}

	public void PlayAnim ( bool isReverse = false ) {

		SetInvisible ();

		_seq = DOTween.Sequence ();
		if (isReverse) {
			_seq.AppendCallback (() => {
				_showFirst = false;
			} ).Append (DalnomexCommonAnimation.ReplaceFadeAnim (_secondShowWidget)).AppendCallback (() => {
				_showFirst = true;
			} ).Append (DalnomexCommonAnimation.ReplaceFadeAnim (_firstShowWidget));
		} else {
			_seq.AppendCallback (() => {
				_showFirst = true;
			} ).Append (DalnomexCommonAnimation.ReplaceFadeAnim (_firstShowWidget)).AppendCallback (() => {
				_showFirst = false;
			} ).Append (DalnomexCommonAnimation.ReplaceFadeAnim (_secondShowWidget));
		}
		
    // A loop count of -1 repeats forever, so the sequence runs until KillAnim stops it.
    _seq.SetLoops ( -1 );
    _seq.Play ();
  }

  public void KillAnim () {
		if (_seq != null) {
			_seq.Kill ();
		}
  }

	private void SetAlpha ( bool isReverse = false ) {
		foreach ( var showWidget in _firstShowWidget ) {
			showWidget.alpha = ( !isReverse ) ? 1.0f : 0.0f;
		}
		foreach ( var showWidget in _secondShowWidget ) {
			showWidget.alpha = ( !isReverse ) ? 0.0f : 1.0f;
		}
	}

	private void SetInvisible () {
		foreach ( var showWidget in _firstShowWidget ) {
			showWidget.alpha = 0.0f;
		}
		foreach ( var showWidget in _secondShowWidget ) {
			showWidget.alpha = 0.0f;
		}
	}

	/// <summary>
	/// _showFirst names the group currently playing, so passing it as isReverse restarts the loop
	/// with the other group first.
	/// </summary>
	private void OnClick () {
		KillAnim ();
		SetAlpha ( _showFirst);
		PlayAnim ( _showFirst);
	}
}
