/*
 * Shows one party member's battle result as a face image, a card thumbnail, level labels and two
 * gauges for experience and intimacy, and animates the gains. Initialize hides the pop-up labels
 * and gauges, SetUp fills in the pre-battle values, and Execute runs as a coroutine that floats
 * "+N" labels and starts ExecuteExp and ExecuteIntimacy side by side. A shared counter makes
 * Execute wait for both gauge coroutines before fading the labels and calling back. Each level
 * crossed in a gauge loop calls ShowLevelupText or ShowIntimacyupText, and EndTask destroys the
 * thumbnail that SetUp creates.
 */
using System;
using System.Collections;
using TalsaRa;
using TalsaRa.InvokeExtension;
using DG.Tweening;
using Network;
using UnityEngine;

namespace Home.Quest
{
	public class QuestMemberResultModule : MonoBehaviourExtend
	{
		/// <summary>
		/// Start offset for the "+N" labels, 20 units below their rest position; they rise to y 0,
		/// and later to y 20 as they fade out.
		/// </summary>
		private readonly Vector3 FRY_TEXT_SPAWN_POSITION = new Vector3(0f, -20f, 0f);

		private const float FRY_TEXT_ANIMATION_DURATION = 0.4f;

		[SerializeField]
		private UILabel intimacyUpLabel;

		[SerializeField]
		private UILabel levelUpLabel;

		[SerializeField]
		private UILabel intimacyLevelLabel;

		[SerializeField]
		private UILabel cardLevelLabel;

		[SerializeField]
		private UILabel addIntimacyLabel;

		[SerializeField]
		private UILabel addExpLabel;

		[SerializeField]
		private TextureAssetLoader characterTexture;

		[SerializeField]
		private UISprite cardThumbBase;

		[SerializeField]
		private GameObject cardThumbParent;

		[SerializeField]
		private UIProgressBar intimacyGauge;

		[SerializeField]
		private UIProgressBar expGauge;

		[SerializeField]
		private UISprite expGaugeSprite;

		[SerializeField]
		private UIWidget supporterIcon;

		[SerializeField]
		private UIWidget supporterText;

		private DalnomexThumbnailController cardThumb;

		private Sequence showLevelupSequence;

		private Sequence showIntimacyupSequence;

		/// <summary>
		/// Hidden labels start at alpha 0 so that the later fade-ins begin from transparent.
		/// </summary>
		public void Initialize()
		{
			this.intimacyUpLabel.alpha = 0f;
			this.intimacyUpLabel.enabled = false;
			this.levelUpLabel.alpha = 0f;
			this.levelUpLabel.enabled = false;
			this.expGauge.enabled = false;
			this.intimacyGauge.enabled = false;
			this.addExpLabel.enabled = false;
			this.addIntimacyLabel.enabled = false;
		}

		public void SetUp(BattleEndMemberInfo member)
		{
			// With no member, only the empty face is loaded and the supporter markers are hidden;
			// the gauges keep the disabled state from Initialize.
			if (member == null)
			{
				this.characterTexture.LoadAsset(DalnomexResourceDefine.Image.GetEmptyCharacterFace(), null);
				if (this.supporterIcon != null)
				{
					this.supporterText.enabled = false;
					this.supporterIcon.enabled = false;
				}
				return;
			}
			this.characterTexture.LoadAsset(DalnomexResourceDefine.Image.GetCharacterFace(member.card.masterCard.character.assetId), null);
			this.cardThumbBase.enabled = false;
			// The thumbnail is created once and reused on later SetUp calls until EndTask destroys
			// it.
			if (this.cardThumb == null)
			{
				this.cardThumb = DalnomexThumbnailController.Create(this.cardThumbParent, 106);
				this.cardThumb.SetDepth(3);
			}
			if (member.isSupporter)
			{
				this.cardThumb.UpdateCard(member.card);
			}
			else
			{
				bool isAllMax = UserCardInfoHelper.IsAllMax(member.card.masterCard, member.card.phase, member.expBefore.level, member.card.skillLevels.GetList());
				this.cardThumb.UpdateCard(member.card.masterCard, member.card.phase, member.expBefore.level, isAllMax);
			}
			// Supporters stop here, so their gauges stay disabled; Execute likewise skips them.
			if (member.isSupporter)
			{
				return;
			}
			if (this.supporterIcon != null)
			{
				// isSupporter is always false at this point, so these lines hide the supporter
				// markers.
				this.supporterText.enabled = member.isSupporter;
				this.supporterIcon.enabled = member.isSupporter;
			}
			this.expGauge.enabled = true;
			this.SetUIColor(member.card.masterCard.attribute);
			this.intimacyGauge.enabled = true;
			this.intimacyLevelLabel.text = Localize.Get("home.quest_result.level_short", new object[]
			{
				member.intimacyBefore.level
			});
			this.cardLevelLabel.text = Localize.Get("home.quest_result.level_short", new object[]
			{
				member.expBefore.level
			});
			// The gauge holds progress within the current level, for example start 100, end 200
			// and current 150 give 0.5.
			this.expGauge.value = (float)(member.expBefore.current - member.expBefore.start) / (float)(member.expBefore.end - member.expBefore.start);
			this.intimacyGauge.value = (float)(member.intimacyBefore.current - member.intimacyBefore.start) / (float)(member.intimacyBefore.end - member.intimacyBefore.start);
		}

		public IEnumerator Execute(BattleEndMemberInfo member, Action callback)
		{
			// Null members and supporters have nothing to animate, so the callback runs at once.
			if (member == null || member.isSupporter)
			{
				if (callback != null)
				{
					callback();
				}
				yield break;
			}
			int addIntimacy = member.intimacyAfter.current - member.intimacyBefore.current;
			int addExp = member.expAfter.current - member.expBefore.current;
			if (addIntimacy > 0)
			{
				this.addIntimacyLabel.text = "+" + addIntimacy;
				this.addIntimacyLabel.alpha = 0f;
				this.addIntimacyLabel.enabled = true;
				this.addIntimacyLabel.transform.localPosition = this.FRY_TEXT_SPAWN_POSITION;
				this.addIntimacyLabel.transform.DOLocalMoveY(0f, FRY_TEXT_ANIMATION_DURATION, false);
				DOTween.To(() => this.addIntimacyLabel.alpha, delegate(float a)
				{
					this.addIntimacyLabel.alpha = a;
				}, 1f, FRY_TEXT_ANIMATION_DURATION);
			}
			if (addExp > 0)
			{
				this.addExpLabel.text = "+" + addExp;
				this.addExpLabel.alpha = 0f;
				this.addExpLabel.enabled = true;
				this.addExpLabel.transform.localPosition = this.FRY_TEXT_SPAWN_POSITION;
				this.addExpLabel.transform.DOLocalMoveY(0f, FRY_TEXT_ANIMATION_DURATION, false);
				DOTween.To(() => this.addExpLabel.alpha, delegate(float a)
				{
					this.addExpLabel.alpha = a;
				}, 1f, FRY_TEXT_ANIMATION_DURATION);
			}
			// Each started gauge coroutine adds one to the counter and takes one off when it
			// finishes; with a gain in both, the count goes 2, then 1, then 0.
			int taskCount = 0;
			if (addExp > 0)
			{
				taskCount++;
				base.StartCoroutine(this.ExecuteExp(member.card, member.expBefore, member.expAfter, delegate
				{
					taskCount--;
				}));
			}
			if (addIntimacy > 0)
			{
				taskCount++;
				base.StartCoroutine(this.ExecuteIntimacy(member.intimacyBefore, member.intimacyAfter, delegate
				{
					taskCount--;
				}));
			}
			// If neither value went up, the count is already 0 and the wait passes straight away.
			yield return new WaitUntil(() => taskCount == 0);
			// After a one-second hold the labels keep rising from y 0 to y 20 while fading out.
			// The callback below does not wait for these tweens.
			if (addIntimacy > 0)
			{
				this.addIntimacyLabel.transform.DOLocalMoveY(this.FRY_TEXT_SPAWN_POSITION.y * -1f, FRY_TEXT_ANIMATION_DURATION, false).SetDelay(1f);
				DOTween.To(() => this.addIntimacyLabel.alpha, delegate(float a)
				{
					this.addIntimacyLabel.alpha = a;
				}, 0f, FRY_TEXT_ANIMATION_DURATION).SetDelay(1f);
			}
			if (addExp > 0)
			{
				this.addExpLabel.transform.DOLocalMoveY(this.FRY_TEXT_SPAWN_POSITION.y * -1f, FRY_TEXT_ANIMATION_DURATION, false).SetDelay(1f);
				DOTween.To(() => this.addExpLabel.alpha, delegate(float a)
				{
					this.addExpLabel.alpha = a;
				}, 0f, FRY_TEXT_ANIMATION_DURATION).SetDelay(1f);
			}
			if (callback != null)
			{
				callback();
			}
			yield break;
		}

		private IEnumerator ExecuteExp(UserCardInfo card, BattleEndExpInfo before, BattleEndExpInfo after, Action callback)
		{
			// Card levels are computed from the raw exp totals, not taken from the stored before
			// and after levels.
			int fromLevel = CardExpDefine.GetLevel(card.masterCard, before.current);
			int toLevel = CardExpDefine.GetLevel(card.masterCard, after.current);
			// A card already at its current max level that gained no level has nothing to animate.
			if (fromLevel == card.GetCurrentMaxLevel() && fromLevel == toLevel)
			{
				InvocationHelper.InvokeSafe(callback);
				yield break;
			}
			int level = fromLevel;
			// Each pass fills the gauge across one level. The first level starts from the old exp,
			// the last stops at the new exp, and the levels between run from empty to full.
			while (level <= toLevel)
			{
				Tuple<int, int> minMax = CardExpDefine.GetLevelMinMax(card.masterCard, level);
				int start = minMax.Item1;
				int end = minMax.Item2;
				int current = minMax.Item1;
				int to = minMax.Item2;
				if (level == toLevel)
				{
					to = after.current;
				}
				if (fromLevel == level)
				{
					current = before.current;
				}
				// The time grows with the share of the level filled, with 1.5 s for a whole level.
				// For example, going from 150 to 200 in a 100 to 200 level takes 0.75 s and ends
				// at gauge 1.
				float duration = (float)(to - current) / (float)(end - start) * 1.5f;
				float toGauge = (float)(to - start) / (float)(end - start);
				yield return DOTween.To(() => this.expGauge.value, delegate(float a)
				{
					this.expGauge.value = a;
				}, toGauge, duration).WaitForCompletion();
				// Reaching the end of a level that is not the final one counts as a level-up.
				if (to == end && toLevel != level)
				{
					this.ShowLevelupText();
					this.cardLevelLabel.text = Localize.Get("home.quest_result.level_short", new object[]
					{
						level + 1
					});
					bool isAllMax = UserCardInfoHelper.IsAllMax(card.masterCard, card.phase, card.level + 1, card.skillLevels.GetList());
					this.cardThumb.UpdateCard(card.masterCard, card.phase, level + 1, isAllMax);
					// At the new max level the gauge is left full and the loop stops; otherwise it
					// resets to 0 for the next level.
					if (card.GetCurrentMaxLevel() != level + 1)
					{
						this.expGauge.value = 0f;
					}
					else
					{
						this.expGauge.value = 1f;
						break;
					}
					// Waits one frame after the level-up so the gauge reset takes effect before
					// the next tween starts.
					yield return null;
				}
				level++;
			}
			InvocationHelper.InvokeSafe(callback);
			yield break;
		}

		/// <summary>
		/// Works the same way as ExecuteExp for intimacy, but takes its levels from the stored
		/// before and after values.
		/// </summary>
		private IEnumerator ExecuteIntimacy(BattleEndExpInfo before, BattleEndExpInfo after, Action callback)
		{
			int fromLevel = before.level;
			int toLevel = after.level;
			// The max intimacy level is taken as the entry count of the master intimacy exp table.
			int characterMaxIntimacy = DalnomexDataManager.GetMaster().GetIntimacyExpTable().Count;
			if (fromLevel == characterMaxIntimacy && fromLevel == toLevel)
			{
				InvocationHelper.InvokeSafe(callback);
				yield break;
			}
			int level = before.level;
			while (level <= after.level)
			{
				Tuple<int, int> minMax = CharacterExpDefine.GetLevelMinMax(level);
				int start = minMax.Item1;
				int end = minMax.Item2;
				int current = minMax.Item1;
				int to = minMax.Item2;
				if (level == toLevel)
				{
					to = after.current;
				}
				if (fromLevel == level)
				{
					current = before.current;
				}
				float duration = (float)(to - current) / (float)(end - start) * 1.5f;
				float toGauge = (float)(to - start) / (float)(end - start);
				yield return DOTween.To(() => this.intimacyGauge.value, delegate(float a)
				{
					this.intimacyGauge.value = a;
				}, toGauge, duration).WaitForCompletion();
				if (to == end && toLevel != level)
				{
					this.ShowIntimacyupText();
					this.intimacyLevelLabel.text = Localize.Get("home.quest_result.level_short", new object[]
					{
						level + 1
					});
					// Once the last intimacy level is reached, the gauge stays full and later
					// levels are not animated.
					if (characterMaxIntimacy != level + 1)
					{
						this.intimacyGauge.value = 0f;
					}
					else
					{
						this.intimacyGauge.value = 1f;
						break;
					}
					yield return null;
				}
				level++;
			}
			InvocationHelper.InvokeSafe(callback);
			yield break;
		}

		/// <summary>
		/// Plays the level-up label's pop: a 0.2 s fade-in runs while the sequence hops up 10 units
		/// and back (0.4 s), holds 0.6 s, then fades out over 0.2 s.
		/// </summary>
		private void ShowLevelupText()
		{
			// Killing the running sequence without completing it stops a quick second level-up
			// from having two sequences move the same label.
			if (this.showLevelupSequence != null)
			{
				this.showLevelupSequence.Kill(false);
			}
			this.levelUpLabel.alpha = 0f;
			this.levelUpLabel.enabled = true;
			DOTween.To(() => this.levelUpLabel.alpha, delegate(float a)
			{
				this.levelUpLabel.alpha = a;
			}, 1f, 0.2f);
			this.showLevelupSequence = DOTween.Sequence();
			this.showLevelupSequence.Append(this.levelUpLabel.transform.DOLocalMoveY(10f, 0.2f, false));
			this.showLevelupSequence.Append(this.levelUpLabel.transform.DOLocalMoveY(0f, 0.2f, false));
			this.showLevelupSequence.AppendInterval(0.6f);
			this.showLevelupSequence.Append(DOTween.To(() => this.levelUpLabel.alpha, delegate(float a)
			{
				this.levelUpLabel.alpha = a;
			}, 0f, 0.2f));
			this.showLevelupSequence.Play<Sequence>();
			// The effect is placed at the thumbnail's parent.
			CachingEffect.PlayArgs args = new CachingEffect.PlayArgs(this.cardThumbParent.transform, this.cardThumbParent.transform.position, Vector3.zero, Vector3.one, EffectDefine.ScaleMode.IGNORE_PARENT_SCALE);
			MonoBehaviourExtendSingleton<CachingEffector>.Instance.Play(DalnomexResourceDefine.Effect.Home.BATTLE_RESULT_LVUP, args);
		}

		/// <summary>
		/// Works like ShowLevelupText on the intimacy label, but places the effect at the character
		/// face.
		/// </summary>
		private void ShowIntimacyupText()
		{
			if (this.showIntimacyupSequence != null)
			{
				this.showIntimacyupSequence.Kill(false);
			}
			this.intimacyUpLabel.alpha = 0f;
			this.intimacyUpLabel.enabled = true;
			DOTween.To(() => this.intimacyUpLabel.alpha, delegate(float a)
			{
				this.intimacyUpLabel.alpha = a;
			}, 1f, 0.2f);
			this.showIntimacyupSequence = DOTween.Sequence();
			this.showIntimacyupSequence.Append(this.intimacyUpLabel.transform.DOLocalMoveY(10f, 0.2f, false));
			this.showIntimacyupSequence.Append(this.intimacyUpLabel.transform.DOLocalMoveY(0f, 0.2f, false));
			this.showIntimacyupSequence.AppendInterval(0.6f);
			this.showIntimacyupSequence.Append(DOTween.To(() => this.intimacyUpLabel.alpha, delegate(float a)
			{
				this.intimacyUpLabel.alpha = a;
			}, 0f, 0.2f));
			this.showIntimacyupSequence.Play<Sequence>();
			CachingEffect.PlayArgs args = new CachingEffect.PlayArgs(this.characterTexture.transform, this.characterTexture.transform.position, Vector3.zero, Vector3.one, EffectDefine.ScaleMode.IGNORE_PARENT_SCALE);
			MonoBehaviourExtendSingleton<CachingEffector>.Instance.Play(DalnomexResourceDefine.Effect.Home.BATTLE_RESULT_LVUP, args);
		}

		/// <summary>
		/// Releases the thumbnail built in SetUp. The reference is not cleared, so the field still
		/// points at the destroyed object.
		/// </summary>
		public void EndTask()
		{
			if (this.cardThumb != null)
			{
				UnityEngine.Object.Destroy(this.cardThumb.gameObject);
			}
		}

		/// <summary>
		/// The exp gauge and the "+exp" outline take the card attribute's colour, while the
		/// "+intimacy" outline always uses the fixed intimacy colour.
		/// </summary>
		private void SetUIColor(GameEnum.Attribute attribute)
		{
			Color32 color = GameDefine.ATTRIBUTE_COLOR[attribute];
			this.expGaugeSprite.color = color;
			this.addExpLabel.effectColor = color;
			this.addIntimacyLabel.effectColor = GameDefine.INTIMACY_COLOR;
		}
	}
}
