/*
 * Loads a fixed set of gacha effect prefabs by name, keeps them by name, and plays them through
 * the shared CachingEffector at the positions, bones and scales set for each stage of the
 * animation. Each name gets its own AssetLoader component on this GameObject. LoadEffects waits
 * for every loader and then registers all but the curtain effects with CachingEffector, so it must
 * finish before playback. The curtain methods index the loaded prefabs directly, and other effects
 * are played by name. PrePlayEffect starts and stops each registered effect once. The curtain
 * coroutines keep _loadingCount raised until their effects initialize, and WaitLoading polls it.
 * Handles to the character light, fog and _dalnomex effects are kept so they can be stopped later.
 */
using TalsaRa;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Home.GachaAnimation
{

	/// <summary>
	/// エフェクト制御
	/// ・エフェクト読み込み
	/// ・エフェクト制御
	/// </summary>
	public class GachaAnimationEffectController : MonoBehaviour
	{
		#region definition

		/// <summary>
		/// セットされているエフェクト
		/// </summary>
		private const string CURTAIN_EFFECT = "ef_out_gacha_kira_0{0}";
		/// <summary>
		/// Each {0} takes 0 or 1: the play methods pass 1 for the rarity or multiple variant, and
		/// impacts use 0 for character parts and 1 for cards and _dalnomex.
		/// </summary>
		private const string CURTAIN_ROT_EFFECT = "ef_out_gacha_rot_0{0}";
		private const string WHITEOUT_EFFECT = "ef_out_gacha_whiteout_00";
		private const string IMPACT_EFFECT = "ef_out_gacha_impact_0{0}";
		private const string CHARACTER_LIGHT_EFFECT = "ef_out_gacha_light_0{0}";
		private const string FOG_EFFECT = "ef_out_gacha_space_0{0}";
		private const string DALNOMEX_EFFECT = "ef_out_gacha_meloline_00";

		private readonly Vector3 EFFECT_ROTATION = new Vector3(0, 0, 0);
		private readonly Vector3 FOG_POSITION = new Vector3(0.0f, 1.0f, -1.22f);
		private readonly Vector3 FOG_SCALE = new Vector3(1.2f, 1.2f, 1.2f);
		private readonly Vector3 MULTIPLE_FOG_SCALE = new Vector3(1, 1, 1);
		private readonly Vector3 MULTIPLE_FOG_POSITION = new Vector3(20, 0, 2);
		private readonly Vector3 MULTIPLE_FOG_ROTATION = new Vector3(0, 0, 0);
		private readonly Vector3 WHITEOUT_POSITION = new Vector3(0.0f, 0.74f, 1.0f);
		private readonly Vector3 IMPACT_POSITION = new Vector3(0, 0, 0.55f);
		private readonly Vector3 CHARACTER_LIGHT_POSITION = new Vector3(0, 0, -0.55f);

		private readonly Vector3 PARTS_IMPACT_SCALE = new Vector3(0.4f, 0.4f, 0.4f);

		private readonly Vector3 CARD_IMPACT_POSITION = new Vector3(0, 0, 0.0f);
		private readonly Vector3 CARD_IMPACT_SCALE = new Vector3(1.5f, 1.5f, 1.5f);

		private readonly Vector3 DALNOMEX_IMPACT_SCALE = new Vector3(0.3f, 0.3f, 0.3f);

		private readonly Vector3 CHEST_DELTA = new Vector3(0, 0.1f, 0.1f);

		private const float DALNOMEX_EFFECT_WAIT_TIME = 3.0f;

		/// <summary>
		/// Seconds to wait before the hips impact, then between the hips and chest impacts.
		/// </summary>
		private readonly List<float> PARTS_IMPACT_WAIT_TIME_LIST = new List<float>
		{
			0.3f,
			0.8f
		};
		#endregion

		#region serialize

		[SerializeField]
		private GachaAnimationDisplay _display = null;
		#endregion
		#region private member

		/// <summary>
		/// One loader per requested effect, kept so that LoadEffects can wait on each of them.
		/// </summary>
		private List<AssetLoader> _effectLoaders = new List<AssetLoader>();

		/// <summary>
		/// Filled only by successful loads; a failed name is missing, so PrepareEffect skips it and
		/// the curtain methods' indexer would throw KeyNotFoundException.
		/// </summary>
		private Dictionary<string, GameObject> _effectPrefs = new Dictionary<string, GameObject>();

		/// <summary>
		/// Number of curtain effects started but not yet initialized; WaitLoading waits until it
		/// reaches zero.
		/// </summary>
		private int _loadingCount = 0;

		private CachingEffect _charaLight = null;
		private CachingEffect _fog = null;
		private CachingEffect _dalnomex = null;

		/// <summary>
		/// Names that were registered with CachingEffector; PrePlayEffect plays each one once.
		/// </summary>
		private List<string> _prePlays = new List<string>();

		#endregion


		#region public variable

		/// <summary>
		/// 初期化
		/// </summary>
		public void Reset()
		{
			// Releases everything in the shared CachingEffector instance and drops the loaded
			// prefabs, so LoadEffects has to run again before any playback.
			MonoBehaviourExtendSingleton<CachingEffector>.Instance.ReleaseAll();

			_effectPrefs.Clear();

		}

		/// <summary>
		/// 各セットされているエフェクトをロード
		/// </summary>
		public IEnumerator LoadEffects()
		{
			_loadingCount = 0;

			_LoadEffect( string.Format( CURTAIN_EFFECT, 0 ) );
			_LoadEffect( string.Format( CURTAIN_EFFECT, 1 ) );

			_LoadEffect( string.Format( CURTAIN_ROT_EFFECT, 0 ) );
			_LoadEffect( string.Format( CURTAIN_ROT_EFFECT, 1 ) );

			_LoadEffect( WHITEOUT_EFFECT );

			_LoadEffect( string.Format( IMPACT_EFFECT, 0 ) );
			_LoadEffect( string.Format( IMPACT_EFFECT, 1 ) );

			_LoadEffect( string.Format( FOG_EFFECT, 0 ) );
			_LoadEffect( string.Format( FOG_EFFECT, 1 ) );

			_LoadEffect( string.Format( CHARACTER_LIGHT_EFFECT, 0 ) );
			_LoadEffect( string.Format( CHARACTER_LIGHT_EFFECT, 1 ) );

			_LoadEffect( DALNOMEX_EFFECT );
			// All loads start before any waiting, and the loop then yields one frame at a time
			// while each loader in turn is still loading.
			yield return 0;
			foreach( var loader in _effectLoaders )
			{
				while( loader.IsLoading )
				{
					yield return 0;
				}
			}

			yield return 0;
			// Runs after every loader finishes, so only successful loads are registered; curtain
			// effects are left out and later played from their prefabs.
			_PrepareEffects();
			yield return 0;
		}

		private void _PrepareEffects()
		{
			PrepareEffect( WHITEOUT_EFFECT );
			PrepareEffect( string.Format( IMPACT_EFFECT, 0 ) );
			PrepareEffect( string.Format( IMPACT_EFFECT, 1 ) );
			PrepareEffect( string.Format( FOG_EFFECT, 0 ) );
			PrepareEffect( string.Format( FOG_EFFECT, 1 ) );
			PrepareEffect( string.Format( CHARACTER_LIGHT_EFFECT, 0 ) );
			PrepareEffect( string.Format( CHARACTER_LIGHT_EFFECT, 1 ) );
			PrepareEffect( DALNOMEX_EFFECT );
		}

		private void PrepareEffect( string effectName )
		{
			GameObject effect_pref = null;
			if( true == _effectPrefs.TryGetValue( effectName, out effect_pref ) )
			{
				// Registers one cached instance under the name so that later Play(name, ...) calls
				// can use it.
				MonoBehaviourExtendSingleton<CachingEffector>.Instance.Prepare( effectName, effect_pref, 1 );
				_prePlays.Add( effectName );
			}
		}

		private void _LoadEffect( string effectName )
		{
			AssetLoader loader = gameObject.AddComponent<AssetLoader>();
			_effectLoaders.Add( loader );
			loader.LoadMainAsset<GameObject>( effectName, ( isSuccess, mainAsset ) =>
			{
				if( isSuccess == false )
				{
					Debug.LogErrorFormat( "Effect load Fail. {0}", effectName );
					return;
				}

				_effectPrefs.Add( effectName, mainAsset );
			} );
		}

		/// <summary>
		/// カーテンエフェクト作成
		/// </summary>
		public IEnumerator StickCurtainEffect( GameObject curtainObj, bool rarity )
		{
			// rarity true selects variant 1 and false selects variant 0.
			var effectName = string.Format( CURTAIN_EFFECT, rarity ? 1 : 0 );

			var effect = MonoBehaviourExtendSingleton<CachingEffector>.Instance.Play( _effectPrefs[effectName], new CachingEffect.PlayArgs { targetBone = curtainObj } );
			// The count rises after Play and falls once the effect reports IsInitialized.
			_loadingCount++;
			yield return new WaitUntil( () =>
			{
				return effect.IsInitialized;
			} );

			_loadingCount--;
		}

		/// <summary>
		/// カーテン回転エフェクト作成
		/// </summary>
		public IEnumerator StickCurtainRotEffect( GameObject curtainObj, bool rarity )
		{
			var rotEffectName = string.Format( CURTAIN_ROT_EFFECT, rarity ? 1 : 0 );

			var rotEffect = MonoBehaviourExtendSingleton<CachingEffector>.Instance.Play( _effectPrefs[rotEffectName], new CachingEffect.PlayArgs { targetBone = curtainObj } );
			_loadingCount++;
			yield return new WaitUntil( () =>
			{
				return rotEffect.IsInitialized;
			} );

			_loadingCount--;
		}

		public IEnumerator PrePlayEffect()
		{
			var createEffects = new List<CachingEffect>();
			foreach( var effetName in _prePlays )
			{
				// Plays each registered name with default arguments.
				var effect = MonoBehaviourExtendSingleton<CachingEffector>.Instance.Play( effetName, new CachingEffect.PlayArgs() );
				createEffects.Add( effect );
			}

			foreach( var effect in createEffects )
			{
				// Waits for every started effect to initialize, then one more frame, and only then
				// stops them all.
				yield return new WaitUntil( () =>
				{
					return effect.IsInitialized;
				} );

			}
			yield return 0;
			foreach( var effect in createEffects )
			{
				effect.Stop( true );
			}

		}

		/// <summary>
		/// エフェクト（キャラクターライト・メロ）を停止
		/// </summary>
		public void StopEffects()
		{
			// Stops only the character light and _dalnomex effects; the fog keeps playing until
			// PlayFogEffect replaces it.
			if( _charaLight != null )
			{
				_charaLight.Stop( true );
			}

			if( _dalnomex != null )
			{
				_dalnomex.Stop( true );
			}

			MonoBehaviourExtendSingleton<CachingEffector>.Instance.RefreshPlayingList();
		}

		/// <summary>
		/// ホワイトアウトエフェクト作成
		/// </summary>
		public void StickWhiteOutEffect()
		{
			MonoBehaviourExtendSingleton<CachingEffector>.Instance.Play( WHITEOUT_EFFECT, new CachingEffect.PlayArgs { localPosition = WHITEOUT_POSITION, localRotation = EFFECT_ROTATION } );
		}

		/// <summary>
		/// インパクトエフェクト作成
		/// </summary>
		public void PlayImpactEffect( CharacterModelController character )
		{
			var position = IMPACT_POSITION;
			if( character != null )
			{
				// The offset is added to the hips world position; without a character, the offset
				// alone is used as the position.
				position += character.GetHumanBoneTransform( HumanBodyBones.Hips ).position;
			}
			MonoBehaviourExtendSingleton<CachingEffector>.Instance.Play( string.Format( IMPACT_EFFECT, 0 ), new CachingEffect.PlayArgs { localPosition = position, localRotation = EFFECT_ROTATION } );
			SoundManager.PlaySE( DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.GACHA04 );
		}

		/// <summary>
		/// Sequence: after 0.3 s a small impact plays at the hips with GACHA02, then 0.8 s later
		/// one plays at the chest, raised by CHEST_DELTA, with GACHA03; character must be non-null.
		/// </summary>
		public IEnumerator StandByCharacterPartsImpact( CharacterModelController character )
		{
			yield return new WaitForSeconds( PARTS_IMPACT_WAIT_TIME_LIST[0] );

			var position = character.GetHumanBoneTransform( HumanBodyBones.Hips ).position;
			this._PlayCharacterPartsImpact( position );

			SoundManager.PlaySE( DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.GACHA02 );

			yield return new WaitForSeconds( PARTS_IMPACT_WAIT_TIME_LIST[1] );

			position = character.GetHumanBoneTransform( HumanBodyBones.Chest ).position;
			position += CHEST_DELTA;
			this._PlayCharacterPartsImpact( position );

			SoundManager.PlaySE( DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.GACHA03 );
		}

		private void _PlayCharacterPartsImpact( Vector3 position )
		{
			MonoBehaviourExtendSingleton<CachingEffector>.Instance.Play( string.Format( IMPACT_EFFECT, 0 ), new CachingEffect.PlayArgs { localPosition = position, localRotation = EFFECT_ROTATION, scale = PARTS_IMPACT_SCALE } );
		}

		public void PlayCardImpact( GameObject card )
		{
			// Uses the same variant and local position as PlayDalnomexImpact, but at scale 1.5
			// instead of 0.3, attached to the card.
			MonoBehaviourExtendSingleton<CachingEffector>.Instance.Play( string.Format( IMPACT_EFFECT, 1 ), new CachingEffect.PlayArgs { targetBone = card, localPosition = CARD_IMPACT_POSITION, localRotation = EFFECT_ROTATION, scale = CARD_IMPACT_SCALE, scaleMode = EffectDefine.ScaleMode.IGNORE_PARENT_SCALE } );
		}

		public void PlayDalnomexImpact( GameObject dalnomex )
		{
			MonoBehaviourExtendSingleton<CachingEffector>.Instance.Play( string.Format( IMPACT_EFFECT, 1 ), new CachingEffect.PlayArgs { targetBone = dalnomex, localPosition = CARD_IMPACT_POSITION, localRotation = EFFECT_ROTATION, scale = DALNOMEX_IMPACT_SCALE, scaleMode = EffectDefine.ScaleMode.IGNORE_PARENT_SCALE } );
			SoundManager.PlaySE( DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.GACHA99 );
		}

		/// <summary>
		/// キャラクターエフェクト
		/// </summary>
		public void PlayCharacterLight( bool rarity, CharacterModelController character )
		{
			string effecctName = string.Format( CHARACTER_LIGHT_EFFECT, rarity ? 1 : 0 );
			var position = CHARACTER_LIGHT_POSITION;
			if( character != null )
			{
				position += character.GetHumanBoneTransform( HumanBodyBones.Hips ).position;
			}
			// The handle is kept for StopEffects, and a later call overwrites it.
			_charaLight = MonoBehaviourExtendSingleton<CachingEffector>.Instance.Play( effecctName, new CachingEffect.PlayArgs { localPosition = position, localRotation = EFFECT_ROTATION } );
		}

		public void PlayDalnomexEffect( CharacterModelController character )
		{
			// Runs on this component, so disabling or destroying it cancels the pending dalnomex
			// effect.
			StartCoroutine( _StandByDalnomexEffect( character ) );
		}

		private IEnumerator _StandByDalnomexEffect( CharacterModelController character )
		{
			// After 3 s the effect is skipped if the display is no longer active or the character
			// is gone; otherwise it is attached to the hips bone.
			yield return new WaitForSeconds( DALNOMEX_EFFECT_WAIT_TIME );
			if( _display.IsDisplayActive() == false || character == null )
			{
				yield break;
			}
			_dalnomex = MonoBehaviourExtendSingleton<CachingEffector>.Instance.Play( DALNOMEX_EFFECT, new CachingEffect.PlayArgs { targetBone = character.GetHumanBoneTransform( HumanBodyBones.Hips ).gameObject, localRotation = EFFECT_ROTATION } );
		}


		/// <summary>
		/// フォグエフェクト
		/// </summary>
		public void PlayFogEffect( bool multiple )
		{
			// Stops any earlier fog first, so only one fog from this controller plays at a time.
			if( _fog != null )
			{
				_fog.Stop( true );
				MonoBehaviourExtendSingleton<CachingEffector>.Instance.RefreshPlayingList();
			}

			var position = FOG_POSITION;
			var rotation = EFFECT_ROTATION;
			var scale = FOG_SCALE;
			if( multiple )
			{
				position = MULTIPLE_FOG_POSITION;
				scale = MULTIPLE_FOG_SCALE;
				rotation = MULTIPLE_FOG_ROTATION;
			}

			_fog = MonoBehaviourExtendSingleton<CachingEffector>.Instance.Play( string.Format( FOG_EFFECT, multiple ? 1 : 0 ), new CachingEffect.PlayArgs { localPosition = position, localRotation = rotation, scale = scale } );
		}

		/// <summary>
		/// エフェクトの読み込み完了を待機
		/// </summary>
		public IEnumerator WaitLoading()
		{
			while( _loadingCount > 0 )
			{
				yield return 0;
			}
		}
		#endregion
	}
}
