/*
 * Keeps named stages, props and movie players under one "Stage" container object, and drives
 * motion playback on those stages. The first LoadStage for an id creates a stage, and later calls
 * for that id reuse it. PlayMotions runs a coroutine that plays a list of motions in order. It can
 * start partway through by skipping whole motions and seeking inside the first one left. It
 * mirrors each motion's camera track on GameCameraController. Pause, resume and stop act on the
 * stage, and also on the camera when the current motion has a camera track. LoadMovie adds a media
 * player to a named renderer in a stage and reports the wrapper through a callback once loading
 * ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RenderHeads.Media.AVProVideo;
using UnityEngine;

namespace ScriptEngine.Story
{
	public class StageManager : AbstractManager<StoryEngine>
	{
		/// <summary>
		/// CurrentMotion is set only while the motion coroutine is inside a motion. Pause, resume
		/// and stop read it to decide whether the camera must follow.
		/// </summary>
		protected class StageData
		{
			public string Id { get; set; }
			public StageController Stage { get; set; }
			public MotionDefine CurrentMotion { get; set; }
			public Coroutine MotionCoroutine { get; set; }
            public MovieController MovieController { get; set; }
		}

		protected class PropData
		{
			public string Id { get; set; }
			public GameObject Prop { get; set; }
		}

        /// <summary>
        /// Thin wrapper around a renderer media player component. After Remove it holds no
        /// controller, so it must not be used again.
        /// </summary>
        public class MovieController
        {
			private RendererMediaPlayerController _controller;

            public MovieController(RendererMediaPlayerController controller)
            {
                _controller = controller;
            }

            public float GetDuration()
            {
                return _controller.durationSeconds;
            }
            
            public void Play()
            {
                _controller.Play(false);
            }

            public void Pause()
            {
                _controller.Pause();
            }

            public void Stop()
            {
                _controller.Stop();
            }

            public void Seek(float time)
            {
                _controller.SeekAtTime(time);
            }

            public void Remove()
            {
                // Destroys only the player component, not the renderer's game object.
                UnityEngine.Object.Destroy(_controller);
                _controller = null;
            }
        }

		/// <summary>
		/// Created in Awake; every stage and every prop is placed under it.
		/// </summary>
		protected GameObject container;

		protected List<StageManager.StageData> stageList = new List<StageManager.StageData>();

		protected List<StageManager.PropData> propList = new List<StageManager.PropData>();

		/// <summary>
		/// True if any stage is registered under the id, whether or not its asset has finished
		/// loading.
		/// </summary>
		public bool Exsists(string id) {
			return this.stageList.Exists((StageManager.StageData x) => x.Id == id);
		}

		public StageController GetStage(string id) {
			StageManager.StageData data = this.stageList.Find((StageManager.StageData x) => x.Id == id);
			if(data != null) {
				return data.Stage;
			}
			return null;
		}

		/// <summary>
		/// Returns the coroutine, so callers can yield on it until the stage asset has loaded.
		/// </summary>
		public YieldInstruction LoadStage(string id, string assetName) {
			return base.StartCoroutine(this.LoadStageAsync(id, assetName));
		}

		private IEnumerator LoadStageAsync(string id, string assetName) {
			// A stage already registered under this id is reused, and the new asset is loaded into
			// it.
			StageController stage = this.GetStage(id);
			if(stage == null) {
				stage = StageController.Create(this.container);
				this.stageList.Add(new StageManager.StageData
				{
					Id = id,
					Stage = stage
				});
			}
			stage.LoadStage(assetName);
			yield return new WaitWhile(() => stage.isLoading);
		}
        
		/// <summary>
		/// DestroyImmediate removes the stage object within this call, not at frame end, before
		/// RestoreLightSetting runs.
		/// </summary>
		public void RemoveStage(string id)
        {
			StageManager.StageData data = this.stageList.Find((StageManager.StageData x) => x.Id == id);
			if(data == null) {
				return;
			}
			UnityEngine.Object.DestroyImmediate(data.Stage.gameObject);
			this.Engine.Light.RestoreLightSetting();
			this.stageList.Remove(data);
		}

		/// <summary>
		/// Returns null for an unknown id. A running sequence on the same stage is stopped first,
		/// so each stage has at most one motion coroutine.
		/// </summary>
		public YieldInstruction PlayMotions(string id, List<MotionDefine> motions, float startTime = 0f, float delayTime = 0f) {
			StageManager.StageData data = this.stageList.Find((StageManager.StageData x) => x.Id == id);
			if(data == null) {
				return null;
			}
			if(data.MotionCoroutine != null) {
				base.StopCoroutine(data.MotionCoroutine);
			}
			data.MotionCoroutine = base.StartCoroutine(this.PlayMotionsAsync(data, motions, startTime, delayTime));
			return data.MotionCoroutine;
		}

		/// <summary>
		/// startTime is consumed across the list. With motions of length 3 and 5 and startTime 4,
		/// the first motion is skipped and startTime becomes 1. The second motion is then played,
		/// seeked to 1, and waited on for 4 seconds. If startTime equals a motion's length, that
		/// motion is not skipped: it plays, seeks to its end and waits 0 seconds.
		/// </summary>
		private IEnumerator PlayMotionsAsync(StageManager.StageData data, List<MotionDefine> motions, float startTime = 0f, float delayTime = 0f) {
			if(delayTime > 0f) {
				yield return new WaitForSeconds(delayTime);
			}
			foreach(MotionDefine motion in motions) {
				if(startTime > motion.length) {
					startTime -= motion.length;
				} else {
					data.Stage.Play(motion, 0f);
					float waitTime = motion.length;
					bool hasCameraAnimation = motion.GetAnimationData(MotionDefine.AnimationType.CAMERA) != null;
					if(hasCameraAnimation) {
						// The camera follows the motion only when the motion has camera animation
						// data, and the seek below is applied to both.
						GameCameraController.Instance.PlayMotion(motion);
					}
					if(startTime > 0f) {
						data.Stage.Seek(startTime);
						if(hasCameraAnimation) {
							GameCameraController.Instance.SeekMotion(startTime);
						}
						waitTime -= startTime;
						startTime = 0f;
					}
					data.CurrentMotion = motion;
					if(waitTime > 0f) {
						yield return new WaitForSeconds(waitTime);
					}
				}
			}
			// Reached only after the last motion, so pause and resume stop touching the camera.
			data.CurrentMotion = null;
			data.MotionCoroutine = null;
			yield break;
		}

		/// <summary>
		/// Always pauses the stage; the camera is paused only if the motion in progress has a
		/// camera track.
		/// </summary>
		public void PauseMotion(string id) {
			StageManager.StageData data = this.stageList.Find((StageManager.StageData x) => x.Id == id);
			if(data == null) {
				return;
			}
			data.Stage.Pause();
			if(data.CurrentMotion != null && data.CurrentMotion.GetAnimationData(MotionDefine.AnimationType.CAMERA) != null) {
				GameCameraController.Instance.PauseMotion();
			}
		}
		public void ResumeMotion(string id) {
			StageManager.StageData data = this.stageList.Find((StageManager.StageData x) => x.Id == id);
			if(data == null) {
				return;
			}
			data.Stage.Resume();
			if(data.CurrentMotion != null && data.CurrentMotion.GetAnimationData(MotionDefine.AnimationType.CAMERA) != null) {
				GameCameraController.Instance.ResumeMotion();
			}
		}
		/// <summary>
		/// Acts only while a motion sequence is running. The stage is stopped after its coroutine,
		/// so no further motion starts.
		/// </summary>
		public void StopMotion(string id) {
			StageManager.StageData data = this.stageList.Find((StageManager.StageData x) => x.Id == id);
			if(data == null) {
				return;
			}
			if(data.MotionCoroutine != null) {
				base.StopCoroutine(data.MotionCoroutine);
				data.Stage.Stop();
				if(data.CurrentMotion != null && data.CurrentMotion.GetAnimationData(MotionDefine.AnimationType.CAMERA) != null) {
					GameCameraController.Instance.StopAnimationClip(true);
				}
				data.CurrentMotion = null;
			}
		}
		public GameObject GetProp(string id) {
			StageManager.PropData data = this.propList.Find((StageManager.PropData x) => x.Id == id);
			if(data != null) {
				return data.Prop;
			}
			return null;
		}
		/// <summary>
		/// Adding under an existing id destroys the old prop first. SetParent keeps the instance's
		/// world position, since it uses the default worldPositionStays.
		/// </summary>
		public void AddProp(string id, GameObject propPrefab) {
			if(this.propList.Exists((StageManager.PropData x) => x.Id == id)) {
				this.RemoveProp(id);
			}
			GameObject instance = UnityEngine.Object.Instantiate<GameObject>(propPrefab);
			instance.transform.SetParent(this.container.transform);
			this.propList.Add(new StageManager.PropData
			{
				Id = id,
				Prop = instance
			});
		}
        
		public void RemoveProp(string id) {
			StageManager.PropData data = this.propList.Find((StageManager.PropData x) => x.Id == id);
			if(data == null) {
				return;
			}
			UnityEngine.Object.Destroy(data.Prop);
			this.propList.Remove(data);
		}

        /// <summary>
        /// The callback receives the wrapper, or null on any failure. The returned coroutine ends
        /// after the callback has run.
        /// </summary>
        public YieldInstruction LoadMovie(string id, string targetName, string filePath, Action<MovieController> onLoadEnd) {
			return base.StartCoroutine(this.LoadMovieAsync(id, targetName, filePath, onLoadEnd));
		}

		/// <summary>
		/// Fails with null if the stage id is unknown or no renderer in the stage sits on a game
		/// object named targetName. When several names match, the first renderer found is used.
		/// </summary>
		private IEnumerator LoadMovieAsync(string id, string targetName, string filePath, Action<MovieController> onLoadEnd) {
            StageManager.StageData data = this.stageList.Find((StageManager.StageData x) => x.Id == id);
			if(data == null) {
				if(onLoadEnd != null) {
					onLoadEnd(null);
				}
				yield break;
			}
			Renderer targetRenderer = null;
			Renderer[] componentsInChildren = data.Stage.GetComponentsInChildren<Renderer>();
			for(int i = 0; i < componentsInChildren.Length; i++) {
				Renderer renderer = componentsInChildren[i];
				if(renderer.gameObject.name == targetName) {
					targetRenderer = renderer;
					break;
				}
			}
			if(targetRenderer == null) {
				if(onLoadEnd != null) {
					onLoadEnd(null);
				}
				yield break;
			}
            // A stage holds one movie at a time, so the previous player component is removed
            // before a new one is added.
            if(data.MovieController != null) {
                data.MovieController.Remove();
            }
			bool isLoadEnd = false;
			bool isError = false;
            RendererMediaPlayerController controller = targetRenderer.gameObject.AddComponent<RendererMediaPlayerController>();
			// Both ready and error set isLoadEnd, so the wait below always ends. isError picks
			// whether the callback gets the wrapper or null.
			controller.onMediaReady = (MediaPlayerController c) => {
				isLoadEnd = true;
			};
			controller.onMediaError = (MediaPlayerController c, ErrorCode error) => {
				isLoadEnd = true;
				isError = true;
			};
			controller.Load(MediaPlayer.FileLocation.AbsolutePathOrURL, filePath);
			// The wrapper is stored on the stage even if loading later fails, so a later LoadMovie
			// still removes its player.
			data.MovieController = new MovieController(controller);
			yield return new UnityEngine.WaitUntil(() => isLoadEnd);
			if(onLoadEnd != null) {
				onLoadEnd(isError ? null : data.MovieController);
			}

            yield break;
		}

		/// <summary>
		/// The container is a child of this manager, so it shares the manager's place in the scene
		/// hierarchy.
		/// </summary>
		protected override void Awake() {
			this.container = new GameObject("Stage");
			this.container.transform.SetParent(base.transform);
			this.container.layer = 12;
		}

		/// <summary>
		/// Destroy runs at frame end, but the lists are cleared right away, so lookups by id fail
		/// from this point on.
		/// </summary>
		protected override void OnClear() {
			this.stageList.ForEach(delegate(StageManager.StageData x) {
				UnityEngine.Object.Destroy(x.Stage.gameObject);
			});
			this.stageList.Clear();
			this.propList.ForEach(delegate(StageManager.PropData x) {
				UnityEngine.Object.Destroy(x.Prop);
			});
			this.propList.Clear();
		}
	}
}
