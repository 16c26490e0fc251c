/*
 * Fills one result-popup entry for a battle reward. Setup picks a title from the reward type,
 * builds a medium thumbnail under the base widget showing the reward, and writes the name and
 * quantity of the first normal reward into the name label. Setup should run once per module,
 * because each call creates another thumbnail.
 */
using TalsaRa;
using UnityEngine;

namespace Home
{
	public class BattleResultRewardModule : MonoBehaviourExtend
	{
		[SerializeField]
		private UIWidget thumbanilBase;
		[SerializeField]
		private UILabel rewardTitle;
		[SerializeField]
		private UILabel rewardName;


		public void Setup(BattleResultRewardWindow.BattleResultRewardType type,Dalnomex.Api.RewardDto reward)
		{
			// STAMINA_BONUS, STORY_CLEAR and STAGE_CLEAR each get their own message. Every other
			// type falls through to the force-story message in the last branch.
			if(type == BattleResultRewardWindow.BattleResultRewardType.STAMINA_BONUS)
			{
				rewardTitle.text = Localize.Get("home.quest_result.reward_popup.first_clear_message");
			}
			else if(type == BattleResultRewardWindow.BattleResultRewardType.STORY_CLEAR)
			{
				rewardTitle.text = Localize.Get("home.quest_result.reward_popup.first_story_message");
			}
			else if(type == BattleResultRewardWindow.BattleResultRewardType.STAGE_CLEAR)
			{
				rewardTitle.text = Localize.Get("home.quest_result.reward_popup.stage_clear_message");
			}
			else
			{
				rewardTitle.text = Localize.Get("home.quest_result.reward_popup.force_story_message");
			}

			// The thumbnail is parented to the base widget's object, so its placement follows that
			// widget. Tapping it opens the reward detail window.
			var thumbnail = DalnomexThumbnailController.Create(thumbanilBase.gameObject, DalnomexThumbnailController.ThumbSize.SIZE_M);
			thumbnail.SetDepthWithRoot(3);
			thumbnail.ActiveDetailWindow(true);
			thumbnail.UpdateReward(reward);

			// Name and quantity come only from the first entry of the normal rewards, so a reward
			// with several entries is labelled by its first one.
			string name = Network.RewardHelper.FindRewardNameByFirst(reward.normal);
			int quantity = Network.RewardHelper.FindRewardQuantityByFirst(reward.normal);
			this.rewardName.text = Localize.Get("home.mission.clear_popup.reward_name",name,quantity);
		}
	}
}
