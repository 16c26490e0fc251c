/*
 * Converts a score-event result from the quest-end response into the before and after total
 * scores, plus one EventScoreRewardInfo per server reward entry, kept in server order.
 */
using System.Collections.Generic;

namespace Network
{
	/// <summary>
	/// スコアイベント結果
	/// </summary>
	public class EventResultInfo
	{
		/// <summary>
		/// 更新前合計スコア
		/// </summary>
		public int beforeTotal { get; private set; }

		/// <summary>
		/// 更新後合計スコア
		/// </summary>
		public int afterTotal { get; private set; }

		/// <summary>
		/// 報酬リスト
		/// </summary>
		public List<EventScoreRewardInfo> rewardList { get; private set; }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public EventResultInfo(Dalnomex.Api.QuestEndScoreEventResultResponseData dto)
		{
			beforeTotal = dto.before_total;
			afterTotal = dto.after_total;
			rewardList = new List<EventScoreRewardInfo>();
			// A null reward_list leaves rewardList empty rather than null.
			if (dto.reward_list != null)
			{
				for (var i = 0; i < dto.reward_list.Length; i++)
				{
					rewardList.Add(new EventScoreRewardInfo(dto.reward_list[i]));
				}
			}
		}
	}

}
