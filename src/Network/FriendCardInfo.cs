/*
 * Immutable snapshot of the card a friend has set, built by FriendInfo from any of its response
 * types. The constructor stores each argument as given; skillLevels keeps the caller's list
 * reference, which FriendInfo fills with three entries.
 */
using System.Collections.Generic;
using GameEnum;

namespace Network
{
	public class FriendCardInfo : IFriendCardInfo
	{
		public Attribute attribute { get; private set; }

		public string cardId { get; private set; }

		public int rarity { get; private set; }

		public CardType type { get; private set; }

		public string userCardId { get; private set; }

		public int phase { get; private set; }

		public int level { get; private set; }

		public List<int> skillLevels { get; private set; }

		public FriendCardInfo(string cardId, string userCardId, Attribute attribute, CardType cardType, int rarity, int phase, int level, List<int> skillLevels)
		{
			this.cardId = cardId;
			this.userCardId = userCardId;
			this.attribute = attribute;
			type = cardType;
			this.rarity = rarity;
			this.phase = phase;
			this.level = level;
			this.skillLevels = skillLevels;
		}
	}
}
