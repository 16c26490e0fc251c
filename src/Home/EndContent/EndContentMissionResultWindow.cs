/*
 * Shows a cleared mission's rewards under a title containing the mission name. Create uses
 * _content right after Create<T>, so OnAwake must already have created it along with the size and
 * the hidden close button.
 */
using UnityEngine;
using System.Collections.Generic;
using Dalnomex.Api;

namespace Home.EndContent
{
	/// <summary>
	/// エンドコンテンツのミッション達成ウィンドウ. ミッション名をタイトルにして報酬を表示する.
	/// </summary>
	public class EndContentMissionResultWindow : DalnomexCommonWindowBase
	{
		private BattleResultRewardContent _content;

		public static EndContentMissionResultWindow Create(GameObject parent, Network.EndContentMissionInfo missionInfo)
		{
			var window = Create<EndContentMissionResultWindow>(parent);
			window.SetTitle<EndContentMissionResultWindow>(Localize.Get("ec.map.popup.mission_clear.title", missionInfo.name));
			// Uses the stage clear reward type and wraps the single reward in a list.
			window._content.SetContent(BattleResultRewardWindow.BattleResultRewardType.STAGE_CLEAR, new List<RewardDto> { missionInfo.rewards });
			// The notice shows only when the rewards contain a card and the user is at the card
			// limit.
			window._content.SetNotiActive(Network.RewardHelper.HasCardReward(missionInfo.rewards) && DalnomexDataManager.GetUser().isCardLimit);
			return window;
		}

		protected override void OnAwake()
		{
			base.OnAwake();

			isShowCloseButton = false;

			SetWindowSize<EndContentMissionResultWindow>(DalnomexCommonWindowBase.WindowSize.SIZE_M);

			_content = BattleResultRewardContent.Create(gameObject);
		}
	}
}
