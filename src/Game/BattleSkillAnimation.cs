/*
 * Plays a skill's camera-driven cut-in animation for one acting character and its targets. Play
 * resets everything through Stop, stores the skill, targets and callbacks, and starts
 * ExecuteSkillAnimation unless skip mode is set. That coroutine loads the skill motion while it
 * prepares the actor model, which for special skills can mean a swapped dress model and a light
 * effect. It then checks the motion and its camera track, hooks the model's fxMotion events to
 * OnDamage and OnMovieCut, and stages the scene. Staging is normal, or big-boss when the actor is
 * a big boss. It then plays the motion, waits for its length and finally calls Stop. Stop is the
 * shared teardown: it restores the basic background, stops the coroutine, unhooks the fx callbacks
 * and shows the targeting UI again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using TalsaRa;
using TalsaRa.InvokeExtension;
using UnityEngine;
using Game.AttachEffect;

namespace Game
{
	public class BattleSkillAnimation : MonoBehaviour
	{
		public bool isArena
		{ get; set; }
		
		/// <summary>
		/// True from Play until Stop; it is never set in skip mode.
		/// </summary>
		public bool isPlay
		{ get; private set; }
		
		private BattleCharacterSkillInfo _skill = null;
		public MotionDefine motion
		{ get; private set; }
		private List<AttachEffectTempResult>	_targets		= null;
		private bool							_skipMode		= false;
		private Coroutine						_coroutine		= null;
		private CharacterModelController		_lastPlayedModel	= null;
		
		private Action _onDamage = null;
		private Action _onAttack = null;

		/// <summary>
		/// Used only by big-boss staging, to keep every character that was alive before the skill
		/// active; Stop clears it.
		/// </summary>
		private List<BattleCharacterInfo>	_beforeAlives	= null;// スキル発動前に存在している味方、敵配列
		
		
		
		
		/// <summary>
		/// False while no motion is loaded, so Play clears motion first to make this read false
		/// during a reset.
		/// </summary>
		public bool isNonCameraMotion
		{
			get
			{
				return motion != null && motion.GetAnimationData( MotionDefine.AnimationType.CAMERA ) == null;
			}
		}
		/// <summary>
		/// Set only after the motion has started and the staging, flip and background switch are
		/// done, so early exits leave it false.
		/// </summary>
		public bool isPlayed
		{
			get;
			private set;
		}

		
		
		public void Play( BattleCharacterSkillInfo skill, List<BattleCharacterInfo> beforeAlives, IEnumerable<AttachEffectTempResult> targets, bool skipMode=false, Action onDamage=null, Action onAttack = null )
		{
			// Stop runs before the new state is stored, which tears down any animation still in
			// progress.
			motion	= null;
			this.Stop();
			
			_skipMode		= skipMode;
			this.isPlayed	= false;
			_beforeAlives	= beforeAlives;
			
			if( _skipMode == true )
			{
				// Skip mode keeps only _beforeAlives and isPlayed=false; the skill, targets and
				// callbacks are not stored and nothing plays.
				return;
			}
			
			this.isPlay			= true;
			_skill				= skill;
			// Copied into a new list because normal staging sorts _targets in place.
			_targets			= new List<AttachEffectTempResult>( targets );
			_onDamage			= onDamage;
			_onAttack			= onAttack;
			
			_coroutine = Utility.StartCoroutineIfExist(this, ExecuteSkillAnimation());
		}
		
		public void Stop()
		{
			// The immediate path defers the background switch through DelayCaller, so the basic
			// stage returns a short time after Stop returns.
			this.SwitchBasicBG(true);
			
			if( _coroutine != null )
			{
				StopCoroutine( _coroutine );
				_coroutine = null;
			}
			_onDamage = null;
			
			this.isPlay = false;
			
			_beforeAlives = null;
			

			// Unhooks every fx callback so that later events from the last model cannot reach this
			// instance after teardown.
			if (_lastPlayedModel != null)
			{
				if (_lastPlayedModel.fxMotion != null)
				{
					_lastPlayedModel.fxMotion.onDamage = null;
					_lastPlayedModel.fxMotion.onAttack = null;
					_lastPlayedModel.fxMotion.onMovieCut = null;
					_lastPlayedModel.fxMotion.Collaborators = null;
					
					_lastPlayedModel.fxMotion.StopAll();
				}
				
				// Only the model with index 5 is also hidden, set back to its LOD mesh and paused
				// here.
				if ( _lastPlayedModel.modelIndex == 5 )
				{
					_lastPlayedModel.SetModelActive( false );
					_lastPlayedModel.SwitchMesh( CharacterPartsMeshType.LOD );
					_lastPlayedModel.PauseMotion();
				}
			}
			
			_lastPlayedModel = null;
			_skill	= null;
			
			BattleUIManager.Instance.StopShake3DTexture();
			BattleUIManager.Instance.Targeting.SetVisible(true);
		}
		
		private void SwitchBasicBG( bool immediate )
		{
			if( BattleManager.Instance.stage == null ) return;
			
			// The non-immediate path switches at once, with no delay.
			if( immediate )
			{
				// ChangeBGImmediate が１フレーム遅れるので、
				// 0.06666667f 秒待ってから呼ぶのは意図的です
				DelayCaller.DelayCall(0.06666667f, () => {
					BattleManager.Instance.stage.SwitchOverToBasicStage(true);
				});
			}
			else
				BattleManager.Instance.stage.SwitchOverToBasicStage( false );
		}
		
		private void SwitchSpecialBG( bool immediate )
		{
			if( BattleManager.Instance.stage == null ) return;
			
			BattleManager.Instance.stage.SwitchOverToSpecialStage( immediate );
		}
		
		private void OnDamage()
		{
			Debug.Log("OnDamage");

			foreach (AttachEffectTempResult ret in _targets)
			{
				// Staging left each target paused on a damage pose, and the damage event resumes
				// it.
				BattleCharacterModelManager.Instance.ResumeMotion( ret.baseTargetCharacter );
				
				// A non-attribute cut rank wins. Otherwise the highest attribute rank is used,
				// with Item1 taking the place of the null key and Item2 as the rank, and a rank of
				// 0 plays nothing.
				if (ret.noneAttributeImpregnableRank > 0) {
					BattleUtility.PlayScaledEffect(ret.baseTargetCharacter, DalnomexResourceDefine.Effect.Battle.GetDamageCutEffect(null, ret.noneAttributeImpregnableRank));
					BattleUtility.PlaySE(this, DalnomexResourceDefine.SE.Battle.GetDamageCutSeId(ret.noneAttributeImpregnableRank));
				} else if (ret.impregnableRanks != null && ret.impregnableRanks.Count > 0) {
					var maxImpRet = ret.maxAttributeImpregrableRank;
					if (maxImpRet.Item2 > 0) {
						BattleUtility.PlayScaledEffect(ret.baseTargetCharacter, DalnomexResourceDefine.Effect.Battle.GetDamageCutEffect(maxImpRet.Item1, maxImpRet.Item2));
						BattleUtility.PlaySE(this, DalnomexResourceDefine.SE.Battle.GetDamageCutSeId(maxImpRet.Item2));
					}
				}
			}

			if( _onDamage != null )
			{
				_onDamage();
			}
		}
		private void OnMovieCut()
		{
			// Called from the actor's fx movie-cut event. The cut happens only when the actor, or
			// any runner or target among the results, is a big boss or big boss child.
			if( _skill == null || _skill.character == null || _targets == null ) return;

			bool isCut = ( _skill.character.isBigBoss || _skill.character.isBigBossChild );
			if (isCut == false)
			{
				// 巨獣、巨獣子がターゲットになっていたらムービーカットする
				isCut = _targets.Exists( (ret) => {return ret.baseRunCharacter.isBigBoss || ret.baseRunCharacter.isBigBossChild || 
								  						ret.baseTargetCharacter.isBigBoss || ret.baseTargetCharacter.isBigBossChild; } );
			}
			if( ! isCut ) return;
			Debug.Log("OnMovieCut");

			// A 0.3 s screenshot fade covers the jump. Stop then also halts ExecuteSkillAnimation,
			// so its remaining wait and the delayed motion release are skipped.
			BattleUIManager.Instance.ShowScreenshotAndFadeOut( 0.3f );
			
			if( _lastPlayedModel != null )
			{
				_lastPlayedModel.fxMotion.StopAll();
			}
			
			this.Stop();
		}
		
		
		
		private IEnumerator ExecuteSkillAnimation()
		{
			// スキルのモーションとそれに伴うエフェクト・SE、アセットバンドルをロード
			// キャッシュに存在していなければロード、存在していたらその場で返す
			var motionLoading = BattleResourceManager.Instance.LoadSkillMotion( _skill, (MotionDefine define) => {
				motion = define;
				BattleUtility.PrepareMotionEffects(motion);
			});
			
			CharacterModelController actorController		= null;
			yield return Utility.StartCoroutineIfExist( this, _SetupOriginalDressModel(_skill, delegate(CharacterModelController modelController)
			{
				actorController = modelController;
			}
			));

			yield return motionLoading;

			// モーションが存在しない場合は終了
			if( motion == null )
			{
				if( _skill != null )
				{
					Debug.LogErrorFormat("MotionDefine is not loaded. skillId:{0}, motionId:{1}", _skill.skillId, _skill.resourceId );
				}
				this.Stop();
				yield break;
			}
			
			// カメラキーフレームが 存在しない場合は終了
			if( motion.GetAnimationData( MotionDefine.AnimationType.CAMERA ) == null )
			{
				Debug.LogWarning("カメラモーションが存在しない " + motion.name );
				this.Stop();
				yield break;
			}
			
			// Callbacks are bound before PlayMotion so that events fired early in the motion
			// already reach OnDamage and OnMovieCut.
			if (actorController != null)
			{
				if (actorController.fxMotion != null)
				{
					actorController.fxMotion.onDamage = OnDamage;
					actorController.fxMotion.onAttack = _onAttack;
					actorController.fxMotion.onMovieCut = OnMovieCut;
					actorController.fxMotion.Collaborators = BattleUtility.GetAnimationCollaboratorFXs( _skill.character, _targets );
				}
				_lastPlayedModel = actorController;
			}
			
			// Big-boss actors use the fixed idle camera staging; all others use positioned ally or
			// enemy staging.
			if ( _skill.character.isBigBoss )
			{
				this._SetupStagingBigBoss( actorController, motion );
			}
			else
			{
				this._SetupStagingNormal( actorController, motion );
			}

			if ( ! BattleCharacterModelManager.Instance.PlayMotion( motion, actorController, 0.0f ) )
			{
				this.Stop();
				yield break;
			}
			if ( _skill.character.isBigBoss ) 
			{
				// Set after PlayMotion has started, and only for big-boss actors.
				GameCameraController.Instance.baseScale = 1.0f;
			}

			// In arena mode, a non-user actor's 3D render texture is mirrored horizontally.
			if ( isArena && !_skill.character.isUser )
			{
				BattleUIManager.Instance.Flip3DTexture(UIBasicSprite.Flip.Horizontally);
			}
			
			if ( BattleDefine.IsSpecialSkillMotion(motion, _skill.character.isBigBoss) )
			{
				this.SwitchSpecialBG(false);
			}
			
			
			isPlayed = true;
			
			// ネットワークの時差を考慮してモーションの時間より若干短いタイミングで終了させます。
			if( motion.length > 0 )
			{
				// Example: a 2.0 s motion waits 1.9666667 s; a length of 0 or less skips the wait
				// and stops at once.
				yield return new WaitForSeconds( motion.length - 0.033333335f );
			}
			
			// Captured locally because Stop sets _skill to null before the 0.5 s delayed release
			// runs.
			var finishedSkill = _skill;
			DelayCaller.DelayCall(0.5f, () => BattleResourceManager.Instance.ReleaseSkillMotion( finishedSkill ));
			
			this.Stop();
		}
		


		private IEnumerator _SetupOriginalDressModel(BattleCharacterSkillInfo skill, Action<CharacterModelController> onComplete)
		{
			// Every path calls onComplete exactly once: with null for a missing skill or
			// character, with the current model for a non-special skill, and otherwise at the end.
			if (skill == null)
			{
				onComplete.InvokeSafe(null);
				yield break;
			}
			
			BattleCharacterInfo character = skill.character;
			
			if (character == null)
			{
				Debug.LogError("character == null");
				onComplete.InvokeSafe(null);
				yield break;
			}

			// 絆スキルかチェック
			if (!BattleDefine.IsSpecialSkillMotion(skill.resourceId, character.isBigBoss))
			{
				onComplete.InvokeSafe(BattleUtility.GetModel(character));
				yield break;
			}
			
			// ライトの演出のエフェクトをロード
			var assetBundleName = BattleUtility.GetEffectAssetBundleName(DalnomexResourceDefine.Effect.Battle.CHANGE_LIGHT);
			var existEffectDefine = false;
			var waitForPrepareEffect = true;
			// The effect preparation, the optional special-model load and the SE load all start
			// before any waiting, so they run in parallel.
			CachingAssetBundleEffector.Instance.PrepareByEffectDefineId(assetBundleName, DalnomexResourceDefine.Effect.Battle.CHANGE_LIGHT, (isSuccess) => {
				waitForPrepareEffect = false;
				existEffectDefine = isSuccess;
			});

			// スペシャルスキルに対応した衣装のスキンに読み込む
			Coroutine specialModelLoading = null;
			if (BattleUtility.IsModifiedDress(character))
			{
				specialModelLoading = Utility.StartCoroutineIfExist( this, _SetupSpecialModel(character) );
			}

			bool waitForCheckPrepareSE = true;
			Tuple<string, AssetLoader, AudioClip> changeLightSE = default(Tuple<string, AssetLoader, AudioClip>);
			BattleUtility.LoadSE(this, DalnomexResourceDefine.SE.Battle.CHANGE_LIGHT, (see) => {
				changeLightSE = see;
				waitForCheckPrepareSE = false;
			});
			// Waits for the SE load first and the effect preparation second; the special-model
			// load is awaited later.
			yield return new WaitWhile(() => waitForCheckPrepareSE);
			
			yield return new WaitWhile(() => waitForPrepareEffect);
			
			CharacterModelController skillCharacterModel = BattleUtility.GetModel(skill.character);


			if (specialModelLoading != null)
			{
				yield return specialModelLoading;
				// Falls back to the current model if no model exists at the special index after
				// loading.
				if ( CharacterManager.Instance.GetCharacterModel(skill.character.specialModelPartsInfo.modelIndex) != null )
				{
					skillCharacterModel = CharacterManager.Instance.GetCharacterModel(skill.character.specialModelPartsInfo.modelIndex);
				}
			}


			// ライトの演出のエフェクトを再生する
			if ( existEffectDefine )
			{				
				EffectDefine effectDefine = CachingAssetBundleEffector.Instance.GetLoadedDefine(DalnomexResourceDefine.Effect.Battle.CHANGE_LIGHT);
				// The light effect plays on the model the character currently uses, not on the
				// special model chosen above.
				var currentCharacterModel = BattleUtility.GetModel(skill.character);
				if( currentCharacterModel != null )
				{
					var playArgs = CachingEffectorHelper.CreatePlayArgsFrom( effectDefine, currentCharacterModel, true );
					var waitForPlayEffect = true;
					CachingAssetBundleEffector.Instance.PlayEffectByEffectDefineId(assetBundleName, DalnomexResourceDefine.Effect.Battle.CHANGE_LIGHT, playArgs, (effect) => {
						waitForPlayEffect = false;
					});
					yield return new WaitWhile(() => waitForPlayEffect);
				}
				BattleUtility.PlaySE(changeLightSE, true);
				// A fixed 0.45 s pause after the light effect and SE, before the actor model is
				// handed back.
				yield return new WaitForSeconds(0.45f);
			}
			else
			{
				if (changeLightSE.Item2 != null)
				{
					// When the effect is missing, the loaded SE's loader is destroyed instead of
					// being played.
					Destroy(changeLightSE.Item2);
				}
			}

			onComplete.InvokeSafe(skillCharacterModel);
		}

		private IEnumerator _SetupSpecialModel( BattleCharacterInfo character )
		{
			var waitForUpdateModel = true;
			// Caller waits on this coroutine until the UpdateModel callback fires; its success
			// flag and model are ignored.
			BattleCharacterModelManager.Instance.UpdateModel(character.specialModelPartsInfo.modelIndex, character.specialModelPartsInfo, character.height, character.isUser, (isSuccess, model) => {
				waitForUpdateModel = false;
			});
			BattleCharacterModelManager.Instance.ClearLastPlayMotionLog(character.specialModelPartsInfo.modelIndex);
			BattleCharacterModelManager.Instance.ResumeMotion(character.specialModelPartsInfo.modelIndex);
			
			//演出の後にモデルが消えるのでスキル終了時に表示させる位置に移動
			CharacterManager.Instance.SetCharacterPosition(character.specialModelPartsInfo.modelIndex, Vector3.one * 10000);
			yield return new WaitWhile(() => waitForUpdateModel);
		}

		//player enemy shadow と呼ばれる通常ユニット用のシーン演出のセットアップ
		private void _SetupStagingNormal( CharacterModelController actorModel, MotionDefine motion )
		{
			if ( actorModel == null || motion == null )
			{
				return;
			}
			
			Vector3		playerBasePosi		= BattleDefine.ALLY_SKILL_BASE_POSITION;
			Quaternion	playerBaseAngle		= Quaternion.identity;
			Vector3		characterBasePosi	= BattleDefine.ALLY_SKILL_BASE_POSITION;
			Quaternion	characterBaseAngle	= Quaternion.identity;
			Quaternion	charEleRotation		= Quaternion.Euler(0.0f,180.0f,0.0f);
			// For an enemy actor, the enemy base position and the 180° turn move to the actor and
			// camera base, and targets face identity instead.
			if ( !_skill.character.isUser )
			{
				playerBasePosi		= BattleDefine.ENEMY_SKILL_BASE_POSITION;
				playerBaseAngle		= charEleRotation;
				characterBasePosi	= playerBasePosi;
				characterBaseAngle	= playerBaseAngle;
				charEleRotation		= Quaternion.identity;
			}
			
			// 攻撃キャラクタの位置をスキルを使用する時のスキル実行時の位置にする
			CharacterManager.Instance.SetCharacterTransform( actorModel.modelIndex, characterBasePosi, characterBaseAngle );
			actorModel.SwitchMesh( CharacterPartsMeshType.ORIGINAL );
			actorModel.SetModelScale( Vector3.one );
			
			// スキルカメラ演出時は モデル座標、カメラベース座標、モデル向き、カメラベース向き、カメラレンズのズーム値が
			// 毎回、確実に初期化されていない可能性があるので、明示的に初期化して良いのは攻撃モーション開始時のみ.
			GameCameraController.Instance.basePosition		= playerBasePosi;
			GameCameraController.Instance.baseRotation		= playerBaseAngle;
			GameCameraController.Instance.lookAtWeight		= 0.0f;
			GameCameraController.Instance.customFovWeight	= 0.0f;
			
			
			if ( _skill.target == GameEnum.BattleTargetGroup.ENEMY && !BattleDefine.IsNonWeaponMotion( motion.name ) )
			{
				List<int> activeModelIndexList = new List<int>();
				activeModelIndexList.Add( actorModel.modelIndex );
				// Sorted by character index so that target placement is stable. Targets are spaced
				// one unit apart and centred on the base position: 3 targets get x offsets -1, 0,
				// 1, and 2 targets get -0.5 and 0.5.
				_targets.Sort( delegate( AttachEffectTempResult t0, AttachEffectTempResult t1 ) { return t0.baseTargetCharacter.index - t1.baseTargetCharacter.index; } );
                for (int i = 0; i < _targets.Count; i++)
                {
					BattleCharacterInfo target = _targets[ i ].baseTargetCharacter;
					BattleUtility.SetupDefaultTransformAndMesh( target );
					BattleCharacterModelManager.Instance.SetCharacterTransform( target, new Vector3( i - ( _targets.Count - 1 ) * 0.5f, 0, 0 ) + characterBasePosi, charEleRotation );
					activeModelIndexList.Add ( target.modelIndex );
                }
				
				// Only the actor and its targets stay active; everyone else is turned off for the
				// cut-in.
				CharacterManager.Instance.SetCharacterActiveList( activeModelIndexList.ToArray() );
				
				
				// A special (finish) motion on a big-boss target uses the SP damage motion, or
				// DOWN_SP when the boss is in DOWN mode. Every other target gets DAMAGE_FULL.
				bool isFinish = BattleDefine.IsSpecialSkillMotion( motion, false );

				for ( int i=0; i<_targets.Count; i++ )
				{
					BattleCharacterInfo target = _targets[ i ].baseTargetCharacter;
					
					BattleResourceManager.CharacterMotionType damageMotion = BattleResourceManager.CharacterMotionType.DAMAGE_FULL;
					
					if( isFinish && target.isBigBoss )
					{
						damageMotion = target.bigBossModeInfo.mode == BigBossMode.DOWN ? BattleResourceManager.CharacterMotionType.DAMAGE_DOWN_SP : BattleResourceManager.CharacterMotionType.DAMAGE_SP;
					}
					
					BattleCharacterModelManager.Instance.PlayCharacterMotion( target, damageMotion, 0.0f, 0.0f );
					// Each target is posed at time 0 and paused until OnDamage resumes it.
					BattleCharacterModelManager.Instance.PauseMotion( target );
				}
			}
			else
			{
				// Ally-targeted or non-weapon skills show only the actor.
				CharacterManager.Instance.SetCharacterActiveList( new int[]{ actorModel.modelIndex } );
			}
		}


		//巨獣スキルのシーン演出のセットアップ
		private void _SetupStagingBigBoss( CharacterModelController actorModel, MotionDefine motion )
		{
			if ( actorModel == null || motion == null )
			{
				return;
			}
			
			Vector3		cameraBasePosi		= BattleDefine.GetIdleCameraBasePosition( true );
			Quaternion	cameraBaseAngle		= Quaternion.identity;
			GameCameraController.Instance.basePosition		= cameraBasePosi;
			GameCameraController.Instance.baseRotation		= cameraBaseAngle;
			GameCameraController.Instance.lookAtWeight		= 0.0f;
			GameCameraController.Instance.customFovWeight	= 0.0f;
			
			// The ON_DAMAGE event time from the motion is passed to each target's damage motion,
			// where normal staging passes 0.
			float damageEventTime = BattleCharacterModelManager.Instance.FindEventTime( BattleDefine.MotionEventName.ON_DAMAGE, motion );
			// 先に敵の被ダメモーション
			if ( _skill.target == GameEnum.BattleTargetGroup.ENEMY && !BattleDefine.IsNonWeaponMotion( motion.name ) )
			{
                for (int i = 0; i < _targets.Count; i++)
                {
                    BattleCharacterInfo target = _targets[i].baseTargetCharacter;
					
                    BattleCharacterModelManager.Instance.PlayCharacterMotion( target, BattleResourceManager.CharacterMotionType.DAMAGE, 0.03f, damageEventTime );
                }
			}
			
			
			// パーツ読み込みする都合もあり、他の不要キャラも有効(不可視)にします。
			List<int> activeModelIndexList = new List<int>();
			// 攻撃キャラクタを有効にする
			activeModelIndexList.Add( actorModel.modelIndex );
			// 対象キャラクタが存在している場合
			if ( _targets.Count != 1 || _targets[0].baseTargetCharacter.modelIndex != actorModel.modelIndex )
			{
				if ( _beforeAlives != null )
				{
					// 生存している味方キャラクタ、敵キャラ、巨獣を有効にする
					// キャラクタの数は不定なのでループを使用する
					for( int i = 0; i < _beforeAlives.Count; ++i )
					{
						activeModelIndexList.Add( _beforeAlives[i].modelIndex );
					}
				}
			}
			
			CharacterManager.Instance.SetCharacterActiveList( activeModelIndexList.ToArray() );
			
			BattleUIManager.Instance.GetCharacterPanel().Hide();
			// Stop makes the targeting UI visible again, but it does not re-show the character
			// panel.
			BattleUIManager.Instance.Targeting.SetVisible(false);
		}
	}
}
