/*
 * Plays a joint attack cut-in in which an attacker and a cheerer perform their paired motions.
 * Play cancels any running playback and then starts a coroutine that looks up both motions, starts
 * a screenshot fade, resets the stage, both characters, the camera and the active model list,
 * schedules a Spine overlay, and plays the voice and motions. It then waits for the longer motion,
 * fades again and restores the stage. IsPlay and _coroutine are the state shared by Play, Stop and
 * the coroutine.
 */
using UnityEngine;
using System.Collections;

namespace Game
{
	// ソウルリンクをみんなで見るやつ
	public class BattleSoullinkAnimation : MonoBehaviour
	{
		/// <summary>
		/// True from Play until the coroutine clears it or is stopped; skip mode never sets it.
		/// </summary>
		public bool IsPlay{ get; private set; }
		private BattleCharacterInfo _attacker;		// 攻撃役
		private BattleCharacterInfo _cheerer;		// 応援役
		private bool _skipMode;						// スキップモードか？
		private Coroutine _coroutine;				// 再生中
		private Spine.Unity.SkeletonAnimation _soullinkSpine;	// Spine管理クラス
		private readonly string _SPINE_PREFAB_PATH = "Prefabs/Spine/Soullink";	// 使用するSpineの入っているプレファブパス

		/// <summary>
		/// Calling Stop first means a second Play cancels the first one mid-sequence, and the
		/// cancelled coroutine never reaches its closing steps, so the stage stays in whatever
		/// state it had reached.
		/// </summary>
		public void Play (BattleCharacterInfo attacker, BattleCharacterInfo cheerer, bool skipMode = false)
		{
			Stop ();

			// A skip-mode call has already run Stop, so it still cancels any running playback
			// while starting nothing.
			_skipMode = skipMode;
			if (_skipMode)
				return;

			IsPlay = true;
			_attacker = attacker;
			_cheerer = cheerer;

			_coroutine = StartCoroutine (_ExecuteSoullinkAnimation ());
		}

		// 再生停止
		public void Stop ()
		{
			if (_coroutine != null) {
				StopCoroutine (_coroutine);
				_coroutine = null;
			}

			IsPlay = false;
		}

		// 実行
		IEnumerator _ExecuteSoullinkAnimation ()	
		{
			var attackerMotion = TalsaRa.MonoBehaviourExtendSingleton<BattleResourceManager>.Instance.GetMotionDefine (_attacker, BattleResourceManager.CharacterMotionType.SOULLINK_ATTACK);
			var cheererMotion = TalsaRa.MonoBehaviourExtendSingleton<BattleResourceManager>.Instance.GetMotionDefine (_cheerer, BattleResourceManager.CharacterMotionType.SOUNLINK_CHEER);
			// If either motion is missing, the error is logged and Stop clears IsPlay before
			// anything on screen has changed.
			if (attackerMotion == null || cheererMotion == null) {
				Debug.LogErrorFormat (this, "not found soullink motion. attacker:{0}, cheerer:{1}", attackerMotion, cheererMotion);
				Stop ();
				yield break;
			}

			TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.ShowScreenshotAndFadeOut(0.3f);
			// Waits one frame after starting the fade, so the stage and character resets below run
			// on the next frame.
			yield return 0;

			// 窓演出も0.3秒で終わるので、Updateすると同じぐらい表示されます。
			TalsaRa.MonoBehaviourExtendSingleton<BattleManager>.Instance.stage.UpdateBasicStageTransform (true);
			BattleUtility.SetupDefaultTransformAndMesh (_attacker);
			BattleUtility.SetupDefaultTransformAndMesh (_cheerer);
			GameCameraController.Instance.basePosition = Vector3.zero;
			GameCameraController.Instance.baseRotation = Quaternion.identity;
			// Passes only the two participants' model indices to SetCharacterActiveList.
			TalsaRa.MonoBehaviourExtendSingleton<CharacterManager>.Instance.SetCharacterActiveList (new int[]{ _attacker.modelIndex, _cheerer.modelIndex });

			// spineのアニメーション
			_PlaySpineAnimation ();

			TalsaRa.MonoBehaviourExtendSingleton<BattleManager>.Instance.PlayVoice(_cheerer, GameEnum.BattleVoiceScene.CRITICAL);
			TalsaRa.MonoBehaviourExtendSingleton<BattleCharacterModelManager>.Instance.PlayMotion (_attacker, BattleResourceManager.CharacterMotionType.SOULLINK_ATTACK, attackerMotion);
			TalsaRa.MonoBehaviourExtendSingleton<BattleCharacterModelManager>.Instance.PlayMotion (_cheerer, BattleResourceManager.CharacterMotionType.SOUNLINK_CHEER, cheererMotion);
			BattleUtility.SetWeaponVisibility (_cheerer, false);
			
			// The wait covers whichever motion is longer: with an attacker motion of 2.5 s and a
			// cheerer motion of 3.0 s, the coroutine waits 3.0 s.
			var duration = Mathf.Max (attackerMotion.length, cheererMotion.length);
			var playingMotion = new WaitForSeconds (duration);
			yield return playingMotion;

			TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.ShowScreenshotAndFadeOut(0.3f);
			// IsPlay turns false one frame before the stage is restored and _coroutine is cleared,
			// so anything polling IsPlay resumes slightly before the coroutine fully ends.
			IsPlay = false;
			yield return 0;

			TalsaRa.MonoBehaviourExtendSingleton<BattleManager>.Instance.stage.UpdateBasicStageTransform (false);
			_coroutine = null;
		}

		// Spineの再生
		void _PlaySpineAnimation ()
		{
			// 生成
			if( _soullinkSpine == null ){
				// The prefab is loaded and instantiated only while no instance exists, so later
				// plays reuse the same object; if the load fails, the field stays null and the
				// next play tries again.
				var prefab = Resources.Load<Spine.Unity.SkeletonAnimation> (_SPINE_PREFAB_PATH);
				if( prefab != null )
				{
					_soullinkSpine = Object.Instantiate (prefab);
					// 再生終了でアニメーションを解除して非表示に
					_soullinkSpine.state.End += ( state, trackIndex ) => {
						_soullinkSpine.AnimationName = null;
						_soullinkSpine.gameObject.SetActive( false );
					};

					// 親子関係、位置情報をセット
					TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.AddChild( _soullinkSpine.gameObject );
					_soullinkSpine.transform.localPosition    = Vector3.zero;
					_soullinkSpine.transform.localRotation	  = Quaternion.identity;
					_soullinkSpine.transform.localScale       = Vector3.one;
					// 起動時は非表示
					_soullinkSpine.gameObject.SetActive( false );
				}
			}
			
			// 再生
			TalsaRa.DelayCaller.DelayCall( 0.71f, () => {
				// This runs 0.71 s after scheduling, on a timer separate from the coroutine, so
				// Stop does not cancel it; it also covers a prefab that failed to load.
				if( _soullinkSpine == null ){
					Debug.LogError( "_soullinkSpine == null" );
					return;
				}
				_soullinkSpine.gameObject.SetActive( true );
				// Setting the animation name starts the clip; it is cleared again in the End
				// handler above.
				_soullinkSpine.AnimationName = "animation";
				
				// Updateをアクティブにする為に先に呼ぶ
				_soullinkSpine.Update();
			});
		}

	}
}
