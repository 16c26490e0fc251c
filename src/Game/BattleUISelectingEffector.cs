/*
 * Shows a selection effect on one battle character, tints it with a looping color sequence and
 * plays a selection sound. ShowSelection hides any current effect, records the target, starts
 * loading the sound if no clip is held yet, and requests a scaled effect. Its callback stops the
 * effect if HideSelection ran during loading or the target changed, and otherwise keeps it and
 * starts the ally or enemy color set. HideSelection and OnDestroy stop the effect and kill the
 * color sequence.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TalsaRa;
using DG.Tweening;

namespace Game
{
	public class BattleUISelectingEffector : MonoBehaviourExtend
	{
		[Serializable]
		private class ColorAnimation
		{
			public Color fromColor = Color.black;
			public Color toColor = Color.white;
			public float duration = 1f;
			public Ease ease = Ease.OutQuad;
		}

		[SerializeField, Header("プレイヤーキャラ")] private ColorAnimation[] _allyEffectColorAnimations = {
			new ColorAnimation { fromColor = Color.white, toColor = Color.blue },
			new ColorAnimation { fromColor = Color.blue, toColor = Color.white },
		};
		[SerializeField, Header("敵キャラ")] private ColorAnimation[] _enemyEffectColorAnimations = {
			new ColorAnimation { fromColor = Color.yellow, toColor = Color.red },
			new ColorAnimation { fromColor = Color.red, toColor = Color.yellow },
		};

		BattleCharacterInfo _selectingCharacter = null;
		CachingEffect _selectingEffect = null;
		/// <summary>
		/// Set by ShowSelection and cleared by HideSelection, so an effect that finishes loading
		/// after a hide is stopped in its callback.
		/// </summary>
		bool _playRequested = false;
		AssetLoader _selectingSeLoader = null;
		AudioClip _selectingSeClip = null;

		Sequence _effectColorTween = null;

		void OnDestroy()
		{
			if( _selectingSeLoader != null )
			{
				GameObject.Destroy( _selectingSeLoader );
			}
			_selectingSeLoader = null;

			if( _selectingEffect != null )
			{
				_selectingEffect.Stop( true );
			}
			_selectingEffect = null;
			_selectingCharacter = null;
			_selectingSeClip = null;

			if( _effectColorTween != null )
			{
				_effectColorTween.Kill();
				_effectColorTween = null;
			}
		}

		public void ShowSelection( BattleCharacterInfo selecting )
		{
			if( _selectingEffect != null )
			{
				HideSelection();
			}

			_selectingCharacter = selecting;

			// A null target only records null; an effect still loading for an earlier target is
			// then stopped in its callback, because that target no longer matches.
			if( selecting == null )
			{
				return;
			}
			_playRequested = true;
			// The clip is loaded once and kept for later selections. If it has not arrived when
			// the effect is ready, that selection plays no sound.
			if( _selectingSeClip == null ) 
			{
				if( _selectingSeLoader != null )
				{
					GameObject.Destroy( _selectingSeLoader );
				}
				_selectingSeLoader = null;
				BattleUtility.LoadSE( this, DalnomexResourceDefine.SE.Battle.SELECTED, delegate( Tuple<string, AssetLoader, AudioClip> loaded ) {
					_selectingSeLoader = loaded.Item2;
					_selectingSeClip = loaded.Item3;
				} );
			}

			BattleUtility.PlayScaledEffect( selecting, DalnomexResourceDefine.Effect.Battle.SELECTED, delegate(bool isSuccess, CachingEffect effect ) {
				if( !isSuccess ) { return; }

				if( !_playRequested )
				{
					// ロード中にリクエストが切れたので再生後すぐ止める
					effect.Stop( true );
					return;
				}

				// Guards against a selection changing while the effect loads: only the effect for
				// the latest recorded target is kept.
				if( !selecting.Equals( _selectingCharacter ) )
				{
					// ロード中に別の対象になったものなので再生後すぐ止める
					effect.Stop( true );
					return;
				}

				_selectingEffect = effect;

				// Player characters get the ally colors, all others the enemy colors.
				var characterColorAnimation = _selectingCharacter.isUser ? _allyEffectColorAnimations : _enemyEffectColorAnimations;
				_PlayColorAnimation( _selectingEffect, characterColorAnimation );

				if( _selectingSeClip != null )
				{
					SoundManager.PlaySE( _selectingSeClip );
				}
			}, 1f );
		}

		public void HideSelection()
		{
			_playRequested = false;

			if( _selectingEffect != null )
			{
				_selectingEffect.Stop( true );
			}

			if( _effectColorTween != null )
			{
				_effectColorTween.Kill( true );
				_effectColorTween = null;
			}
		}

		void _PlayColorAnimation( CachingEffect effect, ColorAnimation[] colorAnimations )
		{
			if( _effectColorTween != null )
			{
				_effectColorTween.Kill( true );
				_effectColorTween = null;
			}

			if( effect == null || colorAnimations.IsNullOrEmpty() )
			{
				return;
			}

			// The entity list is copied once here and shared by every step of the sequence.
			var bishamonList = new List<BishamonEffect>( effect.BishamonEntities );

			var hasTween = false;
			_effectColorTween = DOTween.Sequence();
			// Loops forever, running the steps in array order; with the default ally set that is
			// white to blue then blue to white, one second each, a two second cycle.
			_effectColorTween.SetLoops( -1 );
			_effectColorTween.OnComplete( () => _effectColorTween = null );

			foreach( var colorAnimation in colorAnimations )
			{
				var tween = _CreateTween( bishamonList, colorAnimation );
				if( tween != null )
				{
					hasTween = true;
					_effectColorTween.Append( tween );
				}
			}

			// When every entry is null or has zero duration, the sequence is left unplayed and the
			// field is cleared.
			if( !hasTween )
			{
				_effectColorTween = null;
				return;
			}

			_effectColorTween.Play();
		}

		Tween _CreateTween( List<BishamonEffect> bishamonList, ColorAnimation colorAnimation )
		{
			// Zero-duration entries add no step, so a set made only of them plays nothing.
			if( colorAnimation == null || BattleDefine.IsZeroFrame( colorAnimation.duration ) )
			{
				return null;
			}

			return
				DOTween
				.To(
					() => colorAnimation.fromColor,
					c =>
					{
						// Each tweened color is written as a Vector4 color scale to every entity
						// of the effect.
						var cv = new Vector4( c.r, c.g, c.b, c.a );
						for( int i = 0; i < bishamonList.Count; ++i )
						{
							bishamonList[i].ColorScale = cv;
						}
					},
					colorAnimation.toColor,
					colorAnimation.duration
				)
				.SetEase( colorAnimation.ease );
		}

		[ContextMenu( "PlayAlly" )]
		void _SamplePlayAlly()
		{
			if( _selectingEffect == null )
			{
				return;
			}
			_selectingEffect.Replay();
			_PlayColorAnimation( _selectingEffect, _allyEffectColorAnimations );
		}

		[ContextMenu( "PlayEnemy" )]
		void _SamplePlayEnemy()
		{
			if( _selectingEffect == null )
			{
				return;
			}
			_selectingEffect.Replay();
			_PlayColorAnimation( _selectingEffect, _enemyEffectColorAnimations );
		}
	} // end of class BattleUISelectingEffector

} // end of namespace Game
