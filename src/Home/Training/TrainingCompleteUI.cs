/*
 * Presents the finishing sequence for one trained character. It turns the character toward the
 * camera, shows the intimacy view, plays a finish motion, animates intimacy from the before value
 * to the after value, and plays a completion voice, awaiting each step in turn. Initialize hides
 * the views first, and IntimacyBefore loads the character into the intimacy view before the effect
 * starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Home.Training
{
	using Network;
	using Dalnomex.Api;
	using TalsaRa;

	public class TrainingCompleteUI : TrainingTopViewBase
	{
		#region Field

		/// <summary>親密度</summary>
		[SerializeField]
		private ImtimacyView _intimacyView;

		/// <summary>キャラ名</summary>
		[SerializeField]
		private TrainingNameView _nameView;

		/// <summary>モーションローダー</summary>
		private AssetLoader _loader;


		public float characterDulation = 0.4f;
		#endregion Field

		#region Propety

		/// <summary>
		/// AssetLoader
		/// </summary>
		private AssetLoader MotionLoader
		{
			get
			{
				if (_loader == null)
				{
					// Created on first access and kept in _loader, so later reads reuse the same
					// component.
					_loader = this.AddComponent<AssetLoader>();
				}
				return _loader;
			}
		}

		#endregion Propety

		#region Method

		/// <summary>
		/// 初期化
		/// </summary>
		public void Initialize()
		{
			_intimacyView.gameObject.SetActive(false);
			_nameView.gameObject.SetActive(false);
		}

		/// <summary>
		/// トレーニング終了演出（演出前処理）
		/// </summary>
		/// <param name="characterId"></param>
		public void IntimacyBefore(string characterId)
		{
			_intimacyView.SetData(characterId);
		}

		/// <summary>
		/// トレーニング終了演出
		/// </summary>
		/// <param name="characterId"></param>
		/// <param name="beforeIntimacy"></param>
		/// <param name="afterIntimacy"></param>
		public IEnumerator PlayCompleteEffect(string characterId, UserCharacterIntimacyInfo beforeIntimacy, UserCharacterIntimacyInfo afterIntimacy)
		{

			//カメラの正面を見る
			TrainingCharacterManager.Instance.SetCharacterLookCamera(characterId);

			//カメラの正面を向く
			TrainingCharacterManager.Instance.CharacterRotation(characterId, characterDulation, null, Vector3.zero);

			_intimacyView.gameObject.SetActive(true);
			_intimacyView.MoveCenter();

			// The motion step waits a fixed second, and only then does the intimacy animation
			// start.
			yield return completeMotion(characterId);

			yield return UpdateIntimacy(beforeIntimacy, afterIntimacy);

			yield return PlayCompleteVoice(characterId);

			// The camera-facing state is undone only after the voice has finished.
			TrainingCharacterManager.Instance.ResetCharacterLookCamera(characterId);
		}

		private IEnumerator completeMotion(string characterId)
		{
			TrainingCharacterManager.Instance.CharacterUpCameraPosition(characterId, 1f, null, TrainingCharacterManager.TrainingCameraPosType.Complete);

			string assetName = DalnomexResourceDefine.Motion.GetTrainingFinish(characterId);
			TrainingCharacterManager.Instance.PlayInstantMotion(characterId, assetName, null, 0.3f);
			// A fixed one-second wait, independent of the motion's real length.
			yield return new WaitForSeconds(1f);
		}
		/// <summary>
		/// 親密度演出
		/// </summary>
		/// <param name="before"></param>
		/// <param name="after"></param>
		/// <returns></returns>
		private IEnumerator UpdateIntimacy(UserCharacterIntimacyInfo before, UserCharacterIntimacyInfo after)
		{
			bool finished = false;
			// The view's coroutine runs on this behaviour and reports completion only through the
			// callback. The loop below waits until that callback passes true.
			StartCoroutine(_intimacyView.TrainingFinished(e => finished = e, before, after));

			while (!finished)
			{
				yield return null;
			}
		}

		/// <summary>
		/// 終了ボイス
		/// </summary>
		/// <param name="characterId"></param>
		/// <returns></returns>
		private IEnumerator PlayCompleteVoice(string characterId)
		{
			yield return StartCoroutine(
				PlayVoice(
					characterId,
					GameEnum.VoiceSituationType.TRAINING_DONE,
					true
				)
			);
		}

		#endregion Method
	}
}
