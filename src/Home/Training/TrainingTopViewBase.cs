/*
 * Gives training views two helpers: playing a character voice through a freshly instantiated voice
 * controller, and showing a short-lived Spine animation. Spawned animations queue their own
 * Destroy on a shared delegate that OnDisableAnimation runs and then clears, so one call removes
 * every animation spawned so far.
 */
using TalsaRa;
using DG.Tweening;
using static DalnomexCommonAnimation;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using InvokeExtension = TalsaRa.InvokeExtension;
namespace Home.Training
{
	public class TrainingTopViewBase : TalsaRa.MonoBehaviourExtend
	{

		[SerializeField]
		protected TrainingVoiceController _trainingVoiceControllerPrefab;
		private Action _onDisableAnimation;

		protected IEnumerator PlayVoice( string characterId, GameEnum.VoiceSituationType type, bool onText, Action callback = null )
		{
			TrainingVoiceController go = Instantiate<TrainingVoiceController>(_trainingVoiceControllerPrefab);
			go.transform.SetParent(this.transform);

			bool finished = false;
			// The manager's voice coroutine runs on its own; the loop below polls each frame until
			// its completion callback sets finished, then invokes callback.
			StartCoroutine(MonoBehaviourSingleton<TrainingCharacterManager>.Instance.PlayVoice( characterId, go, type, null, onText, () => {
				finished = true; }));
			while (finished == false)
			{
				yield return null;
			}
			InvokeExtension.InvocationHelper.InvokeSafe (callback);
		}

		protected void PlayTrainingAnimation( Spine.Unity.SkeletonAnimation animpref, string animationName, float survivalTime )
		{
			Spine.Unity.SkeletonAnimation anim = Instantiate<Spine.Unity.SkeletonAnimation>(animpref);
			anim.transform.SetParent(this.transform);
			// Starts at zero scale and grows to 100 over 0.1 seconds.
			anim.transform.localScale = new Vector3(0, 0, 0);
			anim.gameObject.SetActive(true);
			anim.AnimationName = animationName;

			DOTween.To(()=> anim.transform.localScale, v=> anim.transform.localScale = v, new Vector3(100, 100, 100), 0.1f);

			_onDisableAnimation+= () =>
			{
				Destroy(anim.gameObject);
			};
			// After survivalTime seconds OnDisableAnimation fires, destroying all animations
			// queued by then, not only this one.
			StartCoroutine(MonoBehaviourSingleton<TrainingCharacterManager>.Instance.ActionCallback(new WaitForSeconds(survivalTime), OnDisableAnimation) );
		}

		public void OnDisableAnimation() 
		{
			InvokeExtension.InvocationHelper.InvokeSafe (_onDisableAnimation);
			// Cleared so each queued Destroy runs once.
			_onDisableAnimation = null;
		}

	}
}
