/*
 * Shows the rewards for first entering end content. OnAwake fixes the size and title and creates
 * the reward content, which Create then fills, so OnAwake must have run before Create uses
 * _content.
 */
using UnityEngine;
using System.Collections.Generic;
using Dalnomex.Api;

namespace Home.EndContent
{
	/// <summary>
	/// エンドコンテンツに初めて入った時の報酬ウィンドウ. ボタンは呼び出し側が付ける.
	/// </summary>
	public class EndContentTopFirstAccessWindow : DalnomexCommonWindowBase
	{
		private BattleResultRewardContent _content;

		public static EndContentTopFirstAccessWindow Create(GameObject parent, RewardDto rewards)
		{
			var window = Create<EndContentTopFirstAccessWindow>(parent);
			// Uses the story clear reward type, unlike the mission result window.
			window._content.SetContent(BattleResultRewardWindow.BattleResultRewardType.STORY_CLEAR, new List<RewardDto> { rewards });
			// The notice shows only when a card is among the rewards and the user is at the card
			// limit.
			window._content.SetNotiActive(Network.RewardHelper.HasCardReward(rewards) && DalnomexDataManager.GetUser().isCardLimit);
			return window;
		}

		protected override void OnAwake()
		{
			base.OnAwake();

			isShowCloseButton = false;

			SetWindowSize<EndContentTopFirstAccessWindow>(DalnomexCommonWindowBase.WindowSize.SIZE_M)
				.SetTitle<EndContentTopFirstAccessWindow>(Localize.Get("ec.top.popup.first_access.title"));

			_content = BattleResultRewardContent.Create(gameObject);
		}
	}
}
