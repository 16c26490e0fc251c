/*
 * Adds an optional random starting frame. When mRandomStart is set, both Start and Play pick a
 * random frame index before playback, and SetIndex jumps to a clamped index.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Sprite Animation")]
[RequireComponent(typeof(UISprite))]
public class DalnomexUISpriteAnimation : UISpriteAnimation
{
	[SerializeField] protected bool mRandomStart = false;

	/// <summary>
	/// Remember the starting sprite, if any.
	/// </summary>
	protected override void Start (){
		base.Start ();
		ShuffleIndex ();
	}

	public void Play () {
		ShuffleIndex ();
		mActive = true;
	}

	protected void ShuffleIndex () {
		if (mRandomStart && mSprite != null && mSpriteNames.Count > 0) {
			mIndex = UnityEngine.Random.Range (0, mSpriteNames.Count);
		}
	}

	public void SetIndex ( int index ) {
		if (mSprite != null && mSpriteNames.Count > 0) {
			mIndex = Mathf.Clamp( index, 0, mSpriteNames.Count );
		}
	}
}
