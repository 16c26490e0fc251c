/*
 * Continue phase component. The coroutine revives dead allies and updates the continue bookkeeping
 * between the checksum callback and the update callback. It then plays one shared revival effect
 * and each model's rebirth motion, and finally destroys this component. Because the state changes
 * sit between the two callbacks, the check sees the pre-revival state and the update sees the
 * revived one. The phase ends only after the longest rebirth motion has elapsed.
 */
using TalsaRa;
using Game.Log;
using Dalnomex;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	public partial class BattleContinuePhase : MonoBehaviourExtend
	{
		/// <summary>
		/// Returns the coroutine, so a caller can yield on it until the whole phase, including
		/// teardown, is done.
		/// </summary>
		public YieldInstruction Execute (BattleWave wave, BattleExecuteInfo executeInfo, Action checksumAction, Action updatesumAction)
		{
			return StartCoroutine (_Execute (wave, executeInfo, checksumAction, updatesumAction));
		}

		/// <summary>
		/// Revives every fallen ally at full health and counts the continue (each one also grants
		/// another turn limit), with the checksum checked before and sealed after; the revive key
		/// is cleared so a later defeat asks again. Then plays the revival and removes itself.
		/// </summary>
		private IEnumerator _Execute (BattleWave wave, BattleExecuteInfo executeInfo, Action checksumAction, Action updatesumAction)
		{
			if (checksumAction != null) {
				checksumAction ();
			}
			var continueCharacterList = executeInfo.GetAllyCharacter (0, c => c.isDie);
			foreach (var character in continueCharacterList) {
				character.Resurrection (character.totalHealth);
			}
			executeInfo.userPlayingInfo.CountUpContinue ();
			executeInfo.apiCacheInfo.UpdateReviveCacheKey (null);
			if (updatesumAction != null) {
				updatesumAction ();
			}

			yield return _PlayContinueEffects (wave, continueCharacterList);
			_TearDown ();
		}

		private IEnumerator _PlayContinueEffects (BattleWave wave, List<BattleCharacterInfo> continueCharacterList)
		{
			// With no one revived, no effect, sound or motion plays.
			if (Utility.IsNullOrEmpty (continueCharacterList)) {
				yield break;
			}

			var characterList = new List<BattleCharacterInfo> (continueCharacterList);
			// Sorts a copy by index, which leaves the passed list in its original order.
			characterList.Sort ((c0, c1) => {
				return c0.index - c1.index;
			});

			// Cleared either by a failed prepare or by the play callback. Until then, the
			// WaitWhile below holds the coroutine.
			var waitForPlayEffect = true;
			var assetBundleName = BattleUtility.GetEffectAssetBundleName (DalnomexResourceDefine.Effect.Battle.CONTINUE_ALL);
			MonoBehaviourExtendSingleton<CachingAssetBundleEffector>.Instance.PrepareByEffectDefineId(assetBundleName, DalnomexResourceDefine.Effect.Battle.CONTINUE_ALL, isSuccess => {
				if (!isSuccess) {
					waitForPlayEffect = false;
					return;
				}

				var characterPositionList = new List<Vector3> ();
				foreach (var characterInfo in characterList) {
					var model = BattleUtility.GetModel (characterInfo);
					// Characters without a model are left out, so the effect centers on the models
					// that exist.
					if (model != null) {
						characterPositionList.Add (model.transform.position);
					}
				}
				var playArgs = CachingEffectorHelper.CreatePlayArgsFrom(
					MonoBehaviourExtendSingleton<CachingAssetBundleEffector>.Instance.GetLoadedDefine(DalnomexResourceDefine.Effect.Battle.CONTINUE_ALL),
					transformSafe,
					false);
				playArgs.targetBone = null;
				// The effect is placed at the center of the revived models' positions instead of
				// on a bone.
				playArgs.localPosition = BattleUtility.GetCenterPosition (characterPositionList.ToArray ());
				MonoBehaviourExtendSingleton<CachingAssetBundleEffector>.Instance.PlayEffectByEffectDefineId(assetBundleName, DalnomexResourceDefine.Effect.Battle.CONTINUE_ALL, playArgs, effect => {
					waitForPlayEffect = false;
					if (effect != null) {
						effect.SetLayer (12);
					}
				});
			});
			yield return new WaitWhile (() => {
				return waitForPlayEffect;
			});
			// SE再生
			BattleUtility.PlaySE (this, DalnomexResourceDefine.SE.Battle.CONTINUE);
			// 継続キャラ復活モーション再生
			var maxMotionDuration = 0.0f;
			foreach (var character in characterList) {
				var characterInfo = character;
				var model = BattleUtility.GetModel (characterInfo);
				if (model == null) {
					continue;
				}

				model.SetModelActive (true);
				model.color = Color.white;
				var motionDuration = MonoBehaviourExtendSingleton<BattleCharacterModelManager>.Instance.PlayMotion (characterInfo, BattleResourceManager.CharacterMotionType.REBIRTH, null);
				// After the rebirth motion, each character is sent into the idle motion that the
				// wave picks for it through this delegate.
				Func<BattleResourceManager.CharacterMotionType> getMotionType = delegate() {
					var characterMotionType = wave.SelectIdleMotion(characterInfo);
					return characterMotionType;
				};
				MonoBehaviourExtendSingleton<BattleCharacterModelManager>.Instance.PlayMotionDelay (characterInfo, getMotionType, motionDuration);
				maxMotionDuration = Mathf.Max (maxMotionDuration, motionDuration);
			}
			// Waits for the longest rebirth motion, so teardown follows every model's rebirth.
			yield return new WaitForSeconds (maxMotionDuration);
		}

		private void _TearDown ()
		{
			// Destroys only this component, not its GameObject.
			Destroy (this);
		}
	}
}
