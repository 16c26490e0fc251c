/*
 * Lets story scripts play lists of camera motions in sequence on the shared GameCameraController,
 * pause, resume and stop them, switch gyro control and reset camera state. A single coroutine
 * handle shows whether a sequence is running, and starting a new sequence stops the old one first.
 * ResetCamera, which OnClear also runs, restores rendering mode, VR mode, fake depth of field and
 * base pose before stopping motion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace ScriptEngine.Story
{

	public class CameraManager : AbstractManager<StoryEngine>
	{
		//========================================
		#region === fields/properties ===
		//========================================
		private GameCameraController _controller;
		/// <summary>
		/// Taken from GameCameraController.Instance on first use, and again whenever the cached
		/// field is null.
		/// </summary>
		public GameCameraController Controller
		{
			get
			{
				if (this._controller == null)
				{
					this._controller = GameCameraController.Instance;
				}
				return this._controller;
			}
		}

		public GameCameraController.VRMode SelectedVRMode { get; set; }
		public bool IsGyroControl { get; private set; }

		private Coroutine _motionCoroutine;
		public bool IsMotionPlaying
		{
			get { return this._motionCoroutine != null; }
		}
		#endregion

		//========================================
		#region === methods ===
		//========================================
		public YieldInstruction PlayMotions(List<MotionDefine> motions, float startTime = 0.0f, float delayTime = 0.0f)
		{
			if (this._motionCoroutine != null)
			{
				this.StopCoroutine(this._motionCoroutine);
			}
			// The base scale goes back to 1 because actor motions set it to a character's height
			// scale.
			this.Controller.baseScale = 1.0f;
			this._motionCoroutine = StartCoroutine(this.PlayMotionsAsync(motions, startTime, delayTime));
			return this._motionCoroutine;
		}

		/// <summary>
		/// Uses the same skip-and-seek rule as actor motions. Example: with lengths 3 and 5 and
		/// startTime 4, the first motion is skipped and the second is seeked to 1, so the coroutine
		/// waits 4 seconds.
		/// </summary>
		private IEnumerator PlayMotionsAsync(List<MotionDefine> motions, float startTime, float delayTime)
		{
			if (delayTime > 0.0f)
			{
				yield return new WaitForSeconds(delayTime);
			}
			
			foreach (MotionDefine motion in motions)
			{
				if (startTime > motion.length)
				{
					startTime -= motion.length;
					continue;
				}

				this.Controller.PlayMotion(motion);

				//シーク指定されていた場合、指定位置まで早送りする
				float waitTime = motion.length;
				if (startTime > 0.0f)
				{
					this.Controller.SeekMotion(startTime);
					waitTime -= startTime;
					startTime = 0.0f;
				}

                if (waitTime > 0.0f)
				{
					yield return new WaitForSeconds(waitTime);
				}
			}
			// The handle is cleared before stopping, so IsMotionPlaying is false once a sequence
			// ends normally.
			this._motionCoroutine = null;
			this.Controller.StopAnimationClip();
		}

		public void PauseMotion()
		{
			this.Controller.PauseMotion();
		}

		public void ResumeMotion()
		{
			this.Controller.ResumeMotion();
		}

		public void StopMotion()
		{
			if (this._motionCoroutine != null)
			{
				this.StopCoroutine(this._motionCoroutine);
				this._motionCoroutine = null;
			}
			this.Controller.StopAnimationClip(true);
		}

		public void ChangeGyroControl(bool isGyro)
		{
			// Stores the flag and forwards it through GameCameraController.Instance rather than
			// the cached Controller.
			this.IsGyroControl = isGyro;
			GameCameraController.Instance.ChangeGyroControl(isGyro);
		}

		public void ResetCamera()
		{
			this.Controller.SetCharacterRenderingMode(GameCameraController.RenderingType.OPAQUE);
			this.Controller.SetVRMode(GameCameraController.VRMode.NONE);
			this.Controller.GetMainCameraPostEffect().fakeDof = 0.0f;

			this.Controller.basePosition = Vector3.zero;
			this.Controller.baseRotation = Quaternion.identity;

			this.SelectedVRMode = GameCameraController.VRMode.NONE;

			this.StopMotion();
		}
		
		protected override void OnClear()
		{
			this.ResetCamera();
		}
		#endregion
	}
}
