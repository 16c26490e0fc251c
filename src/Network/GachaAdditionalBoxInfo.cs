/*
 * Describes an additional box attached to a gacha, with its resource id, balloon text and prizes.
 * A missing prize array yields an empty prizeList. Prizes keep response order and are each wrapped
 * as GachaAdditionalBoxPrizeInfo.
 */
using System.Collections.Generic;
using Dalnomex.Api;

namespace Network
{
	public class GachaAdditionalBoxInfo
	{
		public string resourceId { get; private set; }

		public string balloonText { get; private set; }

		public List<GachaAdditionalBoxPrizeInfo> prizeList { get; private set; }

		public GachaAdditionalBoxInfo(GachaAdditionalBoxGachaResponseData data)
		{
			resourceId = data.resource_id;
			balloonText = data.balloon_text;
			prizeList = new List<GachaAdditionalBoxPrizeInfo>();
			if (data.prize_list != null)
			{
				GachaAdditionalBoxGachaPrizeListResponseData[] prize_list = data.prize_list;
				foreach (GachaAdditionalBoxGachaPrizeListResponseData data2 in prize_list)
				{
					prizeList.Add(new GachaAdditionalBoxPrizeInfo(data2));
				}
			}
		}
	}
}
