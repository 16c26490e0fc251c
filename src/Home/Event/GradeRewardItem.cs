/*
 * One fixed-height row of an event grade reward list: it shows the grade title and the first
 * reward's thumbnail and text, and dims the row with an obtained icon once the stage status
 * qualifies.
 */
using UnityEngine;

namespace Home.Event
{
	public class GradeRewardItem : TalsaRa.MonoBehaviourExtend {
		/// <summary>
		/// Row height used by Height and by the bottom anchor, so callers can stack rows by adding
		/// it.
		/// </summary>
		protected const int ITEM_CELL_HEIGHT = 112;
		
		[SerializeField]
		protected UIWidget _widget = null;

		[SerializeField]
		protected UILabel _name = null;

		[SerializeField]
		protected UILabel _additional;

		[SerializeField]
		protected UIWidget _thumbnailBase = null;

		[SerializeField]
		protected UIWidget _container = null;

		[SerializeField]
		protected UISprite _topLine = null;

		[SerializeField]
		protected UISprite _obtainedIcon = null;

		DalnomexThumbnailController _thumb;

		public int Height {
			get {
				return ITEM_CELL_HEIGHT;
			}
		}

		public static GradeRewardItem Create(GradeRewardItem prefab) {
			return GradeRewardItem.Instantiate(prefab);
		}

		public void SetupCellParam(
			Network.EventGradeRewardInfo rewardInfo,
			Network.UserStageInfo stageStatus) {

			// Only rewards[0] is shown, so the list must hold at least one entry.
			var rewards = Network.RewardHelper.GetRewardInfoList(rewardInfo.rewards);
			_thumb = DalnomexThumbnailController.Create(
				_thumbnailBase.gameObject, _thumbnailBase.width);

			_thumb.ActiveDetailWindow(true);
			_thumb.UpdateReward(rewards[0]);
			_thumb.SetDepthWithRoot(_thumbnailBase.depth);

			_name.text = GameEnumExtend.GetRewardTitle(rewardInfo.grade);
			_additional.text = rewards[0].detailInfo.name + rewards[0].detailInfo.rewardText;

			// Stage grade 2 with score 1500 on a grade-3 row gives alpha 0.6 and the icon; a score
			// of 0 keeps full alpha.
			if (stageStatus != null
				&& stageStatus.grade <= rewardInfo.grade
				&& stageStatus.score > 0) {
				SetAlpha(0.6f);
				_obtainedIcon.gameObject.SetActive(true);
			} else {
				SetAlpha(1f);
				_obtainedIcon.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// pos counts down from the top of trans: pos 224 puts the top at -224 and the bottom at
		/// -336.
		/// </summary>
		public void SetVerticalAnchor(Transform trans, int pos) {
			float newPos = pos * -1f;
			_widget.topAnchor.Set(trans, 1f, newPos);
			_widget.bottomAnchor.Set(trans, 1f, newPos - ITEM_CELL_HEIGHT);
		}

		public void SetAlpha(float alpha) {
			_container.alpha = alpha;
		}

		public void HideTopLine() {
			_topLine.gameObject.SetActive(false);
		}
	}
}
