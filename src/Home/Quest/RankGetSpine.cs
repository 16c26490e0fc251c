/*
 * Plays a grade-up Spine animation and then reveals reward icons. Create loads the prefab from
 * Resources, parents it and runs Initialize, which hides the skeleton and hooks the end event.
 * SetRewards lays out the icons hidden. StartAnimation shows the skeleton and waits until the
 * animation completes or the skip button is pressed. It then reveals the icons and hides the
 * skeleton again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using Network;
using TalsaRa;

namespace Home.Quest
{
	/// <summary>
	/// グレード更新時のSpine演出. 獲得したグレードのアニメを再生し、グレード報酬があれば並べて見せる.
	/// 呼び出し側はStartAnimationが終わるまで待つ.
	/// </summary>
	public class RankGetSpine : MonoBehaviourExtend
	{
		const int SPINE_DEPTH = 60;
		const int ICON_DEPTH = 65;
		const float ICON_INTERVAL = 110f;

		public static readonly string RANKGET_PREFAB = "Prefabs/Spine/rank_get";

		// アニメ名は "rank_get_" + グレード名(小文字)
		private static readonly string RANKGET_ANM_PREFIX = "rank_get_";

		[SerializeField]
		private SkeletonAnimation _rankGetAnim;

		[SerializeField]
		private UIUnityRenderer _uiRenderer;

		[SerializeField]
		private GameObject _rewardTarget;

		[SerializeField]
		private DalnomexButtonBase _skipButton;

		private List<DalnomexThumbnailController> _rewardIcons = new List<DalnomexThumbnailController>();

		private bool isCanceled;
		private bool isFinished;

		public static RankGetSpine Create(GameObject parent)
		{
			RankGetSpine rankGetSpine = Instantiate(Resources.Load<RankGetSpine>(RANKGET_PREFAB));
			rankGetSpine.MoveParentWithLocalTransform(parent);
			rankGetSpine.SetLayer(parent.layer);
			rankGetSpine.Initialize();
			return rankGetSpine;
		}

		public void Initialize()
		{
			// 再生するまで表示しない
			_rankGetAnim.Skeleton.A = 0.0f;
			// Completion sets isFinished, one of the two flags StartAnimation waits on.
			_rankGetAnim.state.Complete += OnCompleteSpineAnim;

			_uiRenderer.depth = SPINE_DEPTH;

			_skipButton.onClick = OnClickSkipButton;
			_skipButton.gameObject.SetActive(false);
		}

		/// <summary>
		/// グレード報酬を設定する. nullは報酬なし.
		/// </summary>
		public void SetRewards(List<RewardInfo> rewards)
		{
			foreach (var icon in _rewardIcons)
			{
				Destroy(icon.gameObject);
			}
			_rewardIcons.Clear();

			if (rewards == null)
			{
				return;
			}

			// 中央揃えで横に並べる
			float startX = -ICON_INTERVAL * (rewards.Count - 1) / 2f;
			for (int i = 0; i < rewards.Count; i++)
			{
				var icon = DalnomexThumbnailController.Create(_rewardTarget, DalnomexThumbnailController.ThumbSize.SIZE_L);
				icon.SetDepth(ICON_DEPTH);
				icon.UpdateReward(rewards[i]);
				icon.button.enabledCollider = false;
				icon.transform.localPosition = new Vector3(startX + ICON_INTERVAL * i, 0f, 0f);
				// Stays hidden until StartAnimation has finished, which is what shows the icons.
				icon.gameObject.SetActive(false);
				_rewardIcons.Add(icon);
			}
		}

		public IEnumerator StartAnimation(GameEnum.QuestStageGrade grade)
		{
			// Cleared on each call so that a finish or skip left from an earlier run does not end
			// this wait at once.
			isCanceled = false;
			isFinished = false;

			_skipButton.gameObject.SetActive(true);

			_rankGetAnim.Skeleton.A = 1.0f;
			// The name is built from the grade member name in lower case and played once on track
			// 0, so Complete fires at its end.
			_rankGetAnim.state.SetAnimation(0, RANKGET_ANM_PREFIX + grade.ToString().ToLower(), false);

			yield return new WaitUntil(() => (isFinished || isCanceled));

			_skipButton.gameObject.SetActive(false);

			// 報酬はアニメの後に表示したままにする
			foreach (var icon in _rewardIcons)
			{
				icon.gameObject.SetActive(true);
			}

			// Clears the animation and hides the skeleton, restoring the hidden state that
			// Initialize set for the next call.
			_rankGetAnim.AnimationName = string.Empty;
			_rankGetAnim.Skeleton.A = 0.0f;
		}

		void OnDestroy()
		{
			foreach (var icon in _rewardIcons)
			{
				// Unity objects that are already destroyed compare equal to null, so they are
				// skipped here.
				if (icon != null)
				{
					Destroy(icon.gameObject);
				}
			}
			_rewardIcons.Clear();
		}

		void OnCompleteSpineAnim(Spine.AnimationState state, int trackIndex, int loopCount)
		{
			isFinished = true;
			_skipButton.gameObject.SetActive(false);
		}

		private void OnClickSkipButton()
		{
			isCanceled = true;
			_skipButton.gameObject.SetActive(false);
		}
	}
}
