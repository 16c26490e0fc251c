/*
 * Shows a treasure box sprite chosen by rarity and switches its display on or off.
 */
using UnityEngine;
public class TreasureBox : MonoBehaviour
{
	[SerializeField]
	private UISprite _boxSprite = null;
	public void SetRarity( int rarity )
	{
		// MakePixelPerfect can change the scale, so the scale is saved here and restored
		// afterwards.
		var scale = _boxSprite.transform.localScale;
		_boxSprite.spriteName = GameEnumExtend.GetDropIconName( GameEnumExtend.Parse<GameEnum.TreasureBoxType>( rarity ) );
		_boxSprite.MakePixelPerfect ();
		_boxSprite.Update ();
		_boxSprite.transform.localScale = scale;
	}
	public void ShowImmediate()
	{
		_boxSprite.enabled = true;
	}
	public void HideImmediate()
	{
		_boxSprite.enabled = false;
	}
}
