/*
 * Boss death sequence; Initialize must be called with the result phase and the character before
 * Play. The coroutine shows only this character's model, resets the camera and plays the death
 * motion. Timers start the reward drop, then fade out the model shortly before the motion ends. It
 * waits out the motion and any drop coroutine that has started, then destroys this component.
 */
using System.Collections;
using TalsaRa;
using DG.Tweening;
using Dalnomex;
using UnityEngine;

namespace Game
{
	public class BossFinishPhase : MonoBehaviour
	{
		AttachEffectResultPhase _resultPhase;
		BattleCharacterInfo _character;

		public void Initialize (AttachEffectResultPhase resultPhase, BattleCharacterInfo character)
		{
			_resultPhase = resultPhase;
			_character = character;
		}

		public YieldInstruction Play ()
		{
			return StartCoroutine (_Play ());
		}

		private IEnumerator _Play ()
		{
			if (_character == null || _resultPhase == null) {
				Debug.LogError ("(_character == null) || (_resultPhase == null)");
				yield break;
			}
			MonoBehaviourExtendSingleton<CharacterManager>.Instance.SetCharacterActiveList (new int[]{ _character.modelIndex });
			GameCameraController.Instance.basePosition = BattleDefine.GetIdleCameraBasePosition (_character.isBigBoss);
			GameCameraController.Instance.baseRotation = Quaternion.identity;
			GameCameraController.Instance.customFovWeight = 0;
			GameCameraController.Instance.lookAtWeight = 0;
			var dyingDuration = MonoBehaviourExtendSingleton<BattleCharacterModelManager>.Instance.PlayMotion (_character, BattleResourceManager.CharacterMotionType.DEAD);

			GameCameraController.Instance.baseScale = 1f;

			Coroutine dropCoroutine = null;

			// フレーム数から秒数にして先にドロップ処理を走らせておく。
			// ドロップ処理にかかる時間はこの時間より短い前提で。
			var dropFrame = 51f;
			if (_character.isBigBoss) {
				dropFrame = 81f;
			}
			DelayCaller.DelayCall (this, dyingDuration - dropFrame / 30f, () => {
				dropCoroutine = StartCoroutine (_resultPhase.DropReward (_character, true));
			});

			// Fade out slightly before dead motion ends
			DelayCaller.DelayCall (this, dyingDuration - 0.7f, () => {
				var model = BattleUtility.GetModel (this._character);
				if (model != null) {
					DalnomexCommonAnimation.CommonTransition.CharacterFadeOut (model).Play ();
				}
			});

			yield return new WaitForSeconds (dyingDuration);

			if (dropCoroutine != null) {
				yield return dropCoroutine;
			}
			Destroy (this);
		}
	}
}
