/*
 * Shows a medium-size reward popup with no close button for a single reward. Create builds it only
 * when the reward holds something, and SetContent fills the content object that OnAwake created. A
 * notice appears when the reward includes a card while the user is at the card limit.
 */
using UnityEngine;
using System.Collections.Generic;
using Network;
using Dalnomex.Api;

namespace Home
{
	/// <summary>
	/// クリア報酬(初回クリア・ストーリー・ステージ等)のウィンドウ.
	/// </summary>
	public class BattleResultRewardWindow : DalnomexCommonWindowBase
	{
		public enum BattleResultRewardType
		{
			FIRST_CLEAR,
			STAMINA_BONUS,
			STORY_CLEAR,
			STAGE_CLEAR,
			FORCE_STORY,
		}

		private BattleResultRewardContent _content;

		/// <summary>
		/// 報酬がない時はウィンドウを作らずにnullを返す.
		/// </summary>
		public static BattleResultRewardWindow Create(GameObject parent, BattleResultRewardType type, RewardDto reward)
		{
			// A null or empty reward produces no window, so callers must handle null.
			if (reward == null || !RewardHelper.HasRewards(reward))
			{
				return null;
			}

			var window = Create<BattleResultRewardWindow>(parent);
			window.SetContent(type, reward);
			return window;
		}

		protected override void OnAwake()
		{
			base.OnAwake();

			isShowCloseButton = false;

			SetWindowSize<BattleResultRewardWindow>(DalnomexCommonWindowBase.WindowSize.SIZE_M)
				.SetTitle<BattleResultRewardWindow>(Localize.Get("home.quest_result.reward_popup.title"));

			_content = BattleResultRewardContent.Create(gameObject);
		}

		/// <summary>
		/// カード所持数が上限の時、カードはプレゼントボックスに送られる旨を表示する.
		/// </summary>
		private void SetContent(BattleResultRewardType type, RewardDto reward)
		{
			// The single reward is wrapped in a one-item list for the content's list-based setter.
			_content.SetContent(type, new List<RewardDto> { reward });
			_content.SetNotiActive(RewardHelper.HasCardReward(reward) && DalnomexDataManager.GetUser().isCardLimit);
		}
	}
}
