/*
 * Provides the story's screen fades and particle effects. A fade tweens a ratio on one of four UI
 * cover images from Engine.UI and sets the color and rule-texture transition on each step; FadeOut
 * runs the ratio from 0 to 1 and FadeIn from 1 to 0. Effects play through CachingEffector, under a
 * container object by default. Each request is recorded with its id, its pending delayed-call id
 * and its effect, so stopping can cancel calls that have not fired yet and stop those that have.
 * Clearing stops all effects at once and resets the CSwing wind settings.
 */
using UnityEngine;
using System.Collections.Generic;
using CSwing;

namespace ScriptEngine.Story
{
	using TalsaRa;

	public class EffectManager : AbstractManager<StoryEngine>
	{
		//========================================
		#region === const/static ===
		//========================================
		public enum FadeTarget
		{
			Background,
			Main,
			Foreground,
			UI,
		}
		#endregion

		//========================================
		#region === classes ===
		//========================================
		protected class EffectData
		{
			/// <summary>
			/// Several entries may share one Id. CallId is set only for delayed plays, and Effect
			/// stays null until the play actually happens.
			/// </summary>
			public string Id { get; set; }
			public int? CallId { get; set; }
			public CachingEffect Effect { get; set; }
		}
		#endregion

		//========================================
		#region === fields ===
		//========================================
		protected GameObject container;

		protected List<EffectData> effectList;
		#endregion


		//========================================
		#region === methods ===
		//========================================
		public AbstractTween GetFadeTween(FadeTarget target, Color color, Texture ruleTexture, bool isReversed, float strength, float fromRatio, float toRatio, float duration)
		{
			UITransitionImage fadeImage = null;
			switch (target)
			{
				case FadeTarget.Background:fadeImage = this.Engine.UI.BackgroundCover;break;
				case FadeTarget.Main:fadeImage = this.Engine.UI.MainCover;break;
				case FadeTarget.Foreground:fadeImage = this.Engine.UI.ForegroundCover;break;
				case FadeTarget.UI:fadeImage = this.Engine.UI.UICover;break;
			}

			// The color is set again together with the transition on every tween step; the
			// returned tween is not started here.
			return this.Engine.Tween.To(fromRatio, toRatio, duration, ratio => {
				fadeImage.SetColor(color);
				fadeImage.SetTransition(ruleTexture, isReversed, strength, ratio);
			});
		}


		public CustomYieldInstruction Fade(FadeTarget target, Color color, float fromRatio, float toRatio, float duration)
		{
			// With no rule texture, isReversed is false and strength is 0.
			return this.Fade(target, color, null, false, 0.0f, fromRatio, toRatio, duration);
		}

		public CustomYieldInstruction Fade(FadeTarget target, Color color, Texture ruleTexture, bool isReversed, float strength, float fromRatio, float toRatio, float duration)
		{
			// Starts the tween and returns an instruction that a coroutine can yield on until the
			// tween completes.
			return this.GetFadeTween(target, color, ruleTexture, isReversed, strength, fromRatio, toRatio, duration)
				.Play().WaitForCompletion();
		}

		// 指定色へとフェードアウト
		public CustomYieldInstruction FadeOut(FadeTarget target, Color color, float duration) {
			return this.FadeOut(target, color, null, false, 0.0f, duration);
		}

		// ruleTextureによるフェードアウト
		public CustomYieldInstruction FadeOut(FadeTarget target, Color color, Texture ruleTexture, bool isReversed, float strength, float duration) {
			return this.Fade(target, color, ruleTexture, isReversed, strength, 0.0f, 1.0f, duration);
		}

		// 指定色から表示へとフェードイン
		public CustomYieldInstruction FadeIn(FadeTarget target, Color color, float duration) {
			return this.FadeIn(target, color, null, false, 0.0f, duration);
		}

		// ruleTextureによるフェードイン
		public CustomYieldInstruction FadeIn(FadeTarget target, Color color, Texture ruleTexture, bool isReversed, float strength, float duration) {
			return this.Fade(target, color, ruleTexture, isReversed, strength, 1.0f, 0.0f, duration);
		}


		public void PlayEffect(string effectId, GameObject effectPrefab, Vector3 position, Vector3 rotation, float delay)
		{
			this.PlayEffect(effectId, effectPrefab, this.container, position, rotation, delay);
		}

		public void PlayEffect(string effectId, GameObject effectPrefab, GameObject target, Vector3 position, Vector3 rotation, float delay)
		{
			EffectData data = new EffectData { Id = effectId };
			if (delay > 0.0f)
			{
				// The effect is assigned inside the delayed call, so until that call fires the
				// entry holds only its CallId.
				data.CallId = DelayCaller.DelayCall(this, delay, () => 
					data.Effect = CachingEffector.Instance.Play(effectPrefab,
						new CachingEffect.PlayArgs
						{
							targetBone = target,
							localPosition = position,
							localRotation = rotation,
						}
					)
				);
			}
			else
			{
				data.Effect = CachingEffector.Instance.Play(effectPrefab,
					new CachingEffect.PlayArgs
					{
						targetBone = target,
						localPosition = position,
						localRotation = rotation,
					}
				);
			}
			// The entry is recorded at once in both cases, so a pending delayed effect can still
			// be cancelled by its id.
			this.effectList.Add(data);
		}

		public void StopEffect(string effectId, bool immediately)
		{
			// FindAll returns a separate list, so removing entries from effectList inside the loop
			// below does not disturb the iteration.
			List<EffectData> list = this.effectList.FindAll(x => x.Id == effectId);
			if (list.Count == 0)
			{
				return; //同一が無い場合は即終了
			}

			list.ForEach(data =>
			{
				if (data.CallId != null)
				{
					//delay指定されているが、実際にはまだUpdate処理されていない場合
					DelayCaller.CancelCall(data.CallId);
				}

				//エフェクトの停止
				if (data.Effect != null)
				{
					data.Effect.Stop(immediately);
				}

				//エフェクトリストから削除
				this.effectList.Remove(data);
			});
		}

		public void StopEffectAll(bool immediately)
		{
			this.effectList.ForEach(data =>
			{
				//delay指定されているが、実際にはOnUpdateでまだ再生されていない場合
				if (data.CallId.HasValue)
				{
					DelayCaller.CancelCall(data.CallId);
				}

				//エフェクトの停止
				if (data.Effect != null)
				{
					data.Effect.Stop(immediately);
				}
			});
			// All entries are removed in one step after the loop, because List.ForEach must not
			// see its own list change.
			this.effectList.Clear();
		}
		

		//風の停止とリセット
		public void ResetWind()
		{
			CSwingManager.Instance.isWind = false;
			CSwingManager.Instance.windDirection = new Vector3(0.0f, 0.0f, 0.0f);
			CSwingManager.Instance.windPower = 0.01f;
			CSwingManager.Instance.windFluctuation = 1.0f;
		}

		
		/// <summary>
		/// Creates the default parent object for effects as a child of this manager, along with the
		/// effect list that PlayEffect and StopEffect depend on.
		/// </summary>
		protected override void Awake()
		{
			// エフェクトコンテナ
			this.container = new GameObject("Effect");
			this.container.transform.SetParent(this.transform);
			this.container.layer = 12;

			this.effectList = new List<EffectData>();
		}

		protected override void OnClear()
		{
			// Stops every effect without waiting for it to finish.
			this.StopEffectAll(true);
			this.ResetWind();
		}
		#endregion
	}
}
