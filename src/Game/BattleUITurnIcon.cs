/*
 * Shows one turn-order entry: a character texture, an optional distinction label and a charge
 * gauge, which the order controller fills through the public methods.
 */
using UnityEngine;
using TalsaRa;

namespace Game
{
	public class BattleUITurnIcon : MonoBehaviourExtend
	{
		[SerializeField] UITexture	_texture;
		[SerializeField] UILabel	_distLabel;
		[SerializeField] UIWidget	_iconContainer;

		[SerializeField] BattleUICharacterChargeGauge _gauge; 

		UIWidget _container = null;
		public float alpha
		{
			get{ return _container.alpha; }
			set{ _container.alpha = value; }
		}

		/// <summary>
		/// alpha depends on this cached widget, so it cannot be used before Awake.
		/// </summary>
		void Awake()
		{
			_container = GetComponent<UIWidget>();
		}

		void Update()
		{
			// As the gauge root fades in, the character image fades out by the same amount, e.g.
			// gauge alpha 0.7 leaves the image at 0.3.
			if( !_gauge.RootVisibility )
			{
				_iconContainer.alpha = 1;
			}
			else
			{
				_iconContainer.alpha = 1f - _gauge.RootAlpha;
			}
		}

		public void UpdateIcon( Texture2D tex )
		{
			_texture.mainTexture = tex;
		}

		public void UpdateDistLabel( string labelText )
		{
			// Player-side icons pass an empty string and get no label.
			if( string.IsNullOrEmpty( labelText ) )
			{
				_distLabel.enabled = false;
				return;
			}

			_distLabel.text = labelText;
			_distLabel.enabled = true;
		}

		public void SetChargeGaugeVisibility( bool isVisible )
		{
			_gauge.SetVisibility( isVisible );
			// Fade in and out is re-enabled on every visibility change.
			_gauge.EnableFadeInOut = true;
		}

		public void SetChargeStep( BattleCharacterInfo character, int current, int max )
		{
			_gauge.SetChargeStep( character, current, max );
		}
	} // end of class BattleUITurnIcon
}
