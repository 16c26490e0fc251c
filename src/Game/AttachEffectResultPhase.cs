/*
 * Plays the on-screen result of a skill or attack on a battle wave: hit and status effects, damage
 * and poison reactions, death fades, reward drops and a short camera focus. Setup attaches the
 * component to a BattleWave. The caller fills Results and the trigger skill fields, then Play runs
 * _Play, which starts parallel coroutines for the skill motion, camera focus, 3D effects, damage
 * motions and poison motions. _Play waits for the damage branch to report through a callback,
 * shows the damage numbers, then joins every branch before invoking OnComplete and, when
 * AutoDestroy is set, destroying itself. The damage and poison branches share
 * _diePlayedCharacters, so each character's death plays once per run, and a prepared
 * BossFinishPhase takes the place of the normal death sequence.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DebugString;
using TalsaRa;
using TalsaRa.InvokeExtension;
using CSwing;

namespace Game
{
	// MonoBehaviour の Coroutine でコールバック処理を流してるので MonoBehaviour を継承
	// 現状 UpdateMonoBehaviour での処理は必要ないので継承してない
	public class AttachEffectResultPhase : MonoBehaviourExtend
	{
		/// <summary>
		/// Minimum delay of 1/12 s (about 0.083 s) for hit-timed effects. _Play3DEffects uses it as
		/// the floor when it reads the ON_DAMAGE event time from the skill motion.
		/// </summary>
		private const float _EFFECT_DELAY = 1.0f / 12.0f;
		/// <summary>
		/// FOV the camera controller blends toward as customFovWeight goes from 0 to 1. At full
		/// weight, _FOCUS_CAMERA_OFFSET_Y is added to the base camera height.
		/// </summary>
		private const float _FOCUS_FOV = 16.0f;
		private const float _FOCUS_CAMERA_OFFSET_Y = 1.0f;
		private const float _FOCUS_CAMERA_LOOK_Y = 0.0f - 0.8f;
		private const Ease _FOCUS_OUT_EASE = Ease.InOutSine;
		/// <summary>
		/// Length of the ease from full focus weight (1) back to 0 in _PlayFocus.
		/// </summary>
		private const float _FOCUS_OUT_DURATION = 0.76f;
		private const Ease _FOCUS_IN_EASE = Ease.OutExpo;
		/// <summary>
		/// Also used outside the focus tween: _Play waits this long after starting the damage
		/// numbers, and the poison branch waits at least this long after its effects.
		/// </summary>
		private const float _FOCUS_IN_DURATION = 0.4f;
		private const bool _FOCUS_IN_ENABLE = false;
		/// <summary>
		/// 0.1 s step reused in several places: the stagger between dropped reward models (i ×
		/// 0.1), the delay before damaged characters return to idle, and the pause before the boss
		/// damage label refreshes.
		/// </summary>
		private const float BOSS_DROP_INTERVAL = 0.1f;
		private const float BOSS_DROP_MAX_TIME = 1.0f;

		/// <summary>
		/// Set once Results and Wave are known to be present, and cleared when all branches finish
		/// or the component is destroyed. IsPlaying also requires the component to be alive and
		/// enabled.
		/// </summary>
		private bool					_isPlaying;
		/// <summary>
		/// Reset to null at the start of every run. It is assigned only when the trigger character
		/// plays its own skill motion define, so WaitForComplete can return null.
		/// </summary>
		private CustomYieldInstruction	_waitForSkillMotionComplete;
		/// <summary>
		/// Characters whose death sequence has already started in this run. Because both the damage
		/// and poison branches call _PlayDie, this list keeps a character from fading out twice.
		/// </summary>
		private List<BattleCharacterInfo>		_diePlayedCharacters;

		/// <summary>
		/// Stays true unless Setup created the component; Start logs an error in that case.
		/// </summary>
		private bool					_invalidCreation = true;

		/// <summary>
		/// Holds the running focus sequence so that a new focus, or OnDestroy, can kill it first.
		/// </summary>
		private Sequence			_cameraFocusTween;

		public AttachEffectResultPhase()
		{
		}

		/// <summary>
		/// Returns null for a null wave; otherwise adds the phase to the wave and links it back.
		/// Auto-destroy and the screenshot fade default to on, and the trigger skill fields start
		/// empty until the caller sets them.
		/// </summary>
		public static AttachEffectResultPhase Setup(BattleWave wave)
		{
			if (wave == null)
			{
				return null;
			}
			var phase = wave.AddComponent<AttachEffectResultPhase>();
			phase.Wave = wave;
			phase.AutoDestroy = true;
			phase.UseScreenCapture = true;

			phase.TriggerSkill = null;
			phase.TriggerSkillMotion = null;
			phase._invalidCreation = false;
			phase._isPlaying = false;

			return phase;
		}

		//----------------------------------------------------------------
		// プロパティ

		public BattleWave			Wave						{ get; private set; }
		public bool					AutoDestroy					{ get; set; }
		public bool					KeepCurrentModelPositions	{ get; set; }
		public bool					KeepCurrentModelVisibility	{ get; set; }
		public bool					UseScreenCapture			{ get; set; }
		public bool					IsArena						{ get; set; }
		public bool					IsBigBossWave				{ get; set; }
		/// <summary>
		/// True only when a trigger motion exists and has no CAMERA animation data; with no trigger
		/// motion at all it is false. _PlayFocus skips the focus when this is true.
		/// </summary>
		public bool					IsNonCameraMotion
		{
			get
			{
				return TriggerSkillMotion != null && TriggerSkillMotion.GetAnimationData(MotionDefine.AnimationType.CAMERA) == null;
			}
		}
		public Dictionary<BattleCharacterInfo, AttachEffect.AttachEffectTempResult>	Results						{ get; set; }
		public BattleCharacterSkillInfo	TriggerSkill				{ get; set; }
		public MotionDefine			TriggerSkillMotion			{ get; set; }
		public Action				OnComplete					{ get; set; }
		public BossFinishPhase		BossFinish					{ get; private set; }

		/// <summary>
		/// The `this == null` check relies on Unity's overloaded equality. A destroyed component
		/// reports false here instead of failing on isActiveAndEnabled.
		/// </summary>
		public bool					IsPlaying
		{
			get
			{
				if (!_isPlaying)
				{
					return false;
				}
				if (this == null)
				{
					return false;
				}
				return isActiveAndEnabled;
			}
		}

		private void Start()
		{
			if (_invalidCreation)
			{
				Debug.LogError("use AttachEffectResultPhase.Setup".Red());
				return;
			}
		}

		/// <summary>
		/// The focus tween is killed first so it stops writing to the camera controller once the
		/// component is gone. The references are then cleared so callbacks still pending find
		/// nothing to act on.
		/// </summary>
		private void OnDestroy()
		{
			StopCameraFocus();

			Wave					= null;
			Results					= null;
			TriggerSkill			= null;
			_isPlaying				= false;
			OnComplete				= null;
			_waitForSkillMotionComplete	= null;
		}

		//----------------------------------------------------------------
		// パブリック

		public CustomYieldInstruction WaitForComplete()
		{
			return _waitForSkillMotionComplete;
		}

		/// <summary>
		/// The returned instruction can be yielded to wait for the whole sequence, including the
		/// OnComplete call.
		/// </summary>
		public YieldInstruction Play(bool isSkipMode)
		{
			return Utility.StartCoroutineIfExist(this, _Play(isSkipMode));
		}

		IEnumerator _Play(bool isSkipMode)
		{
			_isPlaying = false;

			// Set CustomYieldInstruction
			_waitForSkillMotionComplete	= null;

			// With Results or Wave missing, the run ends with _isPlaying false, and neither
			// OnComplete nor the auto-destroy happens.
			if (Results == null ||  Wave == null)
			{
				yield break;
			}

			// エフェクト可視状態を反映するタイミング
			_isPlaying = true;
			// Only targets with attack damage above zero, or with poison damage, go into
			// resultList. Targets that only received effects stay in Results, which the focus, 3D
			// effect and damage-number steps still read. For example, a target with just a buff
			// gets its buff effect but no damage motion.
			var targetResults = Utility.SelectFromDictionary(Results, (kv) => kv.Value.sumOfAttackedDamage > 0 || kv.Value.hasPoisonDamage);
			var resultList = Utility.ConvertDictionaryToKVList(targetResults);

			// BOSS撃破カメラがあったらボス撃破フェーズを用意しておく
			if (_IsBossDeadCameraSituation(resultList) || _IsBigBossDeadCameraSituation(resultList))
			{
				_SetupBossFinish(resultList);
			}

			if (UseScreenCapture)
			{
				BattleUIManager.Instance.ShowScreenshotAndFadeOut(0.3f);
			}

			// スクリーンショットの作成を1フレーム待機
			yield return 0;
			BattleUIManager.Instance.Flip3DTexture(UIBasicSprite.Flip.Nothing);

			// 中央予約時か、誘導スキルがある時は位置情報を初期化
			if (!KeepCurrentModelPositions && TriggerSkill != null)
			{
				// Positions are realigned only when a skill triggered the phase and the caller did
				// not ask to keep the current positions. The visibility flag is passed through
				// unchanged.
				Wave.AlignIdlingPositions(KeepCurrentModelVisibility, false, false, false, 0.0f);

				// モデルの位置情報が変わっているので当たり判定の位置情報を強制更新
				CSwingManager.Instance.UpdateAllCollider();
			}
			// Every damaged or poisoned target is forced active, so models hidden earlier are
			// visible again before their effects and motions play.
			foreach (var targetResult in resultList)
			{
				var model = BattleCharacterModelManager.Instance.GetModel(targetResult.Key);
				if (model != null)
				{
					model.SetModelActive(true);
				}
			}

			// The list is kept between runs and cleared here, so deaths recorded in an earlier run
			// do not block this one.
			if (_diePlayedCharacters == null)
			{
				_diePlayedCharacters = new List<BattleCharacterInfo>();
			}
			_diePlayedCharacters.Clear();

			// スキルモーションが再生されてないとき防止
			YieldInstruction	skillMotionCoroutine = null;
			// The skill motion coroutine starts in skip mode or when a motion define is set. It
			// exits on its own when there is no trigger skill or character.
			if (isSkipMode || TriggerSkillMotion != null)
			{
				skillMotionCoroutine = Utility.StartCoroutineIfExist(this, _PlaySkillMotion(IsArena));
			}

			// An attack by a big boss suppresses the camera focus.
			Coroutine			focusCoroutine		= Utility.StartCoroutineIfExist(this, _PlayFocus(isSkipMode, TriggerSkill != null && TriggerSkill.character != null && TriggerSkill.character.isBigBoss));
			Coroutine			effectCoroutine		= Utility.StartCoroutineIfExist(this, _Play3DEffects());
			bool				playedDamageMotion	= false;
			// The callback ignores its argument. Any report, true or false, releases the wait
			// below.
			Action<bool>		onDamageMotionPlayed = (bool played) => playedDamageMotion = true;

			Coroutine			damageCoroutine;
			// Big-boss waves use the variant that times damage motions to the skill motion's
			// ON_DAMAGE event. Both variants receive only entries with attack damage above zero.
			if (!IsBigBossWave)
			{
				damageCoroutine	= Utility.StartCoroutineIfExist(this, _PlayDamagedMotion(isSkipMode, resultList.FindAll((kv) => kv.Value.sumOfAttackedDamage > 0), onDamageMotionPlayed));
			}
			else
			{
				damageCoroutine	= Utility.StartCoroutineIfExist(this, _PlayBigBossBattleDamagedMotion(isSkipMode, resultList.FindAll((kv) => kv.Value.sumOfAttackedDamage > 0), onDamageMotionPlayed));
			}
			Coroutine			poisonDamageCoroutine	= Utility.StartCoroutineIfExist(this, _PlayPoisonDamageMotion(resultList.FindAll((kv) => kv.Value.hasPoisonDamage)));

			// Damage numbers wait for the damage branch. The normal branch reports right after it
			// starts the damage motions. The big-boss branch reports at the ON_DAMAGE time or,
			// outside skip mode without a trigger motion, only after deaths or the boss finish
			// have played.
			yield return new WaitUntil(() => playedDamageMotion);

			Coroutine resultCoroutine	= Utility.StartCoroutineIfExist(this, _PlayAttachEffectResults());
			// _PlayAttachEffectResults itself takes about 0.3 s (0.2 + 0.1), so this wait is
			// usually the longer one before the joins begin.
			yield return new WaitForSeconds(_FOCUS_IN_DURATION);

			// The branches are joined one after another. A null instruction, such as
			// skillMotionCoroutine when no motion was started, only costs one frame.
			yield return resultCoroutine;
			yield return skillMotionCoroutine;
			yield return effectCoroutine;
			yield return damageCoroutine;
			yield return poisonDamageCoroutine;
			yield return focusCoroutine;

			_isPlaying = false;
			// The shake started by the damage branches is stopped only here, after every branch
			// has finished.
			BattleUIManager.Instance.StopShake3DTexture();
			OnComplete.InvokeSafe();
			if (AutoDestroy)
			{
				Destroy(this);
			}
		}

		/// <summary>
		/// Kills the sequence without completing it, so its OnComplete callbacks do not run. The
		/// camera controller keeps whatever weights and position were last applied. Calling it with
		/// no sequence does nothing.
		/// </summary>
		public void StopCameraFocus()
		{
			if (_cameraFocusTween != null)
			{
				_cameraFocusTween.Kill();
				_cameraFocusTween = null;
			}
		}

		IEnumerator _PlayFocus(bool isSkipMode, bool isBigBossAttack)
		{
			if (isSkipMode)
			{
				yield break;
			}
			if (IsNonCameraMotion || isBigBossAttack)
			{
				yield break;
			}

			var primaryResultList	= new List<BattleCharacterInfo>();
			var secondaryResultList	= new List<BattleCharacterInfo>();
			// Null or incomplete entries are skipped. Attacked targets and targets with a negative
			// effect go to primary, and targets with only other effects go to secondary.
			foreach (var result in Results.Values)
			{
				if (result == null || result.targetCharacter == null || result.targetCharacter.baseCharacter == null)
				{
					continue;
				}
				else if (result.isAttacked || result.hasAnyNegativeEffect)
				{
					primaryResultList.Add(result.targetCharacter.baseCharacter);
				}
				else if (result.hasAnyEffect)
				{
					secondaryResultList.Add(result.targetCharacter.baseCharacter);
				}
			}

			// Fallback order for the focus target: primary targets, then secondary ones promoted
			// to primary, then the skill user. If none of these exist, there is no focus.
			if (primaryResultList.Count == 0 && secondaryResultList.Count != 0)
			{
				primaryResultList.AddRange(secondaryResultList);
				secondaryResultList.Clear();
			}

			if (primaryResultList.Count == 0 && TriggerSkill != null && TriggerSkill.character != null)
			{
				primaryResultList.Add(TriggerSkill.character);
			}

			if (primaryResultList.Count == 0)
			{
				yield break;
			}

			var focusPosition = BattleUtility.GetCenterPosition(primaryResultList);

			if (secondaryResultList.Count > 0)
			{
				var centerOfSecondary	= BattleUtility.GetCenterPosition(secondaryResultList);
				// Blends 70/30 toward the secondary group. For example, a primary center at x = 0
				// and a secondary center at x = 10 give a focus at x = 3.
				focusPosition			= (focusPosition * 0.7f) + (centerOfSecondary * 0.3f);
			}

			// NOTE: Y座標の位置は調整しないと腰付近にフォーカスするようになってしまう.
			// ざっくり全員味方か全員敵かそれ以外かで調整している.
			if (primaryResultList.TrueForAll(target => target.isUser))
			{
				focusPosition.y += 0.7f;
			}
			else if (primaryResultList.TrueForAll(target => !target.isUser))
			{
				focusPosition.y += 1.0f;
			}
			else
			{
				focusPosition.y += 1.0f;
			}

			var cameraController					= GameCameraController.Instance;
			cameraController.lookAtPosition			= focusPosition;
			// Weights start at 0 so the controller keeps its normal view until the sequence raises
			// them.
			cameraController.lookAtWeight			= 0.0f;
			cameraController.customFov				= _FOCUS_FOV;
			cameraController.customFovWeight		= 0.0f;
			// Captured before any offset is applied, so the focus-out completion returns the
			// camera to exactly this position.
			var baseCameraPosition					= cameraController.basePosition;

			// Kills any earlier focus so that two sequences never drive the same controller
			// weights at once.
			StopCameraFocus();

			_cameraFocusTween						= DOTween.Sequence();

			// カメラがパンした後だとフォーカスインがないので手動でフォーカスインさせる.
			if (isSkipMode)
			{
				_cameraFocusTween.Append(DOTween.To
				(
					() => 0.0f,
					(weight) =>
					{
						cameraController.customFovWeight	= weight;
						cameraController.lookAtWeight		= weight;
						var cameraPosition					= baseCameraPosition;
						cameraPosition.y					= _FOCUS_CAMERA_OFFSET_Y * weight;
						cameraController.basePosition		= cameraPosition;
						cameraController.baseRotation		= Quaternion.identity;
					}, 1.0f, _FOCUS_IN_DURATION
				).SetEase(_FOCUS_IN_EASE)
				.OnComplete(() =>
				{
					cameraController.customFovWeight	= 1.0f;
					cameraController.lookAtWeight		= 1.0f;
					cameraController.basePosition		= new Vector3(baseCameraPosition.x, baseCameraPosition.y + _FOCUS_CAMERA_OFFSET_Y, baseCameraPosition.z);
					cameraController.baseRotation		= Quaternion.identity;
				}));
			}
			else
			{
				// Outside skip mode the camera jumps straight to full focus. The focus-out
				// inserted below then starts at 0.22 s and runs 0.76 s, about 0.98 s of focus in
				// total.
				cameraController.customFovWeight		= 1.0f;
				cameraController.lookAtWeight			= 1.0f;
				cameraController.basePosition			= new Vector3(baseCameraPosition.x, baseCameraPosition.y + _FOCUS_CAMERA_OFFSET_Y, baseCameraPosition.z);
				cameraController.baseRotation			= Quaternion.identity;
			}

			var focusOutDelay						= isSkipMode ? _FOCUS_IN_DURATION : 0.22f;
			// Insert places the focus-out at an absolute time in the sequence, not after the
			// previous tween.
			_cameraFocusTween.Insert(focusOutDelay, DOTween.To
			(
				() => 1.0f,
				(weight) =>
				{
					cameraController.customFovWeight	= weight;
					cameraController.lookAtWeight		= weight;
					var cameraPosition					= baseCameraPosition;
					cameraPosition.y					= _FOCUS_CAMERA_OFFSET_Y * weight;
					cameraController.basePosition		= cameraPosition;
					cameraController.baseRotation		= Quaternion.identity;
				}, 0.0f, _FOCUS_OUT_DURATION
			).SetEase(_FOCUS_OUT_EASE)
			.OnComplete(() =>
			{
				cameraController.customFovWeight	= 0.0f;
				cameraController.lookAtWeight		= 0.0f;
				cameraController.basePosition		= baseCameraPosition;
				cameraController.baseRotation		= Quaternion.identity;
			}));

			// The coroutine, and therefore _Play's final join, lasts until the whole sequence
			// completes.
			yield return _cameraFocusTween.Play().WaitForCompletion();
		}

		IEnumerator _PlayAttachEffectResults()
		{
			// Damage numbers appear 0.2 s after this coroutine starts.
			yield return new WaitForSeconds(0.2F);

			var characterPanel = BattleUIManager.Instance.GetCharacterPanel();
			var modelIndexAndResults = new Dictionary<int, AttachEffect.AttachEffectTempResult>();
			// Keyed by model index. If two entries share an index, the later one in enumeration
			// order wins. Effect-only targets are included, unlike resultList.
			foreach (var result in Results)
			{
				modelIndexAndResults[result.Key.modelIndex] = result.Value;
			}

			characterPanel.PlayDamage(modelIndexAndResults);

			yield return new WaitForSeconds(BOSS_DROP_INTERVAL);

			// The boss label refresh is skipped if the wave reference was cleared, for example by
			// OnDestroy, during the waits.
			if (Wave != null)
			{
				Wave.UpdateBossDamageLabel(withAnimation: false);
			}
		}

		/// <summary>
		/// Keeps the model hidden until the resurrection effect reports back. It then signals
		/// onPlayEffect, plays the sound effect, shows the model at full white color and plays
		/// REBIRTH followed by IDLE. The effect and sound IDs are both resolved from the
		/// resurrection effect's type, rank and value.
		/// </summary>
		IEnumerator _PlayResurrection(BattleCharacterInfo target, AttachEffect.AttachEffectBase resurrectEffect, Action onPlayEffect = null)
		{
			bool				waitForPlayEffect	= true;
			var					effectDefineId		= DalnomexResourceDefine.Effect.Battle.GetOnceEffectId(resurrectEffect.sourceType, resurrectEffect.unsignedRank, resurrectEffect.signedEffectValue);
			var					seId				= DalnomexResourceDefine.SE.Battle.GetOnceSeId(resurrectEffect.sourceType, resurrectEffect.unsignedRank, resurrectEffect.signedEffectValue);
			BattleUtility.PlayScaledEffect(target, effectDefineId, (isSuccess, effect) => { waitForPlayEffect = false; });
			var model = BattleUtility.GetModel(target);
			if (model != null)
			{
				DOTween.To(() => model.color, (c) => model.color = c, Color.white, 0.26666668f);
			}

			BattleUtility.SetModelVisibility(target, false);
			yield return new WaitWhile(() => waitForPlayEffect);

			onPlayEffect.InvokeSafe();
			BattleUtility.PlaySE(this, seId);
			BattleUtility.SetModelVisibility(target, true);
			if (model != null)
			{
				model.color = Color.white;
			}
			BattleCharacterModelManager.Instance.PlayFlowMotion(target, new[] { BattleResourceManager.CharacterMotionType.REBIRTH, BattleResourceManager.CharacterMotionType.IDLE });
		}

		IEnumerator _Play3DEffects()
		{
			bool	playAny				= false;
			var		wideRangeUserTargetEffects		= new Dictionary<string, float>();
			var		wideRangeEnemyTargetEffects		= new Dictionary<string, float>();
			var		wideRangeUserTargetSes			= new Dictionary<string, float>();
			var		wideRangeEnemyTargetSes			= new Dictionary<string, float>();
			var		resultKeyList					= new List<BattleCharacterInfo>(Results.Keys);
			// Sorting by index makes effects and sound calls go out in character order, whatever
			// order the dictionary holds.
			resultKeyList.Sort((c0, c1) => c0.index - c1.index);
			foreach (var targetCharacter in resultKeyList)
			{
				var result = Results[targetCharacter];
				// Null or resurrected targets are hidden first. The resurrection coroutine shows
				// them again when its effect starts.
				if (result == null || result.isResurrected)
				{
					BattleUtility.SetModelVisibility(targetCharacter, false);
				}
			}

			// Takes the later of the ON_DAMAGE event time and 1/12 s. For example, an event at 0.5
			// s gives 0.5, while a time of 0 gives about 0.083.
			float				effectDelay		= Mathf.Max(_EFFECT_DELAY, BattleCharacterModelManager.Instance.FindEventTime(BattleDefine.MotionEventName.ON_DAMAGE, TriggerSkillMotion));

			// Raised before each playback that has a completion callback and lowered in that
			// callback. The wait near the end of this coroutine holds until it returns to 0.
			int playWaitingCount = 0;
			foreach (var targetCharacter in resultKeyList)
			{
				var result = Results[targetCharacter];

				if (result.targetCharacter == null || result.targetCharacter.baseCharacter == null)
				{
					continue;
				}
				var isUserTarget = result.targetCharacter.baseCharacter.isUser;
				AttachEffect.AttachEffectBase	resurrectEffect = null;

				if (result.hasSuccessEffect)
				{
					foreach (var attachEffect in result.successEffects)
					{
						var		isDelayType			= AttachEffectManager.IsDelayEffect(attachEffect);
						// Delay-type effects wait effectDelay so they land with the hit, and other
						// effects start at once.
						float	playDelay			= isDelayType ? effectDelay : 0;

						// Wide-range effect and sound IDs are collected once per side. The first
						// delay seen for an ID is kept. The per-target effect below still plays as
						// well.
						if (attachEffect.isWideRange)
						{
							var widWideEffectId	= DalnomexResourceDefine.Effect.Battle.GetOnceEffectId(attachEffect.sourceType, attachEffect.unsignedRank, attachEffect.signedEffectValue, true);
							var wideSeId = DalnomexResourceDefine.SE.Battle.GetOnceSeId(attachEffect.sourceType, attachEffect.unsignedRank, attachEffect.signedEffectValue, true);
							if (isUserTarget)
							{
								if (!wideRangeUserTargetEffects.ContainsKey(widWideEffectId))
								{
									wideRangeUserTargetEffects.Add(widWideEffectId, playDelay);
								}
								if (!wideRangeUserTargetSes.ContainsKey(wideSeId))
								{
									wideRangeUserTargetSes.Add(wideSeId, playDelay);
								}
							}
							else
							{
								if (!wideRangeEnemyTargetEffects.ContainsKey(widWideEffectId))
								{
									wideRangeEnemyTargetEffects.Add(widWideEffectId, playDelay);
								}
								if (!wideRangeEnemyTargetSes.ContainsKey(wideSeId))
								{
									wideRangeEnemyTargetSes.Add(wideSeId, playDelay);
								}
							}
						}
						var effectDefineId = DalnomexResourceDefine.Effect.Battle.GetOnceEffectId(attachEffect.sourceType, attachEffect.unsignedRank, attachEffect.signedEffectValue);
						// An empty effect ID skips the rest, including the resurrection
						// bookkeeping. A resurrection effect without an effect ID therefore never
						// starts _PlayResurrection.
						if (string.IsNullOrEmpty(effectDefineId))
						{
							continue;
						}
						// 復活エフェクトは出さない
						if (attachEffect.sourceType == AttachEffect.AttachEffectType.RESURRECTION)
						{
							// Keeps the resurrection effect with the highest signed rank. For
							// ranks 1 and 3, the rank 3 effect is used.
							if (resurrectEffect == null || resurrectEffect.signedRank < attachEffect.signedRank)
							{
								resurrectEffect = attachEffect;
							}
							continue;
						}

						++playWaitingCount;
						var seId			= DalnomexResourceDefine.SE.Battle.GetOnceSeId(attachEffect.sourceType, attachEffect.unsignedRank, attachEffect.signedEffectValue);
						BattleUtility.PlayScaledEffect(targetCharacter, effectDefineId, 1.0f, (isSuccess, effect) => --playWaitingCount, playDelay);
						BattleUtility.PlaySE(this, seId, playDelay);
						playAny			= true;
					}
				}
				if (result.isResurrected && resurrectEffect != null)
				{
					++playWaitingCount;
					var resurrectModel		= BattleUtility.GetModel(targetCharacter);
					if (resurrectModel != null)
					{
						// The resurrection coroutine runs on the target's model component when one
						// exists, and otherwise on this phase.
						Utility.StartCoroutineIfExist(resurrectModel, _PlayResurrection(targetCharacter, resurrectEffect, () => --playWaitingCount));
					}
					else
					{
						Utility.StartCoroutineIfExist(this, _PlayResurrection(targetCharacter, resurrectEffect, () => --playWaitingCount));
					}
				}

				if (result.isAttacked)
				{
					if (result.runCharacter == null || result.runCharacter.baseCharacter == null)
					{
						continue;
					}

					var runner	= result.runCharacter.baseCharacter;

					// 与ダメージ判定
					float effectScale = 1.0f;
					// Hit effects on enemies are doubled in size, except in big-boss waves.
					// Targets on the user side always use scale 1.
					if (!result.targetCharacter.baseCharacter.isUser)
					{
						if (!IsBigBossWave)
						{
							effectScale = 2.0f;
						}
					}

					// These attack-up effects pass no callback, so they are not counted in
					// playWaitingCount and the wait does not cover them.
					if (result.attackRateUpByBuff)
					{
						BattleUtility.PlayScaledEffect(targetCharacter, DalnomexResourceDefine.Effect.Battle.ATK_UP_BY_BUFF, effectScale, null, effectDelay);
					}
					if (result.attackRateUpByDebuff)
					{
						BattleUtility.PlayScaledEffect(targetCharacter, DalnomexResourceDefine.Effect.Battle.ATK_UP_BY_DEBUFF, effectScale, null, effectDelay);
					}
					if (result.attackRateUpByAilment)
					{
						BattleUtility.PlayScaledEffect(targetCharacter, DalnomexResourceDefine.Effect.Battle.ATK_UP_BY_AILMENT, effectScale, null, effectDelay);
					}
					if (result.attackRateUpBySelfAttack)
					{
						BattleUtility.PlayScaledEffect(targetCharacter, DalnomexResourceDefine.Effect.Battle.ATK_UP_BY_SELF_ATTACK, effectScale, null, effectDelay);
					}

					string damageSeId	= string.Empty;
					string effectId		= string.Empty;
					// Attribute-specific hit effects and sounds are chosen only for user attacks
					// in big-boss waves. Every other attack uses no attribute at rank 1.
					if (IsBigBossWave && runner.isUser)
					{
						damageSeId		= DalnomexResourceDefine.SE.Battle.GetDamageSeId(runner.weaponType, result.hasCritical, result.hasAttackMiss, result.attackAttribute, result.attackAttributeRank);
						effectId		= DalnomexResourceDefine.Effect.Battle.GetAttackEffectId(runner.weaponType, result.hasCritical, result.hasAttackMiss, result.attackAttribute, result.attackAttributeRank);
					}
					else
					{
						damageSeId		= DalnomexResourceDefine.SE.Battle.GetDamageSeId(runner.weaponType, result.hasCritical, result.hasAttackMiss, null, 1);
						effectId		= DalnomexResourceDefine.Effect.Battle.GetAttackEffectId(runner.weaponType, result.hasCritical, result.hasAttackMiss, null, 1);
					}

					++playWaitingCount;
					BattleUtility.PlayScaledEffect(targetCharacter, effectId, effectScale, (isSuccess, effect) => --playWaitingCount, effectDelay);
					BattleUtility.PlaySE(this, damageSeId, effectDelay);
					playAny			= true;

					// バリア突破のエフェクト
					if (result.noneAttributeImpregnableRank > 0)
					{
						++playWaitingCount;
						BattleUtility.PlayScaledEffect(targetCharacter, DalnomexResourceDefine.Effect.Battle.GetDamageCutEffect(null, result.noneAttributeImpregnableRank), 1.0f, (isSuccess, effect) => --playWaitingCount, effectDelay);
						BattleUtility.PlaySE(this, DalnomexResourceDefine.SE.Battle.GetDamageCutSeId(result.noneAttributeImpregnableRank), effectDelay);
						playAny			= true;
					}
					else if (result.impregnableRanks != null && result.impregnableRanks.Count > 0)
					{
						var attributeImpregnable = result.maxAttributeImpregrableRank;
						if (attributeImpregnable.Item2 > 0)
						{
							++playWaitingCount;
							BattleUtility.PlayScaledEffect(targetCharacter, DalnomexResourceDefine.Effect.Battle.GetDamageCutEffect(attributeImpregnable.Item1, attributeImpregnable.Item2), 1.0f, (isSuccess, effect) => --playWaitingCount, effectDelay);
							BattleUtility.PlaySE(this, DalnomexResourceDefine.SE.Battle.GetDamageCutSeId(attributeImpregnable.Item2), effectDelay);
							playAny			= true;
						}
					}
				}
			}

			// 複数ターゲットのエフェクトは再生順序をコントロールしたいので Wave に対して発行する

			UnityEngine.YieldInstruction wideAllyCoroutine;
			UnityEngine.YieldInstruction wideEnemyCoroutine;

			// Checking the effect dictionaries is enough, because sound IDs are added in the same
			// branch as effect IDs. An empty effect dictionary means no wide-range sound either.
			if (Utility.IsNullOrEmpty(wideRangeUserTargetEffects))
			{
				wideAllyCoroutine	= null;
			}
			else
			{
				wideAllyCoroutine	= Utility.StartCoroutineIfExist(this, _PlayWideRangeEffects(true, Wave.characterCoordinate.GetAllyPositions(), wideRangeUserTargetEffects, wideRangeUserTargetSes));
				playAny				= true;
			}

			if (Utility.IsNullOrEmpty<KeyValuePair<string, float>>(wideRangeEnemyTargetEffects))
			{
				wideEnemyCoroutine	= null;
			}
			else
			{
				// The enemy group is centered on the default enemy position count, not on the
				// positions of the targets actually hit.
				wideEnemyCoroutine	= Utility.StartCoroutineIfExist(this, _PlayWideRangeEffects(false, Wave.characterCoordinate.GetEnemyPositions(BattleDefine.WAVE_ENEMY_DEFAULT_POSITIONS.Length), wideRangeEnemyTargetEffects, wideRangeEnemyTargetSes));
				playAny				= true;
			}

			// Per-target effects are awaited first, then the ally and enemy groups. A 0.3 s tail
			// is added only if something played.
			yield return new WaitWhile(() => playWaitingCount > 0);
			if (wideAllyCoroutine != null)
			{
				yield return wideAllyCoroutine;
			}
			if (wideEnemyCoroutine != null)
			{
				yield return wideEnemyCoroutine;
			}

			if (playAny)
			{
				yield return new WaitForSeconds(0.3F);
			}
			yield break;
		}

		IEnumerator _PlayWideRangeEffects(bool isUser, Vector3[] positions, Dictionary<string, float> effectIds, Dictionary<string, float> seIds)
		{
			// Load time is measured from here so that sound delays can be shortened by the time
			// spent loading.
			var loadStartTime					= Time.time;

			int loadingCount = 0;
			var seResources = new Dictionary<string, Tuple<string, AssetLoader, AudioClip>>();
			foreach (var seId in seIds)
			{
				++loadingCount;
				// Sound effects with no clip, and a second load for an ID already held, have their
				// loader destroyed. Only the first usable clip per ID is kept.
				BattleUtility.LoadSE(this, seId.Key, (loaded) =>
				{
					--loadingCount;
					if (loaded.Item3 == null)
					{
						Destroy(loaded.Item2);
						return;
					}
					if (seResources.ContainsKey(loaded.Item1))
					{
						Destroy(loaded.Item2);
						return;
					}
					seResources.Add(loaded.Item1, loaded);
				});
			}

			var centerPosition			= BattleUtility.GetCenterPosition(positions);

			foreach (var effectId in effectIds)
			{
				++loadingCount;
				var assetBundleName	= BattleUtility.GetEffectAssetBundleName(effectId.Key);
				// The counter drops whether or not preparation succeeded, so a failed effect does
				// not block the wait.
				CachingAssetBundleEffector.Instance.PrepareByEffectDefineId(assetBundleName, effectId.Key, (isSuccess) => --loadingCount);
			}

			// プリロード完了を待機
			yield return new WaitUntil(() => loadingCount == 0);

			// プレイ時間調整のために再生予約前にロード時間を計測しておく
			var loadTime = Time.time - loadStartTime;

			// エフェクト群の再生予約
			foreach (var se in seResources)
			{
				float delay	= 0.0f;
				// If the loaded ID is not a key of seIds, TryGetValue leaves the delay at 0.
				seIds.TryGetValue(se.Key, out delay);

				var seResource	= se.Value;
				// Sounds are pulled earlier by the load time while effects keep their full delay.
				// For example, a delay of 0.5 s and a load time of 0.2 s schedule the sound 0.3 s
				// from now.
				DelayCaller.DelayCall(delay - loadTime, () => BattleUtility.PlaySE(seResource));
			}
			foreach (var effectIdAndDelay in effectIds)
			{
				var	effectId		= effectIdAndDelay.Key;
				var delay			= effectIdAndDelay.Value;
				var define			= CachingAssetBundleEffector.Instance.GetLoadedDefine(effectId);
				var playArgs		= CachingEffectorHelper.CreatePlayArgsFrom(define, transform);
				playArgs.targetBoneTransform	= null;
				// Effects are placed at the center of the side's positions relative to this
				// component's transform. Ally-side effects are shrunk to 70%.
				playArgs.localPosition		= centerPosition;
				if (isUser)
				{
					playArgs.scale				*= 0.7f;
				}
				else
				{
					playArgs.scale				*= 1.0f;
				}

				DelayCaller.DelayCall(delay, () => { string assetBundleName = BattleUtility.GetEffectAssetBundleName(effectId); CachingAssetBundleEffector.Instance.PlayEffectByEffectDefineId(assetBundleName, effectId, playArgs); });
			}
		}

		// スキルモーション
		IEnumerator _PlaySkillMotion(bool isArena)
		{
			if (TriggerSkill == null ||
				TriggerSkill.character == null)
			{
				yield break;
			}

			// Support is the default motion. Attack is used when the skill is not the character's
			// own or when it targets the enemy group. This type matters only in the else branch
			// below.
			var		skillMotionType		= BattleResourceManager.CharacterMotionType.SKILL_SUPPORT;
			if (!TriggerSkill.character.IsOwnSkill(TriggerSkill))
			{
				skillMotionType		= BattleResourceManager.CharacterMotionType.SKILL_ATTACK;
			}
			if (TriggerSkill.target == GameEnum.BattleTargetGroup.ENEMY)
			{
				skillMotionType		= BattleResourceManager.CharacterMotionType.SKILL_ATTACK;
			}

			// Enemy-side skill users get no motion outside arena battles and big-boss waves.
			if (!TriggerSkill.character.isUser && !isArena && !IsBigBossWave)
			{
				yield break;
			}

			var		duration			= 0.0f;

			var model = BattleCharacterModelManager.Instance.GetModel(TriggerSkill.character);
			if (model != null && model.fxMotion != null)
			{
				// While the motion plays, the attack hook plays the attack voice and the
				// collaborator effects are taken from the results. Both are cleared after the
				// motion.
				model.fxMotion.onAttack = () => BattleManager.Instance.PlayVoice(TriggerSkill.character, GameEnum.BattleVoiceScene.ATTACK);
				model.fxMotion.Collaborators = BattleUtility.GetAnimationCollaboratorFXs(TriggerSkill.character, Results.Values);
			}

			if (TriggerSkillMotion != null && TriggerSkill.character.IsOwnSkill(TriggerSkill))
			{
				BattleCharacterModelManager.Instance.PlayMotion(TriggerSkillMotion, model, 0.06f);
				duration	= TriggerSkillMotion.length;
				// The completion wait compares game time against the motion length, starting from
				// this moment.
				float endTime = Time.time + duration;
				_waitForSkillMotionComplete	= new WaitUntil(() => Time.time > endTime);
			}
			else
			{
				duration		= BattleCharacterModelManager.Instance.PlayMotion(TriggerSkill.character, skillMotionType);
			}
			// A zero-length motion ends the coroutine here, without scheduling the return to idle.
			if (duration <= float.Epsilon)
			{
				yield break;
			}

			BattleCharacterModelManager.Instance.PlayMotionDelay(TriggerSkill.character, () => Wave.SelectIdleMotion(TriggerSkill.character), duration);

			yield return new WaitForSeconds(duration);

			if (model != null && model.fxMotion != null)
			{
				model.fxMotion.onAttack = null;
				model.fxMotion.Collaborators = null;
			}
			yield break;
		}

		/// <summary>
		/// Plays voice and damage motions at once, skipping null entries, entries for which
		/// IsOwnSkill is true and motions without length. It returns the longest duration; for
		/// example, motions of 0.8 s and 1.2 s return 1.2.
		/// </summary>
		float _PlayBigBossBattleDamagedMotion(List<KeyValuePair<BattleCharacterInfo, AttachEffect.AttachEffectTempResult>> resultList)
		{
			float motionTime	= 0.0f;

			foreach (var result in resultList)
			{
				var resultCharacter = result.Key;
				if (resultCharacter == null)
				{
					continue;
				}
				if (resultCharacter.IsOwnSkill(TriggerSkill))
				{
					continue;
				}

				var voiceScene = result.Value.hasCritical ? GameEnum.BattleVoiceScene.CRITICAL : GameEnum.BattleVoiceScene.DAMAGE;
				BattleManager.Instance.PlayVoice(resultCharacter, voiceScene);

				var duration	= BattleCharacterModelManager.Instance.PlayMotion(resultCharacter, Wave.SelectIdleDamageMotion(resultCharacter));
				if (duration <= 0.0f)
				{
					continue;
				}

				BattleCharacterModelManager.Instance.PlayMotionDelay(resultCharacter, () => Wave.SelectIdleMotion(resultCharacter), duration: duration, delay: BOSS_DROP_INTERVAL);

				motionTime		= Mathf.Max(motionTime, duration);
			}

			return motionTime;
		}

		IEnumerator _PlayBigBossBattleDamagedMotion(bool isSkipMode, List<KeyValuePair<BattleCharacterInfo, AttachEffect.AttachEffectTempResult>> resultList, Action<bool> onPlayDamage)
		{
			if (Utility.IsNullOrEmpty(resultList))
			{
				onPlayDamage.InvokeSafe(false);
				yield break;
			}

			// Death state is read once, here, before any motion plays.
			var deadCharacters		= resultList.FindAll((kv) => kv.Key.isDie);
			// Outside skip mode without a trigger motion, motions play immediately and deaths or
			// the boss finish play next. The callback fires only after all of that, which also
			// delays _Play's damage numbers.
			if (!isSkipMode && TriggerSkillMotion == null)
			{
				// スキップ判定がないとエフェクトが重なってしまい、エフェクトの見栄えがおかしくなることがあるので判定する
				yield return new WaitForSeconds(_PlayBigBossBattleDamagedMotion(resultList));
				if (BossFinish != null)
				{
					yield return BossFinish.Play();
				}
				else
				{
					yield return Utility.StartCoroutineIfExist(this, _PlayDie(deadCharacters));
				}
				onPlayDamage.InvokeSafe(false);
				yield break;
			}

			float damageDelay				= BattleCharacterModelManager.Instance.FindEventTime(BattleDefine.MotionEventName.ON_DAMAGE, TriggerSkillMotion);
			float damageMotionDuration		= 0.0f;
			// Damage motions start at the ON_DAMAGE event time, and the callback reports true at
			// that moment.
			DelayCaller.DelayCall(damageDelay, () =>
			{
				// スキル攻撃時にはスキルを発動したキャラクターのモーションが伴う
				// まとめてモーション再生させると常時ダメージエフェクトでモーションが頻繁にリセットされるのでモーションは再生しない
				damageMotionDuration = _PlayBigBossBattleDamagedMotion(resultList);
				onPlayDamage.InvokeSafe(true);
			});

			// 攻撃が成功した時
			if (resultList.Exists((kv) => kv.Value.sumOfAttackedDamage > 0))
			{
				// 画面揺れを攻撃ヒットにあわせるための調整
				float shakeTime	= BattleCharacterModelManager.Instance.FindEventTime(BattleDefine.MotionEventName.PLAY_SHAKE, TriggerSkillMotion);
				// モーション途中のダメージモーション開始タイミングで画面揺れを入れて調整する
				if (Mathf.Approximately(shakeTime, 0.0f))
				{
					shakeTime	= damageDelay;
					if (Mathf.Approximately(shakeTime, 0.0f))
					{
						shakeTime	= 1.0f / 8.0f;
					}

					DelayCaller.DelayCall(shakeTime, () => BattleUIManager.Instance.Shake3DTexture(15.0f));
				}
			}

			yield return new WaitForSeconds(damageDelay);

			// damageMotionDuration is read when the next line runs. It holds the delayed call's
			// value only if that call has run by then, and this frame wait gives it that chance.
			yield return 0;		// Wait a frame

			yield return new WaitForSeconds(damageMotionDuration);

			if (BossFinish != null)
			{
				yield return BossFinish.Play();
			}
			else
			{
				yield return Utility.StartCoroutineIfExist(this, _PlayDie(deadCharacters));
			}
		}

		IEnumerator _PlayDamagedMotion(bool isSkipMode, List<KeyValuePair<BattleCharacterInfo, AttachEffect.AttachEffectTempResult>> resultList, Action<bool> onPlayDamage)
		{
			if (Utility.IsNullOrEmpty(resultList))
			{
				onPlayDamage.InvokeSafe(false);
				yield break;
			}

			// In skip mode a 15.0 shake fires at 0.125 s. Outside skip mode this branch never
			// shakes.
			if (isSkipMode)
			{
				// スキップ判定がないとエフェクトが重なってしまい、エフェクトの見栄えがおかしくなることがあるので判定する
				DelayCaller.DelayCall(0.125f, () => BattleUIManager.Instance.Shake3DTexture(15.0f));
			}

			var deadCharacters		= resultList.FindAll((kv) => kv.Key.isDie);

			float motionTime = 0.0f;
			foreach (var result in resultList)
			{
				var resultCharacter = result.Key;
				if (resultCharacter == null)
				{
					continue;
				}
				if (resultCharacter.IsOwnSkill(TriggerSkill))
				{
					// スキルモーションを優先する
					continue;
				}

				var voiceScene = result.Value.hasCritical ? GameEnum.BattleVoiceScene.CRITICAL : GameEnum.BattleVoiceScene.DAMAGE;
				BattleManager.Instance.PlayVoice(resultCharacter, voiceScene);

				var duration	= BattleCharacterModelManager.Instance.PlayMotion(resultCharacter, Wave.SelectIdleDamageMotion(resultCharacter));
				if (duration <= float.Epsilon)
				{
					continue;
				}

				// BOSSは死亡時に修正
				BattleCharacterModelManager.Instance.PlayMotionDelay(resultCharacter, () => Wave.SelectIdleMotion(resultCharacter), duration: duration, delay: BOSS_DROP_INTERVAL);

				motionTime		= Mathf.Max(motionTime, duration);
			}

			// Reports true even when every motion was skipped, then waits for the longest damage
			// motion before deaths or the boss finish.
			onPlayDamage.InvokeSafe(true);

			yield return new WaitForSeconds(motionTime);

			if (BossFinish != null)
			{
				yield return BossFinish.Play();
			}
			else
			{
				yield return Utility.StartCoroutineIfExist(this, _PlayDie(deadCharacters));
			}
		}

		IEnumerator _PlayPoisonDamageMotion(List<KeyValuePair<BattleCharacterInfo, AttachEffect.AttachEffectTempResult>> resultList)
		{
			if (Utility.IsNullOrEmpty(resultList))
			{
				yield break;
			}

			var deadCharacters		= resultList.FindAll((kv) => kv.Key.isDie);

			// 戦闘位置が変わって部下が眼前にくるみたいなことがあるのでインデックス順に表示する
			resultList.Sort((r0, r1) => r0.Key.index - r1.Key.index);

			int waitForPlayEffectCount	= 0;
			float maxDamageMotionTime	= 0.0f;
			foreach (var result in resultList)
			{
				BattleCharacterInfo characterInfo = result.Key;

				string poisonEffect			= DalnomexResourceDefine.Effect.Battle.GetOnceEffectId(AttachEffect.AttachEffectType.POISON, result.Value.maxPoisonRank, result.Value.sumOfPoisonDamage, false);

				++waitForPlayEffectCount;
				// Each target's damage motion, voice and return to idle start only when its poison
				// effect reports back. maxDamageMotionTime is updated from those callbacks.
				BattleUtility.PlayScaledEffect(characterInfo, poisonEffect, (isSuccess, effect) =>
				{
					--waitForPlayEffectCount;

					var duration	= BattleCharacterModelManager.Instance.PlayMotion(characterInfo, Wave.SelectIdleDamageMotion(characterInfo));
					BattleManager.Instance.PlayVoice(characterInfo, GameEnum.BattleVoiceScene.DAMAGE);
					// 死亡時以外はアタッチメントなしのアイドルに強制で戻す
					BattleCharacterModelManager.Instance.PlayMotionDelay(characterInfo, () => Wave.SelectIdleMotion(characterInfo), duration: duration, delay: BOSS_DROP_INTERVAL);
					maxDamageMotionTime		= Mathf.Max(maxDamageMotionTime, duration);
				});
				BattleUtility.PlaySE(base.gameObject, DalnomexResourceDefine.SE.Battle.GetOnceSeId(AttachEffect.AttachEffectType.POISON, result.Value.maxPoisonRank, result.Value.sumOfPoisonDamage, false));

				// One frame between targets staggers the poison effects in index order.
				yield return 0;
			}

			yield return new WaitWhile(() => waitForPlayEffectCount > 0);

			// Waits at least 0.4 s, or longer if a damage motion was longer.
			yield return new WaitForSeconds(Mathf.Max(_FOCUS_IN_DURATION, maxDamageMotionTime));

			var playAnySpecialPhase			= false;
			if (BossFinish != null)
			{
				playAnySpecialPhase			= true;
				yield return BossFinish.Play();
			}

			// 先にボスの撃破演出をしたい場合がある
			// その場合は VictoryFinishOut で撃破演出をやってるんで上の playAnySpecialPhase がある分は無視する
			if (!playAnySpecialPhase)
			{
				yield return Utility.StartCoroutineIfExist(this, _PlayDie(deadCharacters));
			}
		}

		private IEnumerator _PlayDie(List<KeyValuePair<BattleCharacterInfo, AttachEffect.AttachEffectTempResult>> dieList)
		{
			if (Utility.IsNullOrEmpty(dieList))
			{
				yield break;
			}

			if (_diePlayedCharacters == null)
			{
				_diePlayedCharacters = new List<BattleCharacterInfo>();
			}

			bool isPlaying	= false;
			List<YieldInstruction>	deadCoroutineList	= new List<YieldInstruction>();
			foreach (var result in dieList)
			{
				// Characters already handled in this run are skipped. Registering before starting
				// the fade keeps a later call from the other branch from adding them again.
				if (_diePlayedCharacters.Contains(result.Key))
				{
					continue;
				}
				_diePlayedCharacters.Add(result.Key);

				YieldInstruction coroutine	= _PlayDie(result.Key);
				if (coroutine != null)
				{
					deadCoroutineList.Add(coroutine);
				}
				// The reward drop starts for every newly dead character, even one without a model.
				Utility.StartCoroutineIfExist(this, DropReward(result.Key));		// Wait はしない
				isPlaying			= true;
			}

			// 再生する場合は duration を考慮して処理を待機
			if (isPlaying)
			{
				foreach (var coroutine in deadCoroutineList)
				{
					yield return coroutine;
				}
			}
		}

		/// <summary>
		/// Returns null when the character has no model. Otherwise it plays the dying voice, the
		/// death sound and the DEAD motion, held for at least about 1.77 s, then fades to
		/// transparent black over the motion's last 0.267 s. For example, a 2.0 s motion fades from
		/// 1.733 s to 2.0 s.
		/// </summary>
		private YieldInstruction _PlayDie(BattleCharacterInfo character)
		{
			var characterModel 	= BattleUtility.GetModel(character);
			if (characterModel == null)
			{
				return null;
			}

			BattleCharacterModelManager.Instance.StopEffects(character);

			BattleManager.Instance.PlayVoice(character, GameEnum.BattleVoiceScene.DYING);

			// 死亡SEをしているが、モブとボス2種類で別のものを鳴らしてもいいかもしれない
			BattleUtility.PlaySE(this.gameObject, DalnomexResourceDefine.SE.Battle.DEAD);

			float playDuration	= BattleCharacterModelManager.Instance.PlayCharacterMotion(character, BattleResourceManager.CharacterMotionType.DEAD, 0.3f, 0.0f);
			// 死亡モーションの最低再生時間を確保する
			playDuration		= Mathf.Max(playDuration, 1.7666667f);

			// Outside arena battles, enemies get the death effect 4/60 s before the fade ends, but
			// only if the model is still active then.
			if (!IsArena && !character.isUser)
			{
				// フェードアウト時点で反応するようにしたい(デザイン仕様)
				const float deadEffectOffset			= 4f / 60f;		// 4フレーム前に再生
				string assetBundleName					= BattleUtility.GetEffectAssetBundleName(DalnomexResourceDefine.Effect.Battle.DEAD);
				CachingAssetBundleEffector.Instance.PrepareByEffectId(assetBundleName, DalnomexResourceDefine.Effect.Battle.DEAD);

				DelayCaller.DelayCall(playDuration - deadEffectOffset, () =>
				{
					if (characterModel != null && characterModel.GetModelActive())
					{
						CachingAssetBundleEffector.Instance.PlayEffectByEffectId(assetBundleName, DalnomexResourceDefine.Effect.Battle.DEAD, characterModel.transform);
					}
				});
			}
			// The color setter and the final deactivation check isDie each time. A character
			// revived during the fade keeps its color and stays active.
			return DOTween.To(() => characterModel.color, (c) => { if (character.isDie) { characterModel.color = c; } }, new Color(0.0f, 0.0f, 0.0f, 0.0f), 0.26666668f).SetDelay(playDuration - 0.26666668f).OnComplete(() => { if (character.isDie) { characterModel.SetModelActive(false); } }).WaitForCompletion();
		}

		/// <summary>
		/// Passes the rewards to the wave, then shows drop models and waits until they finish.
		/// Treasure takes precedence over Luna, and Luna is shown only when there is no treasure
		/// and ignoreLuna is false. A null or empty reward list does nothing.
		/// </summary>
		public IEnumerator DropReward(BattleCharacterInfo die, bool ignoreLuna = false)
		{
			var rewards					= die.DropRewards();
			if (Utility.IsNullOrEmpty(rewards))
			{
				yield break;
			}

			Wave.DropReward(rewards);

			bool hadLuna				= false;
			bool hadTreasure			= false;
			int rarity					= 0;
			var dropModelNames			= new List<string>();
			foreach (var reward in rewards)
			{
				if (reward.IsLuna)
				{
					hadLuna				= true;
				}
				else if (reward.IsTreasure)
				{
					hadTreasure			= true;
					// Bosses drop one box per treasure reward, each at its own rarity. Other
					// characters drop a single box at the highest rarity found.
					if (die.isBoss)
					{
						dropModelNames.Add(GameEnumExtend.GetDropModelName(GameEnumExtend.Parse<GameEnum.TreasureBoxType>(reward.rarity)));
					}
					else
					{
						rarity			= Mathf.Max(reward.rarity, rarity);
					}
				}
			}
            // For non-bosses a box name is added even without treasure, at rarity 0. It is used
            // only when hadTreasure is true.
            if (!die.isBoss)
            {
                dropModelNames.Add(GameEnumExtend.GetDropModelName(GameEnumExtend.Parse<GameEnum.TreasureBoxType>(rarity)));
            }


			bool isPlaying				= false;
			if (hadTreasure)
			{
				isPlaying				= true;

				AudioClip bossDropSe	= null;
				AssetLoader bossDropSeLoader = null;
				if (die.isBigBoss)
				{
					// Load ~ 再生までの間にプリロードしてしまう
					BattleUtility.LoadSE(this, DalnomexResourceDefine.SE.Battle.BOSS_DROP, (loaded) =>
					{
						bossDropSeLoader	=  loaded.Item2;
						bossDropSe			=  loaded.Item3;
					});
					// The big-boss drop sound plays 5/3 s after the drop starts, and only if it
					// has finished loading by then.
					DelayCaller.DelayCall(this, 5.0F / 3.0f, () =>
					{
						if (bossDropSe != null)
						{
							SoundManager.PlaySE(bossDropSe);
						}
					});
				}
				// Drops are staggered by 0.1 s, and only the last one's callback ends the wait.
				// For example, three boxes drop at 0, 0.1 and 0.2 s, and the third finishing
				// releases the coroutine.
				for (int i = 0; i < dropModelNames.Count; ++i)
				{
					Action callback	= null;
					if (dropModelNames.Count <= i + 1)
					{
						callback	= () => isPlaying = false;
					}
					float delay		= BOSS_DROP_INTERVAL * i;
					BattleUIManager.Instance.GetDropManager().DropModel(dropModelNames[i], die, callback, delay);
				}
			}
			else if (hadLuna && !ignoreLuna)
			{
				isPlaying				= true;
				BattleUIManager.Instance.GetDropManager().DropModel(DalnomexResourceDefine.PropModel.LUNA, die, () => isPlaying = false, 0.0f);
			}

			yield return new WaitWhile(() => isPlaying);
		}

		private bool _IsBossDeadCameraSituation(List<KeyValuePair<BattleCharacterInfo, AttachEffect.AttachEffectTempResult>> resultList)
		{
			return false;
		}

		/// <summary>
		/// True only when the list has big-boss entries, none of them alive, and the first one's
		/// DEAD motion has CAMERA animation data.
		/// </summary>
		private bool _IsBigBossDeadCameraSituation(List<KeyValuePair<BattleCharacterInfo, AttachEffect.AttachEffectTempResult>> resultList)
		{
			if (resultList == null)
			{
				return false;
			}

			// ボスが死亡している
			var bigBossResults	= resultList.FindAll((r) => r.Key.isBigBoss);
			if (bigBossResults.Count == 0)
			{
				return false;
			}
			// 生存しているボスが存在
			if (bigBossResults.Exists((b) => b.Key.isAlive))
			{
				return false;
			}

			// として退場演出があるのかを判断
			var bigBoss = bigBossResults[0].Key;
			var motion = BattleResourceManager.Instance.GetMotionDefine(bigBoss, BattleResourceManager.CharacterMotionType.DEAD);
			if (motion == null || motion.GetAnimationData(MotionDefine.AnimationType.CAMERA) == null)
			{
				return false;
			}
			return true;
		}

		private void _SetupBossFinish(List<KeyValuePair<BattleCharacterInfo, AttachEffect.AttachEffectTempResult>> resultList)
		{
			// Looks for the first entry flagged isBoss. Find returns a default pair with a null
			// key when none matches, which the null check below handles.
			var bossCharacterInfo	= resultList.Find((kv) => kv.Key != null && kv.Key.isBoss).Key;
			if (bossCharacterInfo == null)
			{
				return;
			}
			// The boss finish component is added alongside this phase and initialized with this
			// phase and the boss.
			BossFinish				= this.AddComponent<BossFinishPhase>();
			BossFinish.Initialize(this, bossCharacterInfo);
		}

		public CustomYieldInstruction WaitForBossFinish()
		{
			if (BossFinish == null)
			{
				return null;
			}
			// BossFinish is never set back to null in this class. The wait ends when that
			// component is destroyed, which Unity's overloaded equality reports as null.
			return new WaitWhile(() => BossFinish != null);
		}
	}
}
