/*
 * Holds a registry of timeline target commands keyed by event id. It hands out Controller objects
 * that build one parallel tween timeline from keyframes naming those ids. Each keyframe added to a
 * controller initializes its command. Play returns early while any command is still initializing.
 * On its first call, Play drops invalid commands and adds one delayed tween per keyframe. Play,
 * Stop and Seek also move every command whose span covers the current time, keeping it in step
 * with the timeline. All controllers share the registry, which OnClear empties.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ScriptEngine.Story
{
	public class TimelineManager : AbstractManager<StoryEngine>
	{
		public class TimelineTarget
		{
			public string Id { get; set; }
			public AbstractTimelineTargetCommand Command { get; set; }
		}

		public class Controller
		{
			private TimelineManager _manager;

			private ParallelTween _timeline;

			private List<Keyframe> _keyframes;

			/// <summary>
			/// The tweens are built only on the first successful Play, so keyframes added later
			/// have no tween of their own.
			/// </summary>
			private bool _isInitialized;

			/// <summary>
			/// True only inside Seek. It is passed to each command's OnComplete, so completions
			/// caused by seeking can be told apart from normal ones.
			/// </summary>
			private bool _isSeeking;

			public Controller(TimelineManager manager) {
				this._manager = manager;
				this._timeline = this._manager.Engine.Tween.Parallel(new AbstractTween[0]);
				this._keyframes = new List<Keyframe>();
			}
			public bool IsInitializing {
				get {
					return this._keyframes.Exists((Keyframe x) => this.GetTarget(x.Id).Command.IsInitializing);
				}
			}
			public bool IsPlaying {
				get {
					return this._timeline.IsPlaying;
				}
			}
			public float Duration {
				get {
					return this._timeline.Duration;
				}
			}
			public float ElapsedTime {
				get {
					return this._timeline.ElapsedTime;
				}
			}
			public float Position {
				get {
					return this._timeline.Position;
				}
			}
			public TimelineManager.TimelineTarget GetTarget(string id) {
				return this._manager.GetTarget(id);
			}
			/// <summary>
			/// Keyframes whose id has no registered target are dropped without notice.
			/// </summary>
			public void Add(Keyframe keyframe) {
				TimelineManager.TimelineTarget target = this.GetTarget(keyframe.Id);
				if(target == null) {
					return;
				}
				target.Command.Initialize();
				this._keyframes.Add(keyframe);
			}
			public void Play() {
				// Callers should yield on WaitForInitialization first; otherwise this call does
				// nothing.
				if(this.IsInitializing) {
					return;
				}
				if(!this._isInitialized) {
					this._keyframes.RemoveAll((Keyframe x) => this.GetTarget(x.Id).Command.IsInvalid);
					this._keyframes.ForEach((Keyframe keyframe) => {
						AbstractTimelineTargetCommand command = this.GetTarget(keyframe.Id).Command;
						float duration = command.GetDuration();
						// One tween per keyframe, built from 0 to the command's duration and
						// delayed by the keyframe time. With Time 2 and duration 3, the command's
						// span is 2 to 5 seconds of the timeline.
						this._timeline.AddTween(this._manager.Engine.Tween.To<float>(0.0f, duration, duration, new System.Action<float>(command.OnUpdate)).OnStart(new UnityEngine.Events.UnityAction(command.OnStart)).OnComplete(delegate
						{
							command.OnComplete(this._isSeeking);
						}).Delay(keyframe.Time, 0.0f));
					});
					this._isInitialized = true;
				}
				// Resumes commands already inside their span. With ElapsedTime 3, Time 2 and
				// duration 3, the command gets GotoAndPlay(1). The comparisons are strict, so a
				// command exactly at its start is left to the tween's OnStart.
				this._keyframes.ForEach((Keyframe keyframe) => {
					AbstractTimelineTargetCommand command = this.GetTarget(keyframe.Id).Command;
					float startTime = keyframe.Time;
					float endTime = startTime + command.GetDuration();
					if(this.ElapsedTime > startTime && this.ElapsedTime < endTime) {
						command.GotoAndPlay(this.ElapsedTime - startTime);
					}
				});
				this._timeline.Play();
			}
			/// <summary>
			/// Does nothing before the first Play, because no tweens exist yet.
			/// </summary>
			public void Stop() {
				if(!this._isInitialized) {
					return;
				}
				this._keyframes.ForEach((Keyframe keyframe) => {
					AbstractTimelineTargetCommand command = this.GetTarget(keyframe.Id).Command;
					float startTime = keyframe.Time;
					float endTime = startTime + command.GetDuration();
					if(this.ElapsedTime > startTime && this.ElapsedTime < endTime) {
						command.GotoAndStop(this.ElapsedTime - startTime);
					}
				});
				this._timeline.Stop();
			}
			/// <summary>
			/// A backward seek rewinds the timeline to 0 and resets every command before moving
			/// forward, so commands are rebuilt from a clean state. With elapsed 5 and a seek to 2,
			/// a keyframe at 1 with duration 3 ends up at GotoAndStop(1).
			/// </summary>
			public void Seek(float time) {
				if(!this._isInitialized) {
					return;
				}
				bool isPlaying = this.IsPlaying;
				float elapsedTime = this.ElapsedTime;
				float toTime = time;
				this._isSeeking = true;
				if(toTime < elapsedTime) {
					this._timeline.GotoAndStop(0f);
					this._keyframes.ForEach(delegate(Keyframe x) {
						this.GetTarget(x.Id).Command.Reset();
					});
				}
				if(isPlaying) {
					this._timeline.GotoAndPlay(toTime);
				} else {
					this._timeline.GotoAndStop(toTime);
				}
				this._keyframes.ForEach((Keyframe keyframe) => {
					AbstractTimelineTargetCommand command = this.GetTarget(keyframe.Id).Command;
					float startTime = keyframe.Time;
					float endTime = startTime + command.GetDuration();
					// A command with zero duration is always repositioned, even when toTime lies
					// outside its start.
					if(toTime > startTime && toTime < endTime || startTime == endTime) {
						if(isPlaying) {
							command.GotoAndPlay(toTime - startTime);
						} else {
							command.GotoAndStop(toTime - startTime);
						}
					}
				});
				this._isSeeking = false;
			}
			public CustomYieldInstruction WaitForInitialization() {
				return new WaitWhile(() => this.IsInitializing);
			}
			public CustomYieldInstruction WaitForCompletion() {
				return this._timeline.WaitForCompletion();
			}
		}

		protected Dictionary<string, TimelineManager.TimelineTarget> targetDictionary;

		public Dictionary<string, TimelineManager.TimelineTarget> TargetDictionary {
			get {
				// The dictionary is created on first access, so OnClear must check the field
				// rather than the property.
				return this.targetDictionary ?? (this.targetDictionary = new Dictionary<string, TimelineManager.TimelineTarget>());
			}
		}

		/// <summary>
		/// A duplicate id is logged and ignored, and the first command registered under it stays.
		/// </summary>
		public void Register(string eventId, AbstractTimelineTargetCommand command) {
			if(this.TargetDictionary.ContainsKey(eventId)) {
				UnityEngine.Debug.LogErrorFormat("Event id is duplicated: {0}", new object[]
				{
					eventId
				});
				return;
			}
			this.TargetDictionary[eventId] = new TimelineManager.TimelineTarget
			{
				Id = eventId,
				Command = command
			};
		}

		public TimelineManager.TimelineTarget GetTarget(string id) {
			TimelineManager.TimelineTarget result = null;
			this.TargetDictionary.TryGetValue(id, out result);
			return result;
		}

		/// <summary>
		/// Every call builds a new controller with its own timeline; only the registry is shared.
		/// </summary>
		public TimelineManager.Controller GetController() {
			return new TimelineManager.Controller(this);
		}

		protected override void OnClear() {
			if(this.targetDictionary == null) {
				return;
			}
			this.targetDictionary.Clear();
		}
	}
}
