/*
 * Fills a reward tier keyed by a required score rather than intimacy, reusing the inherited row
 * layout, constants and item cells; the tier is dimmed and marked obtained, or locked, by
 * comparing the given score with rInfo.requiredScore.
 */
using TalsaRa;
using UnityEngine;

namespace Home
{
	//スコア報酬表示
	public class AchievementRewardCell : IntimacyRewardCell
	{
		public void SetAchievementRewardItem(Network.EventScoreRewardInfo rInfo, int score, bool hasObtainedItems = true)
		{
			BoxHeight = ITEM_START_POS_Y;

			var scale = 1.0f;
			// Obtained needs hasObtainedItems true and locked needs it false, so a tier never
			// shows both.
			if (hasObtainedItems && score >= rInfo.requiredScore)
			{
				scale = ITEM_OBTAINED_ALPHA;
				_iconObtained.gameObject.SetActive(true);
			}
			else
			{
				_iconObtained.gameObject.SetActive(false);
			}

			if (!hasObtainedItems && score < rInfo.requiredScore)
			{
				_lockedScreenBase.Enable(Localize.Get("home.quest.score_reward.locked"));
			}
			else
			{
				_lockedScreenBase.Disable();
			}

			//アイテム表示
			_level.text = Localize.Get("home.quest.achievement_score.point", rInfo.requiredScore);
			_level.alpha = scale;
			foreach (var rewardInfo in rInfo.rewards)
			{
				var cell = _CreateCell();
				cell.SetupCellParam(rewardInfo);
				cell.SetAlpha(scale);
				cell.SetVerticalAnchor(transform, BoxHeight);
				BoxHeight += 70;
			}

			BoxHeight += ITEM_BOTTOM_MARGIN;
			_base.height = BoxHeight;
		}
	}
}
