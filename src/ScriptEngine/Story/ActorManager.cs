/*
 * Tracks the story's on-screen characters by string id, each wrapping a model slot from
 * CharacterManager and the coroutines that drive its motions and talking. LoadActor reserves the
 * lowest free slot index, registers the Actor at once, waits for the model-load callback and
 * removes the actor again if loading fails. Motion and talk requests look the actor up by id, stop
 * any coroutine already stored on it, and start the Actor's own iterator on this manager so the
 * stored handle can stop it later. Motions that carry camera animation also drive
 * GameCameraController, and OnClear destroys every actor's model and empties the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace ScriptEngine.Story
{

	public class ActorManager : AbstractManager<StoryEngine>
	{
		//========================================
		#region === classes ===
		//========================================
		public class Actor
		{
			public string Id { get; private set; }
			public int Index { get; private set; }
			public CharacterModelController Controller { get; private set; }

			public MotionDefine CurrentMotion { get; private set; }

			/// <summary>
			/// Handles to coroutines started by ActorManager; each iterator sets its own handle to
			/// null when it runs to its end.
			/// </summary>
			public Coroutine MotionCoroutine { get; set; }
			public Coroutine TalkCoroutine { get; set; }

			public Actor(string id, int index, CharacterModelController controller)
			{
				this.Id = id;
				this.Index = index;
				this.Controller = controller;
			}

			/// <summary>
			/// Timed talking: the talk animation runs for duration seconds, then stops and the
			/// handle is cleared.
			/// </summary>
			public IEnumerator StartTalk(float duration)
			{
				this.Controller.PlayTalk();
				yield return new WaitForSeconds(duration);
				this.Controller.StopTalk();
				this.TalkCoroutine = null;
			}

			/// <summary>
			/// Audio-driven talking: the player's source goes to the controller, and the coroutine
			/// only waits for playback to end. It clears the handle but does not call StopTalk,
			/// which EndTalk does.
			/// </summary>
			public IEnumerator StartTalk(AudioPlayer player, bool usePosition)
			{
				this.Controller.PlayTalk(player.Source, usePosition);
				yield return new WaitWhile(() => player.IsPlaying);
				this.TalkCoroutine = null;
			}

			/// <summary>
			/// Plays the list back to back, starting startTime seconds into the combined sequence.
			/// Example: with lengths 2, 3 and 4 and startTime 4, the first motion is skipped and
			/// the offset becomes 2. The second motion starts, is seeked to 2 and waits 1 second.
			/// The third then plays from its start for 4 seconds.
			/// </summary>
			public IEnumerator PlayMotions(List<MotionDefine> motions, float transitionDuration, float startTime = 0.0f, float delayTime = 0.0f)
			{
				if (delayTime > 0.0f)
				{
					yield return new WaitForSeconds(delayTime);
				}

				int motionIndex = 0;
				while (motionIndex < motions.Count)
				{
					MotionDefine motion = motions[motionIndex];
					// The comparison is strict: an offset equal to a motion's length does not skip
					// that motion. The motion is seeked to its end, waitTime becomes 0 and the
					// loop moves on without yielding.
					if (startTime > motion.length)
					{
						startTime -= motion.length;
						motionIndex++;
						continue;
					}

					//アニメーションの再生
					bool hasCameraAnimation = motion.GetAnimationData(MotionDefine.AnimationType.CAMERA) != null;
					// Only the list's first entry blends in with transitionDuration. Later entries
					// use a fixed 0.1 second blend, including the first motion actually played
					// after a skip.
					if (motionIndex == 0)
					{
						this.Controller.PlayMotion(motion, transitionDuration, true, true);
					}
					else
					{
						this.Controller.PlayMotion(motion, 0.1f, true, false);
					}
					if (hasCameraAnimation)
					{
						// Camera motion is scaled by this character's height scale;
						// CameraManager.PlayMotions sets it back to 1.
						GameCameraController.Instance.baseScale = this.Controller.characterHeightScale;
						GameCameraController.Instance.PlayMotion(motion);
					}

					//シーク指定されていた場合、指定位置まで早送りする
					float waitTime = motion.length;
					if (startTime > 0.0f)
					{
						this.Controller.SeekMotion(startTime);
						if (hasCameraAnimation)
						{
							GameCameraController.Instance.SeekMotion(startTime);
						}
						waitTime -= startTime;
						// Only the first motion played is seeked; every later motion starts from
						// 0.
						startTime = 0.0f;
					}

					//再生時間のみ待つ
					this.CurrentMotion = motion;
					if (waitTime > 0.0f)
					{
						yield return new WaitForSeconds(waitTime);
					}

					//次のモーションへ
					motionIndex++;
				}
				// Reached only when the loop runs to its end; a StopCoroutine call from the
				// manager skips these lines.
				this.CurrentMotion = null;
				this.MotionCoroutine = null;
			}

			public void PauseMotion()
			{
				this.Controller.PauseMotion();

				// The camera is paused only when the current motion carries camera animation,
				// because only then did PlayMotions start the camera.
				if (this.CurrentMotion != null && this.CurrentMotion.GetAnimationData(MotionDefine.AnimationType.CAMERA) != null)
				{
					GameCameraController.Instance.PauseMotion();
				}
			}

			public void ResumeMotion()
			{
				this.Controller.ResumeMotion();

				if (this.CurrentMotion != null && this.CurrentMotion.GetAnimationData(MotionDefine.AnimationType.CAMERA) != null)
				{
					GameCameraController.Instance.ResumeMotion();
				}
			}

			public void StopMotion()
			{
				this.Controller.StopAnimationClip();

				if (this.CurrentMotion != null && this.CurrentMotion.GetAnimationData(MotionDefine.AnimationType.CAMERA) != null)
				{
					GameCameraController.Instance.StopAnimationClip(true);
				}
				// Cleared after the camera check so that the check still sees the motion being
				// stopped.
				this.CurrentMotion = null;
			}

			/// <summary>
			/// Destroys the model in this actor's slot; the caller removes the actor from
			/// ActorList.
			/// </summary>
			public void Remove()
			{
				CharacterManager.Instance.DestroyCharacter(this.Index);
			}
		}

		/// <summary>
		/// Asset names for one character model: body, face and hair parts plus option and extra
		/// assets.
		/// </summary>
		public class ActorModelData
		{
			public string Body { get; set; }
			public string Face { get; set; }
			public string Hair { get; set; }
			/// <summary>
			/// Options keeps the list reference given to the constructor; Additions stays null
			/// until AddModel first runs.
			/// </summary>
			public List<string> Options { get; private set; }
			public List<string> Additions { get; private set; }

			public ActorModelData(string body, string face, string hair, List<string> options)
			{
				this.Body = body;
				this.Face = face;
				this.Hair = hair;
				this.Options = options;
			}

			public void AddModel(string assetName)
			{
				if (this.Additions == null)
				{
					this.Additions = new List<string>();
				}
				this.Additions.Add(assetName);
			}

			/// <summary>
			/// The order is body, face, hair, then options, then additions. Null or empty part
			/// names are skipped, but entries inside the two lists are added as they are. Example:
			/// body "b", an empty face, hair "h" and options [o1] give [b, h, o1].
			/// </summary>
			public List<string> GetAssetList()
			{
				List<string> assetList = new List<string>();
				if (!string.IsNullOrEmpty(this.Body))
				{
					assetList.Add(this.Body);
				}
				if (!string.IsNullOrEmpty(this.Face))
				{
					assetList.Add(this.Face);
				}
				if (!string.IsNullOrEmpty(this.Hair))
				{
					assetList.Add(this.Hair);
				}
				if (this.Options != null && this.Options.Count > 0)
				{
					assetList.AddRange(this.Options);
				}
				if (this.Additions != null && this.Additions.Count > 0)
				{
					assetList.AddRange(this.Additions);
				}
				return assetList;
			}
		}
		#endregion

		//========================================
		#region === fields/properties ===
		//========================================
		private List<Actor> _actorList;
		public List<Actor> ActorList
		{
			// Created on first access, so callers never see null.
			get { return this._actorList ?? (this._actorList = new List<Actor>()); }
		}

		public System.Action<ActorModelData> OverwriteActorModelData { get; set; }
		#endregion

		//========================================
		#region === methods ===
		//========================================
		public bool Exsists(string id)
		{
			// Also true for an actor that is still loading, because LoadActorAsync registers it
			// before its model finishes.
			return this.ActorList.Exists((Actor x) => x.Id == id);
		}

		public Actor GetActor(string id)
		{
			return this.ActorList.Find((Actor x) => x.Id == id);
		}


		/// <summary>
		/// Returns the coroutine so a script step can yield on it until loading ends.
		/// </summary>
		public YieldInstruction LoadActor(string id, List<string> assetNames, List<string> motionDisabledList)
		{
			return StartCoroutine(this.LoadActorAsync(id, assetNames, motionDisabledList));
		}

		private IEnumerator LoadActorAsync(string id, List<string> assetNames, List<string> motionDisabledList)
		{
			Actor actor = this.GetActor(id);
			// An id that is already present, loaded or loading, is left untouched and the call
			// finishes at once.
			if (actor != null)
			{
				yield break;
			}

			int index = this.GetUnUsedIndex();
			bool isLoading = true;
			bool isSuccess = false;
			// The callback may fire before or after the wait loop below starts. The flags cover
			// both cases, because the loop checks isLoading only after the actor is registered.
			CharacterManager.Instance.UpdateModel(index, assetNames, success => {
				isSuccess = success;
				isLoading = false;
			});
			// The actor is registered before loading completes so its index counts as taken and a
			// concurrent load picks a different slot.
			actor = new Actor(id, index, CharacterManager.Instance.GetCharacterModel(index));
			this.ActorList.Add(actor);
			while (isLoading)
			{
				yield return null;
			}

			// A failed load destroys the slot's model and unregisters the actor through
			// RemoveActor.
			if (!isSuccess)
			{
				this.RemoveActor(id);
				yield break;
			}

			if (motionDisabledList != null)
			{
				motionDisabledList.ForEach(motionType => {
					actor.Controller.DisableMotion(motionType);
				});
			}
			// One extra frame is waited after setup before the coroutine finishes.
			yield return null;
		}

		public void RemoveActor(string id)
		{
			Actor actor = this.GetActor(id);
			if(actor == null)
			{
				return;
			}

			// The running motion iterator is stopped first; otherwise it would keep calling the
			// controller of the removed character.
			if (actor.MotionCoroutine != null)
			{
				this.StopCoroutine(actor.MotionCoroutine);
			}

			actor.Remove();
			this.ActorList.Remove(actor);
		}


		/// <summary>
		/// Replaces any motion sequence already running for this actor. Returns null for an unknown
		/// id, and yielding on null waits only one frame.
		/// </summary>
		public YieldInstruction PlayMotions(string id, List<MotionDefine> motions, CharacterModelDefine.BodyIdleType idleType, float weight, float transitionDuration, float startTime = 0.0f, float delayTime = 0.0f)
		{
			Actor actor = this.GetActor(id);
			if (actor == null)
			{
				return null;
			}

			if (actor.MotionCoroutine != null)
			{
				this.StopCoroutine(actor.MotionCoroutine);
			}

			actor.Controller.SetBodyIdle(idleType);
			// The actor's gaze follows the currently active camera at the given weight.
			actor.Controller.SetLookTarget(GameCameraController.Instance.GetActiveCameraTransform(), weight);

			actor.MotionCoroutine = StartCoroutine(actor.PlayMotions(motions, transitionDuration, startTime, delayTime));
			return actor.MotionCoroutine;
		}

		public void PauseMotion(string id)
		{
			Actor actor = this.GetActor(id);
			if (actor == null)
			{
				return;
			}
			actor.PauseMotion();
		}

		public void ResumeMotion(string id)
		{
			Actor actor = this.GetActor(id);
			if (actor == null)
			{
				return;
			}
			actor.ResumeMotion();
		}

		public void StopMotion(string id)
		{
			Actor actor = this.GetActor(id);
			if (actor == null)
			{
				return;
			}

			// The animation is stopped only when a motion coroutine handle is stored on the actor.
			if (actor.MotionCoroutine != null)
			{
				this.StopCoroutine(actor.MotionCoroutine);
				actor.StopMotion();
			}
		}


		public void StartTalk(List<string> ids, float duration)
		{
			// Ids with no matching actor are skipped.
			ids.ForEach(id =>
			{
				Actor actor = this.GetActor(id);
				if(actor == null)
				{
					return;
				}
				actor.TalkCoroutine = this.StartCoroutine(actor.StartTalk(duration));
			});
		}

		public void StartTalk(List<string> ids, AudioPlayer player, bool usePosition = false)
		{
			ids.ForEach(id =>
			{
				Actor actor = this.GetActor(id);
				if (actor == null)
				{
					return;
				}
				actor.TalkCoroutine = StartCoroutine(actor.StartTalk(player, usePosition));
			});
		}

		/// <summary>
		/// Stops a stored talk coroutine if there is one and always calls StopTalk. This also ends
		/// talking started by the audio-driven variant.
		/// </summary>
		public void EndTalk(List<string> ids)
		{
			ids.ForEach(id =>
			{
				Actor actor = this.GetActor(id);
				if(actor == null)
				{
					return;
				}
				if (actor.TalkCoroutine != null)
				{
					this.StopCoroutine(actor.TalkCoroutine);
					actor.TalkCoroutine = null;
				}
				actor.Controller.StopTalk();
			});
		}


		/// <summary>
		/// Returns the lowest index no registered actor uses. For example, with actors at 0 and 2
		/// it returns 1, and with no actors it returns 0.
		/// </summary>
		private int GetUnUsedIndex()
		{
			int index = 0;
			while (this.ActorList.Exists(x => x.Index == index))
			{
				index++;
			}
			return index;
		}
		
		/// <summary>
		/// Destroys each actor's model through Actor.Remove, then empties the list.
		/// </summary>
		protected override void OnClear()
		{
			this.ActorList.ForEach(actor =>
			{
				actor.Remove();
			});
			this.ActorList.Clear();
		}
		#endregion
	}
}
