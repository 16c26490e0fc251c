/*
 * Wraps a gacha series master record, reading most values from it on demand and building the
 * recommends list once in the constructor. A null recommends array gives an empty list; otherwise
 * each entry becomes a GachaRecommendInfo in response order.
 */
using System.Collections.Generic;
using GameEnum;
using Dalnomex.Api;

namespace Network
{
	public class GachaSeriesInfo
	{
		private GachaSeriesMasterResponseData dto { get; set; }

		public string gachaSeriesId => dto.gacha_series_id;

		public string name => dto.name;

		public int sequence => dto.sequence;

		public string description => dto.description;

		public List<GachaRecommendInfo> recommends { get; private set; }

		public GachaType gachaType => dto.gacha_type;

		public string promotionText => dto.promotion_text;

		public string rewardName => dto.reward_name;

		public bool hasFixedReward => dto.has_fixed_reward;

		public GachaSeriesInfo(GachaSeriesMasterResponseData dto)
		{
			this.dto = dto;
			recommends = new List<GachaRecommendInfo>();
			if (dto.recommends != null)
			{
				GachaSeriesRecommendsResponseData[] array = dto.recommends;
				foreach (GachaSeriesRecommendsResponseData dto2 in array)
				{
					recommends.Add(new GachaRecommendInfo(dto2));
				}
			}
		}
	}
}
