/*
 * Big boss transformation sequence. It waits for the break effect to load, then shows a Spine
 * animation on the UI and plays the effect. The boss and child break motions run together while
 * the child models fade out and the character panel is hidden. Once both motions end, the panel
 * returns and the next mode's idle motion is prewarmed. LateUpdate keeps the spawned effect 2.5
 * units in front of the main camera, facing it.
 */
using System.Collections;
using TalsaRa;
using Dalnomex;
using Spine.Unity;
using UnityEngine;
using Game.Log;

namespace Game
{
	// </summary>
	// 大ボスの変身演出演出を再生するフェーズ。
	// </summary>
	public class BigBossBreakPhase : AbstBigBossPhase
	{
		// </summary>
		// 変身時専用Spine表示
		// </summary>
		private SkeletonAnimation _breakSpine;

		/// <summary>
		/// Set by the play callback. LateUpdate does nothing until it is non-null.
		/// </summary>
		private CachingEffect _cachingEffect = null;

		/// <summary>
		/// 変身時Spineプレハブへのパス
		/// </summary>

		private readonly string _SPINE_PREFAB_PATH = "Prefabs/Spine/BigBossBreak";

		protected override IEnumerator _PlayCoroutine ()
		{
			// Assetbundle読込完了まで待つ。
			var effectAssetbundleName = BattleUtility.GetEffectAssetBundleName(DalnomexResourceDefine.Effect.Battle.BIG_BOSS_BREAK);
			var isLoadedEffect = false;
			// The flag is set on failure as well as success, so a failed load still lets the phase
			// go on.
			MonoBehaviourExtendSingleton<CachingAssetBundleEffector>.Instance.PrepareByEffectId(effectAssetbundleName, DalnomexResourceDefine.Effect.Battle.BIG_BOSS_BREAK, (success) => {
				isLoadedEffect = true;
			});
			yield return new WaitUntil (() => {
				return isLoadedEffect;
			});

			Debug.Log (TextUtility.GetUnityColorString(Color.cyan, this.GetType().Name + " " + this._bigBossInfo));

			_PlaySpineAnimation ();

			MonoBehaviourExtendSingleton<CachingAssetBundleEffector>.Instance.PlayEffectByEffectId(effectAssetbundleName, DalnomexResourceDefine.Effect.Battle.BIG_BOSS_BREAK, transform, (_effect) => {
				this._cachingEffect = _effect;
				_effect.gameObject.layer = 12;
			});

			// Both motion coroutines start before any wait, so the boss and the children play at
			// the same time. The children then settle into DOWN.
			var bossMotionCoroutine = StartCoroutine (
				                          _PlayBossMotion (
					                          BattleResourceManager.CharacterMotionType.BREAK,
					                          BattleResourceManager.CharacterMotionType.DOWN
				                          )
			                          );
			var childMotionCoroutine = StartCoroutine (
				                           _PlayChildMotion (
					                           BattleResourceManager.CharacterMotionType.BREAK,
					                           (c) => BattleResourceManager.CharacterMotionType.DOWN
				                           )
			                           );
			_bigBossChildCharacters.ForEach ((child) => {
				MonoBehaviourExtendSingleton<BattleCharacterModelManager>.Instance.StopEffects (child);
			});
			// The callback deactivates each child model when its fade reports back.
			_FadeOutChildModels ((c) => {
				MonoBehaviourExtendSingleton<BattleCharacterModelManager>.Instance.SetCharacterActive (c, false);
			});
			MonoBehaviourExtendSingleton<BattleUIManager>.Instance.GetCharacterPanel ().Hide ();

			// Both motions are already running, so this order only means the phase resumes after
			// the longer one.
			yield return childMotionCoroutine;
			yield return bossMotionCoroutine;
			MonoBehaviourExtendSingleton<BattleUIManager>.Instance.GetCharacterPanel ().Show ();

			_wave.PrewarmIdleMotion (_bigBossInfo.nextMode);
		}


		public void LateUpdate ()
		{
			if (_cachingEffect == null) {
				return;
			}
			var mainCamera = GameCameraController.Instance.GetMainCamera ();
			if (mainCamera == null) {
				return;
			}
			_cachingEffect.transform.position = mainCamera.transform.position + mainCamera.transform.forward * 2.5f;
			_cachingEffect.transform.LookAt (mainCamera.transform.position);
	
		}


		// 変身用Spineを表示。
		private void _PlaySpineAnimation ()
		{
			// The Spine instance is created once and reused by later calls. If the prefab fails to
			// load, the error below is logged and nothing plays.
			if (_breakSpine == null) {
				// 変身用Spineインスタンス化。
				var _breakSpinePrefab = Resources.Load<SkeletonAnimation> (_SPINE_PREFAB_PATH);
				if (_breakSpinePrefab != null) {
					_breakSpine = UnityEngine.Object.Instantiate (_breakSpinePrefab);
					// When the track ends, the animation name is cleared and the object hidden, so
					// a later call starts it afresh.
					_breakSpine.state.End += (state, trackIndex) => {
						// Spineが再生し終わったらアニメーションを消す。
						_breakSpine.AnimationName = null;
						// Spine自体をHideにしておく
						_breakSpine.gameObject.SetActive(false);
					};

					// CanvasKeepをうつしておく。
					MonoBehaviourExtendSingleton<BattleUIManager>.Instance.AddChild (_breakSpine.gameObject);
					// _breakSpineのTransformをはがす。
					_breakSpine.transform.localPosition = Vector3.zero;
					_breakSpine.transform.localRotation = Quaternion.identity;
					_breakSpine.transform.localScale = Vector3.one;

					// Break用Spineの初期状態はOFF
					_breakSpine.gameObject.SetActive(false);
				}
			}

			if (_breakSpine == null) {
				Debug.LogError ("_breakSpine == null");
				return;
			}

			// Spine再生開始。
			_breakSpine.gameObject.SetActive (true);
			_breakSpine.AnimationName = "animation";
			// Updating at once applies the new animation name without waiting a frame.
			_breakSpine.Update();
		}

	}
}
