/*
 * A plain settable pair of an item id and its ratio.
 */
using UnityEngine;

namespace Network
{
	public class StageClearRewardItemInfo : IStageClearRewardItemInfo
	{
		public StageClearRewardItemInfo()
		{
		}

		public string id { get; set; }
		public int ratio { get; set; }
	}
}
