/*
 * Shows the battle skill cut-in. Play hides the lazily cloned SkillCutinController and starts
 * _Play. _Play picks a skill category, fills in the face texture, skill icon, name, flip and skin,
 * starts the matching EffectConfig, then waits until the controller's finish callback clears a
 * local flag. The controller copy, both icon thumbnails and the cyber effect array are created on
 * first use and reused on later plays. Each EffectConfig loads its effect prefab and sound clip
 * from asset bundles through AssetLoader components added to this object, caches them, and is
 * disposed in OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.Rendering;
using TalsaRa;
using TalsaRa.InvokeExtension;
using Game.AttachEffect;

namespace Game
{
	/// <summary> スキルカットイン用クラス </summary>
	public class BattleUISkillCutin : MonoBehaviourExtend
	{
		#region Serialize
		/// <summary>
		/// Template only: it is never shown directly, and every access goes through the clone made
		/// by CutinController.
		/// </summary>
		[SerializeField] private SkillCutinController _cutinPrefab = null;
		#endregion

		#region Variables
		private SkillCutinController _cutinControllerCache = null;	// 位置調整に対応できるように、複製プレハブのキャッシュを取る。

		/// <summary>
		/// Created on the first ally or enemy play inside that side's icon container of the
		/// controller copy; later plays only swap the skill icon.
		/// </summary>
		private DalnomexThumbnailController _allySkillIcon = null;
		private DalnomexThumbnailController _enemySkillIcon = null;

		/// <summary>
		/// Filled from the controller copy's children, inactive ones included, on the first
		/// ApplyCyber2D call, then kept as is.
		/// </summary>
		private UICyberEffect[] _cyberEffects = null;

		/// <summary>
		/// Used for ATTACK skills; its effect name is null, so _PrepareEffect reports failure and
		/// only the sound plays.
		/// </summary>
		private readonly EffectConfig _NORMAL_SKILL_EFFECT_CONFIG
				 = new EffectConfig(null, DalnomexResourceDefine.SE.Battle.SKILL_CUTIN);
		/// <summary>
		/// Used for SPECIAL skills and keyed by the actor's main attribute; an attribute missing
		/// here plays no effect or sound.
		/// </summary>
		private readonly Dictionary<GameEnum.Attribute, EffectConfig> _ATTRIBUTE_SKILL_EFFECT_CONFIGS
				 = new Dictionary<GameEnum.Attribute, EffectConfig>()
				 {
					 { GameEnum.Attribute.RED, new EffectConfig(DalnomexResourceDefine.Effect.Battle.SKILL_CUTIN_RED,
							 DalnomexResourceDefine.SE.Battle.SKILL_CUTIN_RED)
					 },
					 { GameEnum.Attribute.BLUE, new EffectConfig(DalnomexResourceDefine.Effect.Battle.SKILL_CUTIN_BLUE,
							 DalnomexResourceDefine.SE.Battle.SKILL_CUTIN_BLUE)
					 },
					 { GameEnum.Attribute.GREEN, new EffectConfig(DalnomexResourceDefine.Effect.Battle.SKILL_CUTIN_GREEN,
							 DalnomexResourceDefine.SE.Battle.SKILL_CUTIN_GREEN)
					 },
					 { GameEnum.Attribute.WHITE, new EffectConfig(DalnomexResourceDefine.Effect.Battle.SKILL_CUTIN_WHITE,
							 DalnomexResourceDefine.SE.Battle.SKILL_CUTIN_WHITE)
					 },
					 { GameEnum.Attribute.BLACK, new EffectConfig(DalnomexResourceDefine.Effect.Battle.SKILL_CUTIN_BLACK,
							 DalnomexResourceDefine.SE.Battle.SKILL_CUTIN_BLACK)
					 }
				 };
		/// <summary>
		/// Used for all remaining skill types, since ATTACK and SPECIAL are switched on before this
		/// lookup; a type missing here plays nothing.
		/// </summary>
		private readonly Dictionary<SkillCutinController.SkillType, EffectConfig> _ENHANCEMENT_SKILL_EFFECT_CONFIGS
				 = new Dictionary<SkillCutinController.SkillType, EffectConfig>()
				 {
					 {SkillCutinController.SkillType.BUFF, new EffectConfig(DalnomexResourceDefine.Effect.Battle.SKILL_CUTIN_BUFF,
							 DalnomexResourceDefine.SE.Battle.SKILL_CUTIN_BUFF)
					 },
					 {SkillCutinController.SkillType.DEBUFF, new EffectConfig(DalnomexResourceDefine.Effect.Battle.SKILL_CUTIN_DEBUFF,
							 DalnomexResourceDefine.SE.Battle.SKILL_CUTIN_DEBUFF)
					 },
					 {SkillCutinController.SkillType.AILMENT, new EffectConfig(DalnomexResourceDefine.Effect.Battle.SKILL_CUTIN_AILMENT,
							 DalnomexResourceDefine.SE.Battle.SKILL_CUTIN_AILMENT)
					 },
					 {SkillCutinController.SkillType.RECOVER, new EffectConfig(DalnomexResourceDefine.Effect.Battle.SKILL_CUTIN_HEAL,
							 DalnomexResourceDefine.SE.Battle.SKILL_CUTIN_HEAL)
					 },
				 };
		#endregion

		#region Properties
		private SkillCutinController CutinController
		{	// 初回だけプレハブをインスタンス生成し、後はそれに対して制御する。
			get
			{	// Destroyとかされて破棄直後をアクセス対策。implicit演算子に該当するので、nullチェック一発ではNG。
				if (this == null)	return null;
				// Clones only when nothing is cached and a prefab is assigned; with no prefab
				// assigned the property returns null.
				if (_cutinControllerCache == null && _cutinPrefab != null)
				{	// 複製して親で制御できるようにしておく。
					_cutinControllerCache = Instantiate(_cutinPrefab);
					_cutinControllerCache.MoveParentWithLocalTransform(gameObject);
				}
				return _cutinControllerCache;
			}
		}
		#endregion

		#region Menber Functions
		/// <summary> Cyber2Dシェーダの色を反映させる。 </summary>
		public void ApplyCyber2D(GameEnum.EnemyShader shaderType)
		{
			if (_cyberEffects == null)
			{
				_cyberEffects = CutinController.GetComponentsInChildrenSafe<UICyberEffect>(true);
			}
			// The color definition asset is requested from Resources on every call rather than
			// kept.
			BattleUtility.ApplyCyber2D(Resources.Load<BattleColorDefine>(BattleDefine.COLOR_DEFINE_PATH), shaderType, _cyberEffects);
		}
		
		/// <summary> スキルカットインを再生します。 </summary>
		/// <param name="actor"> スキル使用者。 </param>
		/// <param name="skill"> 使用するスキル。 </param>
		/// <returns> カットイン演出が終わるまで待ちます。 </returns>
		public YieldInstruction Play(BattleCharacterInfo actor, BattleCharacterSkillInfo skill, bool isSkipAttackMode)
		{
			// アタックモード中にスキップ指定が入ったらスルーします。
			if (this == null)					return null;
			// Proceeds only when isSkipAttackMode is true; otherwise it returns null, which a
			// yielding caller treats as a one-frame wait.
			if (isSkipAttackMode == false)		return null;

			// カットインがアクティブだと一向に再生されないので、再生開始前に畳んでおきます。
			CutinController.gameObject.SetActive(false);

			// The returned Coroutine lets a caller yield until _Play finishes, which is when the
			// controller's end callback has run.
			return StartCoroutine(_Play(actor, skill));
		}
		private IEnumerator _Play(BattleCharacterInfo actor, BattleCharacterSkillInfo skill)
		{
			// Computed first because both SetupSkinType and _PlayEffect below depend on it.
			SkillCutinController.SkillType skillTypeForEffect = _SelectSkillType(actor, skill);

			// 顔テクスチャを直接だと急な変更時に破棄されてしまうのでマネージャを介します。（アニメ中にテクスチャ差し替えられたり、ロードタイム中にSceneが破棄されたり）
			CutinController.CharacterTexture = MonoBehaviourExtendSingleton<BattleResourceManager>.Instance.GetCharaFace(actor);

			// Ally and enemy icons sit in separate containers, so each side keeps its own
			// thumbnail, created once and then reused.
			if (actor.isUser)
			{
				_allySkillIcon = (_allySkillIcon == null ? DalnomexThumbnailController.Create(CutinController.AllySkillIconContainer, DalnomexThumbnailController.ThumbSize.SIZE_M) : _allySkillIcon);
				_allySkillIcon.UpdateSkillByAssetName(skill.resourceIconId);
			}
			else
			{
				_enemySkillIcon = (_enemySkillIcon == null ? DalnomexThumbnailController.Create(CutinController.EnemySkillIconContainer, DalnomexThumbnailController.ThumbSize.SIZE_M) : _enemySkillIcon);
				_enemySkillIcon.UpdateSkillByAssetName(skill.resourceIconId);
			}
			
			// 向かい合わせるように反転して表示する
			CutinController.Flip = !actor.isUser;
			
			// デフォルトスキルと付与スキルはそのままの名前、それ以外は「強化Lv付き」の名前を出す。
			if (actor.IsDefaultActiveSkill(skill))
			{ 
				CutinController.SkillName = skill.name;
			}
			else if (actor.IsOwnSkill(skill) == false)
			{	// 付与スキル。
				CutinController.SkillName = skill.name;
			}
			else
			{	// それ以外は強化Lv付きで出す。
				// The localize key receives the name and level as format arguments, e.g.
				// skill.name and 3 for an owned, non-default skill at level 3.
				CutinController.SkillName = Localize.Get("game.skill_name_level", skill.name, skill.level);
			}

			CutinController.SetupSkinType(actor.mainAttribute, skillTypeForEffect);	// スキルタイプから背景の色をカットインに設定する
			// Activated only after every setting above is applied; Play deactivated it first, so
			// this activation starts the cut-in fresh.
			CutinController.gameObject.SetActive(true);

			// Effect and sound start alongside the animation and are not waited for.
			_PlayEffect(actor.mainAttribute, skillTypeForEffect);

			// Captured by the end callback below; the coroutine stays suspended until that
			// callback sets it to false.
			bool isPlaying = true;
			// The battle manager's current speedIndex is handed to the controller together with
			// the finish callback.
			CutinController.Play(MonoBehaviourExtendSingleton<BattleManager>.Instance.speedIndex, () =>
			{	// カットアニメ終了後にテクスチャを解放する。
				CutinController.ReleaseTextures();
				CutinController.gameObject.SetActive(false);
				isPlaying = false;
			});

			yield return new WaitWhile(() => isPlaying);
		}
		
		/// <summary> 演出を再生する。 </summary>
		private void _PlayEffect(GameEnum.Attribute attribute, SkillCutinController.SkillType skillType)
		{
			// The effect is attached to the controller copy and scaled by its ScaleFactor while
			// ignoring the parent's scale.
			var playArgs = new CachingEffect.PlayArgs()
			{
				targetBone = CutinController.gameObject,
				scale = Vector3.one * CutinController.ScaleFactor(),
				scaleMode = EffectDefine.ScaleMode.IGNORE_PARENT_SCALE,
			};
			switch (skillType)
			{
			case SkillCutinController.SkillType.ATTACK:
				// This object is passed as the load executor, so the AssetLoader components end up
				// on the cut-in object itself.
				_NORMAL_SKILL_EFFECT_CONFIG.Play(base.gameObject, playArgs);
				break;
			case SkillCutinController.SkillType.SPECIAL:
				EffectConfig effect;
				if (_ATTRIBUTE_SKILL_EFFECT_CONFIGS.TryGetValue(attribute, out effect))
				{
					effect.Play(base.gameObject, playArgs);
				}
				break;
			default:
				EffectConfig effectConfig;
				if (_ENHANCEMENT_SKILL_EFFECT_CONFIGS.TryGetValue(skillType, out effectConfig))
				{
					effectConfig.Play(base.gameObject, playArgs);
				}
				break;
			}
		}

		/// <summary> 使用するスキルの表示用カラーを取得する </summary>
		private SkillCutinController.SkillType _SelectSkillType(BattleCharacterInfo actor, BattleCharacterSkillInfo skill)
		{
			// 攻撃スキルの効果を本来の攻撃スキルと付加効果スキルで区別する。
			// 本来の攻撃スキルはデフォルトスキルである。デフォルトスキルは攻撃専用スキルではないはずだが、攻撃スキルでしかありえない。
			if (actor.IsDefaultActiveSkill(skill))
			{
				return SkillCutinController.SkillType.ATTACK;
			}

			// 未ターン行動時はターゲット情報を持っていないので、それを考慮します。
			foreach (BattleCharacterSkillEffectInfo effectInfo in skill.effects)
			{
				// Effects are checked in list order and each effect against these tests in this
				// order; the first match decides, e.g. a list whose first entry is a buff gives
				// BUFF even if a later entry is an attack.
				if (AttachEffectManager.IsBuff(effectInfo.type, effectInfo.value))
					return SkillCutinController.SkillType.BUFF;

				if (AttachEffectManager.IsDebuff(effectInfo.type, effectInfo.value))
					return SkillCutinController.SkillType.DEBUFF;

				if (AttachEffectManager.IsAilment(effectInfo.type))
					return SkillCutinController.SkillType.AILMENT;

				if (AttachEffectManager.IsHPRecoverType(effectInfo.type) || AttachEffectManager.IsNegativeEffectReleaseType(effectInfo.type))
					return SkillCutinController.SkillType.RECOVER;

				// Reached only when an attack effect precedes any buff, debuff, ailment or
				// recovery effect in the list.
				if (EffectTypeManager.IsAttackType(effectInfo.type))
					return SkillCutinController.SkillType.SPECIAL;
			}

			// ここに来たら、敵単体攻撃が付加された自動攻撃スキル等の攻撃。
			return SkillCutinController.SkillType.ATTACK;
		}

		/// <summary>
		/// Destroys the controller copy and disposes the attribute and enhancement configs,
		/// dropping their loaders and cached assets, then empties both dictionaries.
		/// </summary>
		private void OnDestroy()
		{
			_cutinPrefab = null;
			DestroyAndReleaseReference(ref _cutinControllerCache);
			foreach (var config in _ATTRIBUTE_SKILL_EFFECT_CONFIGS.Values)
			{
				config.Dispose();
			}
			_ATTRIBUTE_SKILL_EFFECT_CONFIGS.Clear();
			foreach (var config in _ENHANCEMENT_SKILL_EFFECT_CONFIGS.Values)
			{
				config.Dispose();
			}
			_ENHANCEMENT_SKILL_EFFECT_CONFIGS.Clear();
			_cyberEffects	 = null;
		}
		#endregion

		/// <summary> 演出に関する設定 </summary>
		public class EffectConfig : IDisposable
		{
			/// <summary>
			/// Asset names looked up in the battle effect and SE bundles; a null or empty name
			/// makes the matching prepare step report failure.
			/// </summary>
			private string _effectName;
			private string _seId;

			/// <summary>
			/// Cached after the first successful bundle lookup, so later plays skip loading.
			/// </summary>
			private GameObject _prefab;
			private AudioClip _seClip;

			/// <summary>
			/// Added to the executor on the first play; while it is still loading, later plays wait
			/// on it instead of adding another loader.
			/// </summary>
			private AssetLoader _effectLoader;
			private AssetLoader _seLoader;
			
			#region Menber Functions
			/// <summary>
			/// Only stores the names; nothing is loaded until the first Play.
			/// </summary>
			public EffectConfig(string effectName, string seId)
			{
				_effectName = effectName;
				_seId = seId;
			}
			/// <summary> エフェクトを再生する </summary>
			/// <param name="loadExecutor">エフェクトとSEをロードする際に使用するMonoBehaviour</param>
			public void Play(GameObject loadExecutor, CachingEffect.PlayArgs playArgs, Action<bool> onPlay = null)
			{
				// Effect and sound are prepared independently and may finish in either order;
				// onPlay can report false from either step, and true only from the effect step
				// when CachingEffector returns an instance.
				_PrepareEffect(loadExecutor, isSuccess =>
				{
					if (!isSuccess)
					{
						onPlay.InvokeSafe(false);
						return;
					}

					var effect = MonoBehaviourExtendSingleton<CachingEffector>.Instance.Play(_effectName, playArgs);
					onPlay.InvokeSafe(effect != null);
				});

				_PrepareSE(loadExecutor, isSuccess =>
				{
					if(!isSuccess || _seClip == null)
					{
						onPlay.InvokeSafe(false);
						return;
					}

					SoundManager.PlaySE(_seClip);
				});
			}
			/// <summary>
			/// Drops the cached assets and destroys both loaders, so a later Play would start
			/// loading from scratch.
			/// </summary>
			public void Dispose()
			{
				_prefab = null;
				_seClip = null;
				DestroyAndReleaseReference(ref _effectLoader);
				DestroyAndReleaseReference(ref _seLoader);
			}

			private void _PrepareEffect(GameObject executor, Action<bool> onEnd)
			{
				if(string.IsNullOrEmpty(_effectName))
				{
					onEnd.InvokeSafe(false);
					return;
				}
				
				// Prefab already cached: registers it with CachingEffector with a count of 1 and
				// reports success directly.
				if (_prefab != null)
				{
					MonoBehaviourExtendSingleton<CachingEffector>.Instance.Prepare(_effectName, _prefab, 1);
					onEnd.InvokeSafe(true);
					return;
				}

				// AssetLoaderの初回呼び出しをまたぐ場合はロード終了を待つ。
				if (_effectLoader != null)
				{
					// A previous play started the load and it has not finished yet, so the lookup
					// waits on this loader's own coroutine.
					if (_effectLoader.IsLoading)
					{
						_effectLoader.StartCoroutine(_DelayCall(() => _effectLoader.IsLoading, () =>
						{
							_prefab = _effectLoader.LoadFromAssetBundle<GameObject>(_effectName);
							onEnd.InvokeSafe(MonoBehaviourExtendSingleton<CachingEffector>.Instance.Prepare(_effectName, _prefab, 1));
						}));
						return;
					}
					// Reached when an earlier load finished without caching a prefab; Prepare's
					// result is reported as is.
					onEnd.InvokeSafe(MonoBehaviourExtendSingleton<CachingEffector>.Instance.Prepare(_effectName, _prefab, 1));
					return;
				}

				_effectLoader = executor.AddComponent<AssetLoader>();
				// Loads the whole battle effect bundle set first, then picks this config's prefab
				// out of it by name.
				_effectLoader.Load(DalnomexResourceDefine.Effect.Battle.BATTLE_EFFECT_SET_NAME, isSuccess =>
				{
					if (!isSuccess)
					{
						onEnd.InvokeSafe(false);
						return;
					}

					_prefab = _effectLoader.LoadFromAssetBundle<GameObject>(_effectName);
					onEnd.InvokeSafe(MonoBehaviourExtendSingleton<CachingEffector>.Instance.Prepare(_effectName, _prefab, 1));
				});
			}

			private void _PrepareSE(GameObject executor, Action<bool> onEnd)
			{
				if (string.IsNullOrEmpty(_seId))
				{
					onEnd.InvokeSafe(false);
					return;
				}

				// Clip already cached, so success is reported without touching the loader.
				if (_seClip != null)
				{
					onEnd.InvokeSafe(true);
					return;
				}

				// AssetLoaderの初回呼び出しをまたぐ場合はロード終了を待つ。
				if (_seLoader != null)
				{
					if (_seLoader.IsLoading)
					{
						// Same wait as the effect path: the clip is read from the bundle only
						// after the first load completes.
						_seLoader.StartCoroutine(_DelayCall(() => _seLoader.IsLoading, () =>
						{
							_seClip = _seLoader.LoadFromAssetBundle<AudioClip>(_seId);
							onEnd.InvokeSafe(_seClip != null);
						}));
						return;
					}
					onEnd.InvokeSafe(_seClip != null);
					return;
				}

				// Added to the executor on first use; it stays there until Dispose destroys it.
				_seLoader = executor.AddComponent<AssetLoader>();
				_seLoader.Load(DalnomexResourceDefine.SE.Battle.BATTLE_SE_SET_NAME, isSuccess =>
				{
					if (!isSuccess)
					{
						onEnd.InvokeSafe(false);
						return;
					}

					_seClip = _seLoader.LoadFromAssetBundle<AudioClip>(_seId);
					onEnd.InvokeSafe(_seClip != null);
				});
			}

			private IEnumerator _DelayCall(Func<bool> waiting, Action action)
			{
				// With either argument null the coroutine ends without running anything, so the
				// caller's onEnd is never invoked.
				if(waiting == null || action == null) yield break;
				// Waits while the condition stays true; callers pass IsLoading, so the action
				// runs once loading has finished.
				yield return new WaitWhile(waiting);
				action();
			}
			#endregion
		}
	}
}
