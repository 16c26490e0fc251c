/*
 * Drives the 2D layer of the gacha animation: a card spine, a card-effect skeleton, a rarity star
 * skeleton, a cover object, a skip button wired to the display, and a loading spinner made from a
 * prefab. Setup and Reset hide the cover, star and card effect. Reset also stops the card
 * animation and clears the animation names. The start methods show the needed skeletons and choose
 * animation names from the rarity.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;

namespace Home.GachaAnimation
{

	/// <summary>
	/// 演出UI
	/// </summary>
	public class GachaAnimationUIController : MonoBehaviour
	{
		private const string STAR_SPINE_NAME = "star-";
		private const string CARD_EFFECT_SPINE_HIGH_NAME = "high";
		private const string CARD_EFFECT_SPINE_NORMAL_NAME = "normal";

		/// <summary>
		/// ディスプレイ
		/// </summary>
		[SerializeField]
		private GachaAnimationDisplay _display = null;

		/// <summary>
		/// カードSpine
		/// </summary>
		[SerializeField]
		private GachaAnimationCardSpine _cardSpine = null;

		/// <summary>
		/// カード演出Spine
		/// </summary>
		[SerializeField]
		private SkeletonAnimation _cardEffect = null;

		/// <summary>
		/// レア度Spine
		/// </summary>
		[SerializeField]
		private SkeletonAnimation _star = null;

		/// <summary>
		/// カバー
		/// </summary>
		[SerializeField]
		private GameObject _cover = null;

		/// <summary>
		/// スキップボタン
		/// </summary>
		[SerializeField]
		private DalnomexButtonBase _skipButton = null;

		[SerializeField]
		private GameObject _loadingSpinePref;

		private GameObject _loadingSpine = null;

		private TalsaRa.AssetLoader _cardImgLoader = null;

		private void Awake()
		{
			// Set in Awake so the skip button forwards clicks to the display before any setup
			// runs.
			_skipButton.onClick = _display.ClickSkipButton;
		}

		public void Setup()
		{
			_cover.SetActive( false );
			_star.gameObject.SetActive( false );
			
			_cardEffect.gameObject.SetActive( false );
		}

		/// <summary>
		/// UIのリセット
		/// </summary>
		public void Reset()
		{
			_cover.SetActive( false );
			_cardSpine.StopAnimation();
			_star.AnimationName = string.Empty;
			_cardEffect.AnimationName = string.Empty;
			_star.gameObject.SetActive( false );
			_cardEffect.gameObject.SetActive( false );
		}

		/// <summary>
		/// 星スパイン開始
		/// </summary>
		public void StartStarSpine( int cardRarity )
		{
			_star.gameObject.SetActive( true );

			// Example: rarity 4 gives the animation name "star-4".
			_star.AnimationName = STAR_SPINE_NAME + cardRarity;
		}

		/// <summary>
		/// カードアニメーション開始
		/// </summary>
		public void StartCardAnimation( bool rarity )
		{
			// カードレイヤー変更
			_cover.SetActive( true );

			// カードエフェクトSpine再生
			_cardEffect.gameObject.SetActive( true );
			_cardSpine.StartAnimation();
			if( rarity == true )
			{
				_cardEffect.AnimationName = CARD_EFFECT_SPINE_HIGH_NAME;
			}
			else
			{
				_cardEffect.AnimationName = CARD_EFFECT_SPINE_NORMAL_NAME;
			}

			TalsaRa.SoundManager.PlaySE( DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.GACHA04 );

		}

		public IEnumerator LoadCardImage( string cardId )
		{
			// Yields the card spine's texture routine so that callers wait until it completes.
			yield return _cardSpine.SetCardTexture( cardId );
		}

		public GameObject GetCardSpineObject()
		{
			return _cardSpine.gameObject;
		}

		public void StartLoadingSpine()
		{
			// Only one spinner exists at a time; a call while one is present does nothing.
			if( _loadingSpine != null )
			{
				return;
			}
			_loadingSpine = GameObject.Instantiate( _loadingSpinePref );
		}

		public void HideLoadingSpine()
		{
			if( _loadingSpine != null )
			{
				// Unity's overloaded null check treats the destroyed object as null afterwards, so
				// a later StartLoadingSpine can create a new spinner.
				GameObject.Destroy( _loadingSpine );
			}
		}

	}
}
