/*
 * Plays Spine skeleton animations as UI graphics keyed by a string id, and turns named Spine
 * events into music, sound, voice or effect playback. PlayAnimation replaces any entry with the
 * same id, then starts a coroutine that creates the graphic from the prefab and parents it to a
 * layer. The coroutine waits out the delay, then plays the first animation of the skeleton data on
 * track 0. The animation list is the shared state: StopAnimation stops the coroutine, destroys the
 * graphic and drops the entry. The coroutine calls StopAnimation itself when the skeleton has no
 * animations, or when a non-looping play ends with delete set. Awake must run first, since it
 * creates the list.
 */
using System;
using System.Collections;
using TalsaRa;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace ScriptEngine.Story
{
	public class SpineManager : AbstractManager<StoryEngine>
	{
		/// <summary>
		/// Spine event names are parsed into this enum by name. A name that matches no member
		/// becomes None and is ignored by OnEvent.
		/// </summary>
		public enum EventType {
			None,
			PlayBGM,
			PlaySE,
			PlayVoice,
			PlayEffect
		}

		/// <summary>
		/// Coroutine is set by PlayAnimation. Graphic and Entry are set inside the coroutine, and
		/// Entry stays null while a delay is pending.
		/// </summary>
		public class SpineAnimationData
		{
			public string Id { get; set; }
			public Coroutine Coroutine { get; set; }
			public UISkeletonGraphic Graphic { get; set; }
			public TrackEntry Entry { get; set; }
		}

		[SerializeField]
		protected UISkeletonGraphic skeletonGraphicPrefab;

		protected System.Collections.Generic.List<SpineManager.SpineAnimationData> animationList;

		/// <summary>
		/// Returns the entry at once, before the animation has started. Calling twice with id "a"
		/// destroys the first graphic, so the list holds at most one entry per id.
		/// </summary>
		public SpineAnimationData PlayAnimation(string id, SkeletonDataAsset skeletonDataAsset, ImageManager.TargetLayer layer, float delay, bool loop, bool delete)
		{
			SpineAnimationData data = this.animationList.Find((SpineManager.SpineAnimationData x) => x.Id == id);
			if (data != null)
			{
				this.StopAnimation(data.Id);
			}
			data = new SpineManager.SpineAnimationData
			{
				Id = id
			};
			data.Coroutine = base.StartCoroutine(this.PlayAnimationAsync(data, skeletonDataAsset, layer, delay, loop, delete));
			this.animationList.Add(data);
			return data;
		}
		private IEnumerator PlayAnimationAsync(SpineAnimationData data, SkeletonDataAsset skeletonDataAsset, ImageManager.TargetLayer layer, float delay, bool loop, bool delete)
		{
			// These are the animations of the skeleton data; if there are none, nothing can be
			// played and the entry is stopped.
			ExposedList<Spine.Animation> animations = skeletonDataAsset.GetAnimationStateData().SkeletonData.Animations;
			if(animations == null || animations.Count == 0) {
				this.StopAnimation(data.Id);
				yield break;
			}
			data.Graphic = UnityEngine.Object.Instantiate<UISkeletonGraphic>(skeletonGraphicPrefab);
			data.Graphic.Initialize(data.Id, skeletonDataAsset);
			// Only Background and Foreground get a parent here; any other layer leaves the graphic
			// where Instantiate put it.
			ImageManager.TargetLayer targetLayer = layer;
			if(targetLayer != ImageManager.TargetLayer.Background) {
				if(targetLayer == ImageManager.TargetLayer.Foreground) {
					this.Engine.UI.ForegroundLayer.AddChild<UISkeletonGraphic>(data.Graphic);
				}
			} else {
				this.Engine.UI.BackgroundLayer.AddChild<UISkeletonGraphic>(data.Graphic);
			}
			// The graphic is made before the delay, so the caller can place it at once; it stays
			// hidden until the delay has passed.
			if(delay > 0) {
				data.Graphic.SetActive(false);
				yield return new WaitForSeconds(delay);
				data.Graphic.SetActive(true);
			}
			// Always the first animation, on track 0, with the caller's loop flag.
			data.Entry = data.Graphic.PlayAnimation(0, animations.Items[0], loop);
			// Subscribing here routes every event fired by this entry into OnEvent.
			data.Entry.Event += this.OnEvent;
			// A looping animation ends the coroutine at this point, and its graphic stays until
			// StopAnimation. A non-looping one waits for completion and is removed only when
			// delete is true.
			if(!loop) {
				yield return new WaitForSpineAnimationComplete(data.Entry);
				if(delete) {
					this.StopAnimation(data.Id);
				}
			}
		}
		/// <summary>
		/// In every handled case, e.String names the asset to load. A missing asset, group, main
		/// define or clip is skipped without error.
		/// </summary>
		private void OnEvent(Spine.AnimationState state, int trackIndex, Spine.Event e) {
			switch(StoryEngineUtility.ParseEnum<SpineManager.EventType>(e.Data.Name, SpineManager.EventType.None)) {
				case SpineManager.EventType.PlayBGM:
					AudioGroupDefine music = this.Engine.Resource.GetAsset<TalsaRa.AudioGroupDefine>(e.String);
					if(music != null) {
						TalsaRa.AudioDefine mainAsset = music.main;
						if(mainAsset != null) {
							AudioClip clip = mainAsset.clip;
							if(clip != null) {
								// The BGM is played from the group's main clip, passing that
								// define's loop start and loop end times.
								this.Engine.Sound.PlayBGM(clip.name, clip, true, mainAsset.loopSTime, mainAsset.loopETime, 1f);
							}
						}
					}
					break;
				case SpineManager.EventType.PlaySE:
					AudioClip se = this.Engine.Resource.GetAsset<AudioClip>(e.String);
					if(se != null) {
						this.Engine.Sound.PlaySE(se.name, se, false, 1f, 0f, null);
					}
					break;
				case SpineManager.EventType.PlayVoice:
					AudioClip voice = this.Engine.Resource.GetAsset<AudioClip>(e.String);
					if(voice != null) {
						this.Engine.Sound.PlayVoice(voice.name, voice, 1f, null);
					}
					break;
				case SpineManager.EventType.PlayEffect:
					GameObject effect = this.Engine.Resource.GetAsset<GameObject>(e.String);
					if(effect != null) {
						// Effects are played under the foreground layer's game object, with zero
						// vectors for both vector arguments.
						this.Engine.Effect.PlayEffect(e.String, effect, this.Engine.UI.ForegroundLayer.gameObject, Vector3.zero, Vector3.zero, 0f);
					}
					break;
			}
		}
		/// <summary>
		/// Does nothing for an unknown id. The coroutine is stopped before the graphic is
		/// destroyed, so it cannot resume against an entry that is being removed.
		/// </summary>
		public void StopAnimation(string id)
		{
			SpineManager.SpineAnimationData data = this.animationList.Find((SpineManager.SpineAnimationData x) => x.Id == id);
			if(data == null) {
				return;
			}
			if(data.Coroutine != null) {
				base.StopCoroutine(data.Coroutine);
			}
			if(data.Graphic != null) {
				UnityEngine.Object.Destroy(data.Graphic.gameObject);
			}
			this.animationList.Remove(data);
		}
		public void StopAnimationAll() {
			// Walks backwards because each StopAnimation call removes its entry from the list.
			for(int i = this.animationList.Count - 1; i >= 0; i--) {
				this.StopAnimation(this.animationList[i].Id);
			}
		}

		protected override void Awake() {
			this.animationList = new System.Collections.Generic.List<SpineManager.SpineAnimationData>();
		}
		/// <summary>
		/// Clearing the engine stops and destroys every Spine graphic.
		/// </summary>
		protected override void OnClear() {
			this.StopAnimationAll();
		}
	}
}
