/*
 * Provides two button variants used by the item enhancement cells, and both turn off the base
 * press color change. The arrow button tints its widgets by multiplying their colors and later
 * restores the saved originals. The bulk button switches between a max action and a reset action,
 * changing its sprite and label to match.
 */
using UnityEngine;

namespace Home.Card
{
	public class EnhanceItemArrowButton : DalnomexButtonBase
	{
		protected override bool isPressChangeColor { get { return false; } }

		/// <summary>
		/// Saves each widget's current color, then multiplies it channel by channel; a 0.5 gray on
		/// white gives 0.5 gray.
		/// </summary>
		protected override void SetColor( Color color )
		{
			if( _ui == null )
				return;
			
			if( _originalColorDic == null )
				_originalColorDic = new System.Collections.Generic.Dictionary<UIWidget, Color>();

			System.Array.ForEach( _ui, ( UIWidget ui ) =>
				{
					_originalColorDic[ ui ] = ui.color;
					ui.color = color * ui.color;
				});
		}
		
		/// <summary>
		/// Restores the colors saved by SetColor, so SetColor must already have recorded every
		/// widget.
		/// </summary>
		protected override void ResetColor()
		{
			if( _ui == null )
				return;
			
			System.Array.ForEach( _ui, ( UIWidget ui ) =>
				{
					var color = _originalColorDic[ ui ];
					ui.color = color;
				});
		}
	}
	
	public class EnhanceItemBulkButton : DalnomexButtonBase
	{
		public enum ButtonMode
		{
			MAX,
			RESET,
		};

		[SerializeField]
		private UISprite _baseSprite;
		[SerializeField]
		private UILabel _label;

		private System.Action _onMax;
		private System.Action _onReset;

		protected override bool isPressChangeColor { get { return false; } }

		/// <summary>
		/// Stores both actions; call this before SetMode, which copies one of them into onClick.
		/// </summary>
		public void SetOnClick( System.Action onMax, System.Action onReset )
		{
			_onMax = onMax;
			_onReset = onReset;
		}
		
		public void SetMode( ButtonMode mode )
		{
			onClick = mode == ButtonMode.MAX ? _onMax : _onReset;
			_baseSprite.spriteName = mode == ButtonMode.MAX ? "btn_sub_b" : "btn_sub_g";
			_label.text = mode == ButtonMode.MAX ? Localize.Get( "home.card_enhance.button.max" ) : Localize.Get( "home.card_enhance.button.reset" );
		}
		
		public void SetActive( bool active )
		{
			enabledCollider = active;
			widget.alpha = active ? 1.0f : 0.3f;
		}
	}

}
