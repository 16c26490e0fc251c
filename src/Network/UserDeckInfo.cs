/*
 * Builds one deck from any of the ten deck answer types by passing its card array and two id
 * selectors to a single generic Init. Init resolves every id against the player's cards and keeps
 * the members in answer order, so the first member is the leader. GetCardParameters and the leader
 * getters read only the resolved cards list and never go back to the answer.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Network
{
	/// <summary>
	/// One of the player's decks: its members (leader first), each a main card and its sub cards
	/// from the player's cards. Every deck slot of the answer has its own type, so there is one
	/// constructor for each.
	/// </summary>
	public class UserDeckInfo
	{
		public UserDeckInfo(Dalnomex.Api.UserDeckDeckDECK1ResponseData dto)
		{
			// The selectors return the main card id (null when main is null) and the sub card ids
			// (null when sub is null). The same text repeats in every constructor because each
			// deck answer is a distinct type.
			Init(dto != null ? dto.cards : null, c => c.main != null ? c.main.user_card_id : null, c => c.sub == null ? null : c.sub.Select(s => s.user_card_id));
		}

		public UserDeckInfo(Dalnomex.Api.UserDeckDeckDECK2ResponseData dto)
		{
			Init(dto != null ? dto.cards : null, c => c.main != null ? c.main.user_card_id : null, c => c.sub == null ? null : c.sub.Select(s => s.user_card_id));
		}

		public UserDeckInfo(Dalnomex.Api.UserDeckDeckDECK3ResponseData dto)
		{
			Init(dto != null ? dto.cards : null, c => c.main != null ? c.main.user_card_id : null, c => c.sub == null ? null : c.sub.Select(s => s.user_card_id));
		}

		public UserDeckInfo(Dalnomex.Api.UserDeckDeckDECK4ResponseData dto)
		{
			Init(dto != null ? dto.cards : null, c => c.main != null ? c.main.user_card_id : null, c => c.sub == null ? null : c.sub.Select(s => s.user_card_id));
		}

		public UserDeckInfo(Dalnomex.Api.UserDeckDeckDECK5ResponseData dto)
		{
			Init(dto != null ? dto.cards : null, c => c.main != null ? c.main.user_card_id : null, c => c.sub == null ? null : c.sub.Select(s => s.user_card_id));
		}

		public UserDeckInfo(Dalnomex.Api.UserDeckDeckDECK6ResponseData dto)
		{
			Init(dto != null ? dto.cards : null, c => c.main != null ? c.main.user_card_id : null, c => c.sub == null ? null : c.sub.Select(s => s.user_card_id));
		}

		public UserDeckInfo(Dalnomex.Api.UserDeckDeckDECK7ResponseData dto)
		{
			Init(dto != null ? dto.cards : null, c => c.main != null ? c.main.user_card_id : null, c => c.sub == null ? null : c.sub.Select(s => s.user_card_id));
		}

		public UserDeckInfo(Dalnomex.Api.UserDeckDeckDECK8ResponseData dto)
		{
			Init(dto != null ? dto.cards : null, c => c.main != null ? c.main.user_card_id : null, c => c.sub == null ? null : c.sub.Select(s => s.user_card_id));
		}

		public UserDeckInfo(Dalnomex.Api.UserDeckDeckDECK9ResponseData dto)
		{
			Init(dto != null ? dto.cards : null, c => c.main != null ? c.main.user_card_id : null, c => c.sub == null ? null : c.sub.Select(s => s.user_card_id));
		}

		public UserDeckInfo(Dalnomex.Api.UserDeckDeckDECK10ResponseData dto)
		{
			Init(dto != null ? dto.cards : null, c => c.main != null ? c.main.user_card_id : null, c => c.sub == null ? null : c.sub.Select(s => s.user_card_id));
		}

		private void Init<TCard>(TCard[] dtoCards, Func<TCard, string> mainId, Func<TCard, IEnumerable<string>> subIds)
		{
			// Always assigned first, so cards is never null; a null dto or a null card array
			// leaves it empty.
			cards = new List<UserDeckContentInfo>();
			if (dtoCards == null)
			{
				return;
			}
			var user = DalnomexDataManager.GetUser();
			foreach (var card in dtoCards)
			{
				var sub = new List<UserCardInfo>();
				var ids = subIds(card);
				if (ids != null)
				{
					foreach (var id in ids)
					{
						// A sub id that matches no player card is dropped, so a member can end up
						// with fewer subs than the answer lists.
						var subCard = user.GetUserCard(id);
						if (subCard != null)
						{
							sub.Add(subCard);
						}
					}
				}
				// The main card is added even when its lookup yields null, which keeps member
				// positions stable; a null id from the selector is passed to the lookup as is.
				cards.Add(new UserDeckContentInfo(user.GetUserCard(mainId(card)), sub));
			}
		}

		public List<UserDeckContentInfo> cards { get; private set; }

		/// <summary>
		/// Each member's main card with its total parameter and the part the deck adds.
		/// </summary>
		public List<Tuple<UserCardInfo, ParameterInfo, ParameterInfo>> GetCardParameters()
		{
			var list = new List<Tuple<UserCardInfo, ParameterInfo, ParameterInfo>>();
			foreach (var member in cards)
			{
				// Item1 of the pair goes into the tuple as the total and Item2 as the part the
				// deck adds, in that order.
				var parameters = UserDeckHelper.CalcParameter(member);
				list.Add(new Tuple<UserCardInfo, ParameterInfo, ParameterInfo>(member.main, parameters.Item1, parameters.Item2));
			}
			return list;
		}

		public UserCardInfo GetDeckLeaderInfo()
		{
			// Index 0 is the leader; an empty deck gives null instead of throwing.
			return cards.Count > 0 ? cards[0].main : null;
		}

		/// <summary>
		/// The character of the leader card, or null for an empty deck.
		/// </summary>
		public string GetDeckLeaderId()
		{
			var leader = GetDeckLeaderInfo();
			return leader != null && leader.masterCard != null ? leader.masterCard.characterId : null;
		}
	}
}
