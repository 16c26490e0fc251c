using System.Collections.Generic;

namespace Network
{
	/// <summary>
	/// Which page of the gift box to fetch and how to filter and sort it. The default is the first
	/// page of all gifts, newest first.
	/// </summary>
	public class GiftSortListConnectionSetting
	{
		public int limit { get; private set; }
		public int offset { get; set; }
		public GameEnum.GiftSortType giftSortType { get; private set; }
		public GameEnum.GiftType giftType { get; private set; }
		public GameEnum.Order order { get; private set; }
		public List<int> cardRarities { get; private set; }
		public string[] abilityRarities { get; private set; }

		public GiftSortListConnectionSetting()
			: this(Home.GiftBox.GiftBoxWindow.MAX_VIEW_LIST_COUNT, 0, GameEnum.GiftSortType.NEW, GameEnum.GiftType.ALL, GameEnum.Order.DESC, null, null)
		{
		}

		public GiftSortListConnectionSetting(int limit, int offset, GameEnum.GiftSortType giftSortType, GameEnum.GiftType giftType, GameEnum.Order order, List<int> cardRarities, string[] abilityRarities)
		{
			this.limit = limit;
			this.offset = offset;
			this.giftSortType = giftSortType;
			this.giftType = giftType;
			this.order = order;
			this.cardRarities = cardRarities;
			this.abilityRarities = abilityRarities;
		}
	}
}
