/*
 * Adapts three friend responses (a follow, a follower and a search result) into one IFriendInfo
 * made of a user part and a card part. Each constructor reads the same user and card fields from
 * its record, packs the three skill levels into a list, and hands everything to the two private
 * initializers. Those initializers build FriendUserInfo and FriendCardInfo. Both parts are set
 * once during construction and exposed only through their interfaces.
 */
using System.Collections.Generic;
using GameEnum;
using Dalnomex.Api;

namespace Network
{
	public class FriendInfo : IFriendInfo
	{
		public IFriendUserInfo friendUser { get; private set; }

		public IFriendCardInfo friendCard { get; private set; }

		public FriendInfo(FriendListFollowsResponseData follow)
		{
			// The record's user and card sub-objects are dereferenced without checks, so both must
			// be present.
			_InitializeUser(follow.user.user_id, follow.user.name, follow.user.message, follow.user.birthday, follow.user.grade_id, follow.user.friend_status, follow.user.rank, follow.user.last_login, follow.user.is_favorite, follow.user.is_new_friend);
			string cardId = follow.card.card_id;
			string userCardId = follow.card.user_card_id;
			Attribute attribute = follow.card.attribute;
			CardType cardType = follow.card.card_type;
			int rarity = follow.card.rarity;
			int phase = follow.card.phase;
			int level = follow.card.level;
			// Skill levels go in the fixed order skill1, skill2, skill3, so a reader finds the
			// first skill at index 0 and the third at index 2.
			List<int> list = new List<int>();
			list.Add(follow.card.skill_levels.skill1);
			list.Add(follow.card.skill_levels.skill2);
			list.Add(follow.card.skill_levels.skill3);
			_InitializeCard(cardId, userCardId, attribute, cardType, rarity, phase, level, list);
		}

		public FriendInfo(FriendListFollowersResponseData follower)
		{
			_InitializeUser(follower.user.user_id, follower.user.name, follower.user.message, follower.user.birthday, follower.user.grade_id, follower.user.friend_status, follower.user.rank, follower.user.last_login, follower.user.is_favorite, follower.user.is_new_friend);
			string cardId = follower.card.card_id;
			string userCardId = follower.card.user_card_id;
			Attribute attribute = follower.card.attribute;
			CardType cardType = follower.card.card_type;
			int rarity = follower.card.rarity;
			int phase = follower.card.phase;
			int level = follower.card.level;
			List<int> list = new List<int>();
			list.Add(follower.card.skill_levels.skill1);
			list.Add(follower.card.skill_levels.skill2);
			list.Add(follower.card.skill_levels.skill3);
			_InitializeCard(cardId, userCardId, attribute, cardType, rarity, phase, level, list);
		}

		public FriendInfo(FriendSearchResponseDto search)
		{
			_InitializeUser(search.user.user_id, search.user.name, search.user.message, search.user.birthday, search.user.grade_id, search.user.friend_status, search.user.rank, search.user.last_login, search.user.is_favorite, search.user.is_new_friend);
			string cardId = search.card.card_id;
			string userCardId = search.card.user_card_id;
			Attribute attribute = search.card.attribute;
			CardType cardType = search.card.card_type;
			int rarity = search.card.rarity;
			int phase = search.card.phase;
			int level = search.card.level;
			List<int> list = new List<int>();
			list.Add(search.card.skill_levels.skill1);
			list.Add(search.card.skill_levels.skill2);
			list.Add(search.card.skill_levels.skill3);
			_InitializeCard(cardId, userCardId, attribute, cardType, rarity, phase, level, list);
		}

		/// <summary>
		/// The argument order must match FriendUserInfo's constructor. Several neighbouring
		/// parameters share a type (five strings, two bools), so a swapped pair would still
		/// compile.
		/// </summary>
		private void _InitializeUser(string userId, string name, string message, string birthday, string gradeId, FriendStatus friendStatus, int rank, ulong lastLogin, bool isFavorite, bool isNewFriend)
		{
			friendUser = new FriendUserInfo(userId, name, message, birthday, gradeId, friendStatus, rank, lastLogin, isFavorite, isNewFriend);
		}

		/// <summary>
		/// The same care applies to the card: cardId and userCardId are both strings, so the
		/// compiler cannot catch a swap between them.
		/// </summary>
		private void _InitializeCard(string cardId, string userCardId, Attribute attribute, CardType cardType, int rarity, int phase, int level, List<int> skillLevels)
		{
			friendCard = new FriendCardInfo(cardId, userCardId, attribute, cardType, rarity, phase, level, skillLevels);
		}
	}
}
