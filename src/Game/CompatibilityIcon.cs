/*
 * Shows a compatibility icon sprite that is hidden for NONE, NORMAL and BAD and otherwise drawn
 * with the sprite named for that compatibility. The sprite is fetched once and cached, and its
 * alpha is reset to zero on enable and on each activation.
 */
using UnityEngine;

namespace Game
{
	/// <summary>
	/// 相性の表示用のアイコン
	/// </summary>
	[RequireComponent( typeof(UISprite) )]
	public class CompatibilityIcon : TalsaRa.MonoBehaviourExtend
	{
		// Member
		//====================================================================
		private UISprite m_iconSpriteCache;

		// Property
		//====================================================================
		public UISprite IconSprite
		{
			get { return this._CachedProperty( ref m_iconSpriteCache ); }
		}

		public float alpha
		{
			get { return IconSprite != null ? IconSprite.alpha : 0.0f; }
			set { if( IconSprite != null ) { IconSprite.alpha = value; } }
		}

		// Function
		//====================================================================
		protected T _CachedProperty<T>( ref T property ) where T : Component
		{
			// The component is looked up only while the cache is null, and the result is written
			// back through the ref so later reads reuse it.
			if( property != null ) { return property; }
			property = WeakAddComponent<T>( this );
			return property;
		}
	
		protected virtual void OnDestroy()
		{
			m_iconSpriteCache = null;
		}

		protected virtual void OnEnable()
		{
			_ResetFadeValue();
		}

		/// <summary>
		/// Unity calls Update only while this component is enabled, so disabling it in
		/// SetCompatibility also stops the fade loop.
		/// </summary>
		protected virtual void Update()
		{
			//ループのフェードインアウトは仮でここで計算・・・
			IconSprite.alpha = BattleDefine.animationCurveDefine.GetFadeInOutLoopAlpha( false );
		}

		/// <summary>
		/// 相性の変更
		/// </summary>
		public void SetCompatibility( GameEnum.Compatibility compatibility, bool isActive )
		{
			// These cases override the caller, so BAD with isActive true still hides the icon.
			switch( compatibility )
			{
				case GameEnum.Compatibility.NONE:
				case GameEnum.Compatibility.NORMAL:
				case GameEnum.Compatibility.BAD:
					isActive = false; break;
			}

			if( isActive == false )
			{
				IconSprite.enabled	= false;
				this.enabled		= false;
			}
			else
			{
				IconSprite.spriteName	= BattleDefine.GetCompatibilitySpriteName( compatibility );
				// If the sprite name is not valid, both this component and the sprite stay
				// disabled instead of showing a broken icon.
				this.enabled			= IconSprite.isValid;
				IconSprite.enabled		= this.enabled;

				// Restarts the fade from fully transparent each time the icon is shown.
				_ResetFadeValue();
			}
		}

		/// <summary>
		/// 透明度のリセット
		/// </summary>
		protected void _ResetFadeValue()
		{
			IconSprite.alpha = 0.0f;
		}
	}
}
