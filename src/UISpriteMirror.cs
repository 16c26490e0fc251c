/*
 * Draws a sprite two or four times, each copy clipped to a half or a quarter of the widget and
 * flipped, so that one image gives a mirrored result. OnFill sets dimMode and mFlip before each
 * Fill call. drawingDimensions reads dimMode to shrink the rectangle to the matching region, and
 * GetFlipType combines the extra flip with the sprite's own. mFlip is restored after the last
 * copy.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI/NGUI Sprite Mirror")]
[ExecuteInEditMode]
public class UISpriteMirror : UISprite
{
	#region enum

	protected enum MirrorType
	{
		HORIZONTAL,		// クリップされた左右の矩形が基礎サイズ
		VERTICAL,		// クリップされた上下の矩形が基礎サイズ
		BOTH,			// 4矩形、クリップされた左右上下の矩形が基礎サイズ
	}
	#endregion

	#region inspector variables

	[SerializeField]
	private MirrorType _mirrorType;

	#endregion

	#region variables

	protected int dimMode;

	#endregion

	#region properties

	/// <summary>
	/// The components are left, bottom, right and top. Example with (-50, -20, 50, 20): offsetX is
	/// 50, so HORIZONTAL mode 0 gives (-50, -20, 0, 20) and mode 1 gives (0, -20, 50, 20). A
	/// dimMode value that no branch handles returns the full rectangle.
	/// </summary>
	public override Vector4 drawingDimensions
	{
		get
		{
			var baseVector = base.drawingDimensions;
			float offsetX = ( baseVector.z - baseVector.x ) * 0.5f;		//X軸のオフセット
			float offsetY = ( baseVector.w - baseVector.y ) * 0.5f;		//Y軸のオフセット

			if ( MirrorType.HORIZONTAL == _mirrorType ) {
				//左右転送
				if ( 0 == dimMode ) {
					baseVector.z -= offsetX;
				}
				else if ( 1 == dimMode ) {
					baseVector.x += offsetX;
				}
			}
			else if ( MirrorType.VERTICAL == _mirrorType ) {
				//上下転送
				if ( 0 == dimMode ) {
					baseVector.w -= offsetY;
				}
				else if ( 1 == dimMode ) {
					baseVector.y += offsetY;
				}
			}
			else if ( MirrorType.BOTH == _mirrorType ) {
				//上下左右転送
				if ( 0 == dimMode ) {
					//左上
					baseVector.z -= offsetX;
					baseVector.w -= offsetY;
				}
				else if ( 1 == dimMode ) {
					//右上
					baseVector.x += offsetX;
					baseVector.w -= offsetY;
				}
				else if ( 2 == dimMode ) {
					//左下
					baseVector.z -= offsetX;
					baseVector.y += offsetY;
				}
				else if ( 3 == dimMode ) {
					//右下
					baseVector.x += offsetX;
					baseVector.y += offsetY;
				}
			}

			return baseVector;
		}
	}

	#endregion

	#region methods

	public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		Texture tex = mainTexture;

		if ( tex == null )
		{
			return;
		}

		if ( mSprite == null )
		{
			// The sprite is looked up only when none is cached. If the lookup still yields null,
			// nothing is filled.
			mSprite = atlas.GetSprite(spriteName);
		}

		if ( mSprite == null ) {
			return;
		}

		Rect outer = new Rect(mSprite.x, mSprite.y, mSprite.width, mSprite.height);
		Rect inner = new Rect(mSprite.x + mSprite.borderLeft, mSprite.y + mSprite.borderTop,
			mSprite.width - mSprite.borderLeft - mSprite.borderRight,
			mSprite.height - mSprite.borderBottom - mSprite.borderTop);

		outer = NGUIMath.ConvertToTexCoords(outer, tex.width, tex.height);
		inner = NGUIMath.ConvertToTexCoords(inner, tex.width, tex.height);

		Flip orgFlip = mFlip;
		// onPostFill receives orgVerts, the offset before the first Fill.
		int orgVerts = verts.size;

		// dimMode 0 is the first, unflipped copy. orgVerts was read before any Fill, so onPostFill
		// receives the offset where all copies begin.
		dimMode = 0;
		mFlip = orgFlip;
		Fill(verts, uvs, cols, outer, inner);

		if ( MirrorType.BOTH == _mirrorType ) {
			// クリップ済み頂点をBOTH タイプなので4倍必要
			dimMode = 1;
			mFlip = GetFlipType( orgFlip, Flip.Horizontally );
			Fill(verts, uvs, cols, outer, inner);

			dimMode = 2;
			mFlip = GetFlipType( orgFlip, Flip.Vertically );
			Fill(verts, uvs, cols, outer, inner);

			dimMode = 3;
			mFlip = GetFlipType( orgFlip, Flip.Both );
			Fill(verts, uvs, cols, outer, inner);
		}
		else {
			// クリップ済み頂点を2倍必要
			// first
			dimMode = 1;
			// mFlip still equals orgFlip here, so the second copy gets the sprite's own flip
			// combined with a horizontal or vertical one.
			mFlip = GetFlipType(mFlip, _mirrorType == MirrorType.HORIZONTAL ? Flip.Horizontally : Flip.Vertically );
			Fill(verts, uvs, cols, outer, inner);
		}

		// draw後にflipを元に戻し、次フレームのomFillにて正しいUVがとれる様にする
		mFlip = orgFlip;

		if (onPostFill != null) onPostFill(this, orgVerts, verts, uvs, cols);
	}

	/// <summary>
	/// Combines two flips by toggling each axis independently. For example, Vertically combined
	/// with Horizontally gives Both, and Both with Both gives Nothing. A target of Nothing falls
	/// through and returns Nothing.
	/// </summary>
	private UISprite.Flip GetFlipType(UISprite.Flip currentFlip, UISprite.Flip targetFlip)
	{
		if (targetFlip == Flip.Horizontally) {
			switch ( currentFlip ) {
			case Flip.Nothing:		return Flip.Horizontally;
			case Flip.Horizontally:	return Flip.Nothing;
			case Flip.Vertically:	return Flip.Both;
			case Flip.Both:			return Flip.Vertically;
			}
		}
		else if (targetFlip == Flip.Vertically) {
			switch ( currentFlip ) {
			case Flip.Nothing:		return Flip.Vertically;
			case Flip.Horizontally:	return Flip.Both;
			case Flip.Vertically:	return Flip.Nothing;
			case Flip.Both:			return Flip.Horizontally;
			}
		}
		else if (targetFlip == Flip.Both) {
			switch ( currentFlip ) {
			case Flip.Nothing:		return Flip.Both;
			case Flip.Horizontally:	return Flip.Vertically;
			case Flip.Vertically:	return Flip.Horizontally;
			case Flip.Both:			return Flip.Nothing;
			}
		}

		// not match.
		return targetFlip;
	}
	#endregion
}
