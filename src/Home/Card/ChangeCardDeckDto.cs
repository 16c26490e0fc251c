/*
 * Editable copy of a user deck: ChangeCardDeckDto holds a list of ChangeCardDeckContentDto slots,
 * and each slot is a main card with a list of sub cards. The constructor and Compact both pad the
 * list with empty slots to at least four, so indexes 0 to 3 exist. Compact also moves filled slots
 * ahead of empty ones. GetMember on either class returns null past the end instead of throwing.
 * Slot 0 is treated as the leader.
 */
using TalsaRa;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Home.Card
{
	public class ChangeCardDeckDto
	{
		private List<ChangeCardDeckContentDto> deck = new List<ChangeCardDeckContentDto>();

		public GameEnum.DeckType deckType { get; private set; }

		public List<ChangeCardDeckContentDto> cards
		{
			get
			{
				return this.deck;
			}
			set
			{
				// The setter swaps in the list as given, with no padding to four slots.
				this.deck = value;
			}
		}

		public bool isChanged { get; set; }

		public ChangeCardDeckDto(GameEnum.DeckType deckType, Network.UserDeckInfo userDeck)
		{
			this.deckType = deckType;
			this.deck = new List<ChangeCardDeckContentDto>();
			foreach (var probCard in userDeck.cards)
			{
				this.deck.Add(new ChangeCardDeckContentDto(probCard));
			}
			// 4枠確保する
			for (int i = this.deck.Count; i < 4; i++)
			{
				this.deck.Add(new ChangeCardDeckContentDto());
			}
		}

		public ChangeCardDeckContentDto GetMember(int index)
		{
			// Returns null for an index at or beyond the count instead of throwing.
			return this.deck.Count <= index ? null : this.deck[index];
		}

		public void Compact()
		{
			var newDeck = new List<ChangeCardDeckContentDto>();
			foreach (var probCard in this.deck)
			{
				// Example: [A, empty, B, empty] becomes [A, B, empty, empty], with the filled
				// slots keeping their order.
				if (probCard == null || probCard.main == null)
				{
					continue;
				}
				newDeck.Add(probCard);
			}
			for (int i = newDeck.Count; i < 4; i++)
			{
				newDeck.Add(new ChangeCardDeckContentDto());
			}
			this.deck = newDeck;
		}

		/// <summary>
		/// Debug用
		/// </summary>
		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			this.deck.ForEach(deck =>
			{
				sb.Append("main:" + (deck == null || deck.main == null ? string.Empty : deck.main.cardId));
				sb.Append(" sub:[");
				if (deck != null && deck.sub != null)
				{
					deck.sub.ForEach((sub) =>
					{
						sb.Append(sub.cardId + ", ");
					});
				}
				sb.AppendLine("]");
			});
			return sb.ToString();
		}

		public void ChangeMember(int index1, int index2)
		{
			// Both indexes must be below the count, because the list indexer writes to them.
			ChangeCardDeckContentDto changeTarget = this.GetMember(index1);
			ChangeCardDeckContentDto exchange = this.GetMember(index2);
			this.deck[index1] = exchange;
			this.deck[index2] = changeTarget;
		}

		public bool HasLeader()
		{
			ChangeCardDeckContentDto leader = this.GetMember(0);
			// Slot 0 counts as a leader only when it has a main card.
			return leader != null && leader.main != null;
		}
	}

	public class ChangeCardDeckContentDto
	{
		public Network.UserCardInfo main { get; set; }

		public List<Network.UserCardInfo> sub { get; set; }

		public ChangeCardDeckContentDto()
		{
			this.sub = new List<Network.UserCardInfo>();
		}

		public ChangeCardDeckContentDto(Network.UserDeckContentInfo member)
		{
			this.sub = new List<Network.UserCardInfo>();
			// The main card is shared by reference, but the sub cards go into a new list, so later
			// edits here leave member.sub alone.
			this.main = member.main;
			if (member.sub != null)
			{
				foreach (var sub in member.sub)
				{
					this.sub.Add(sub);
				}
			}
		}

		public Network.ParameterInfo CalcTotalParameter()
		{
			return UserDeckHelper.CalcTotalParameter(this.main, this.sub, true);
		}

		public Network.ParameterInfo MainCardParameter()
		{
			// An empty slot gives a default ParameterInfo instead of null.
			return main != null ? this.main.GetParameter(false) : new Network.ParameterInfo();
		}

		public bool CanSetSub(int subIndex)
		{
			// Requires a main card. It is true only when the character has opened that sub
			// position and the index leaves no gap past the current count; with one sub, index 1
			// passes and index 2 does not.
			return main.userCharacter.isOpenSubcard[subIndex] && subIndex <= this.sub.Count;
		}

		public Network.UserCardInfo GetMember(int index)
		{
			return this.sub == null || this.sub.Count <= index ? null : this.sub[index];
		}

		public void Compact()
		{
			// Drops null entries and keeps the order; a null sub list becomes an empty one.
			var _sub = new List<Network.UserCardInfo>();
			if (this.sub != null)
			{
				foreach (var card in this.sub)
				{
					if (card == null)
					{
						continue;
					}
					_sub.Add(card);
				}
			}
			this.sub = _sub;
		}

		/// <summary>
		/// this型のCloneを作る
		/// </summary>
		public ChangeCardDeckContentDto CreateClone()
		{
			// The copy gets its own sub list, but it holds the same card objects as the original.
			ChangeCardDeckContentDto ret = new ChangeCardDeckContentDto();
			ret.main = this.main;
			foreach (var card in this.sub)
			{
				ret.sub.Add(card);
			}
			return ret;
		}
	}
}
