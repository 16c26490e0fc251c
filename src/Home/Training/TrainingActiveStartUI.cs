/*
 * Runs the start phase of training. Setup picks one placed character at random, moves the camera
 * to it and hides the top display. Activation then plays a timed sequence: a short animation, the
 * character facing the camera while a voice plays, every framed character turning, the training
 * motions, and finally the camera returning to its default position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TalsaRa;

namespace Home.Training
{
	public class TrainingActiveStartUI : TrainingUIControllerBase
	{
		[SerializeField]
		private Spine.Unity.SkeletonAnimation _startAnimetionPref;

		private string _characterId;

		protected override void SetupOnActiveUI(TrainingActiveParameter parameter)
		{
			// This is an empty string when the parameter has no framed characters.
			_characterId = GetRandomCharacterId(parameter); 

			MonoBehaviourSingleton<TrainingCharacterManager>.Instance.CharacterUpCameraPosition(_characterId, 0f, null, TrainingCharacterManager.TrainingCameraPosType.Start);
			_trainingTopDispaly.UIHide();
		}
		
		protected override bool IsActiveUIType(TrainingDefine.TRAINING_UI_TYPE type)
		{
			// Only the START type takes the active path; every other type gets the base inactive
			// handling.
			return type == TrainingDefine.TRAINING_UI_TYPE.START;
		}

		protected override IEnumerator OnActiveUI()
		{
			yield return PlayStartAnimation();
		}

		private IEnumerator PlayStartAnimation()
		{
			// The animation removes itself after 2 seconds, which lines up with the 2-second wait
			// below.
			PlayTrainingAnimation(_startAnimetionPref, "animation", 2f);

			MonoBehaviourSingleton<TrainingCharacterManager>.Instance.SetCharacterLookCamera(_characterId);
			MonoBehaviourSingleton<TrainingCharacterManager>.Instance.CharacterRotation(_characterId, TrainingDefine.CharacterRotationDulation, null, new Vector3(0, 0, 0));			
			yield return new WaitForSeconds(2f);

			var wait = true;
			// The callback clears the flag, and the WaitWhile below holds the sequence until the
			// voice has finished.
			yield return PlayVoice(_characterId, GameEnum.VoiceSituationType.TRAINING_WARMING, true, () =>
			{
				wait = false;
			});
			yield return new WaitWhile(() => { return wait; });

			yield return new WaitForSeconds(1f);
			// _parameter is assigned by the base Change before this coroutine runs. Setup only
			// passes its parameter along, so both calls need the same frame list for the chosen
			// character to be among these.
			_parameter.FrameList.ForEach(x =>
			{
				MonoBehaviourSingleton<TrainingCharacterManager>.Instance.CharacterRotation(x.CharacterId, TrainingDefine.CharacterRotationDulation, null, new Vector3(0, -15, 0));
			});

			// The look-at set earlier is undone only after all characters have started their -15°
			// turn.
			MonoBehaviourSingleton<TrainingCharacterManager>.Instance.ResetCharacterLookCamera(_characterId);

			yield return _trainingTopDispaly.TrainingMotionPlay(_parameter.FrameList);
			yield return MonoBehaviourSingleton<TrainingCharacterManager>.Instance.DefaultCameraPosition(1f, null);
		}

	}
}
