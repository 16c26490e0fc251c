/*
 * Builds a per-user deck table from a deck response. The first six decks are always loaded. Decks
 * seven to ten are added only when the response carries them with at least one card. The
 * constructor also records the highest loaded slot and the selected deck, which GetCurrentDeck
 * then looks up in the same dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Network
{
	public class UserAllDecksInfo
	{
		public UserAllDecksInfo( Dalnomex.Api.UserDeckDeckResponseData dto )
		{
			maxDeckType = GameEnum.DeckType.DECK6;
			userDecks = new Dictionary<GameEnum.DeckType, UserDeckInfo>();
			userDecks.Add( GameEnum.DeckType.DECK1, new UserDeckInfo( dto.DECK1 ) );
			userDecks.Add( GameEnum.DeckType.DECK2, new UserDeckInfo( dto.DECK2 ) );
			userDecks.Add( GameEnum.DeckType.DECK3, new UserDeckInfo( dto.DECK3 ) );
			userDecks.Add( GameEnum.DeckType.DECK4, new UserDeckInfo( dto.DECK4 ) );
			userDecks.Add( GameEnum.DeckType.DECK5, new UserDeckInfo( dto.DECK5 ) );
			userDecks.Add( GameEnum.DeckType.DECK6, new UserDeckInfo( dto.DECK6 ) );
			// Each optional slot is checked on its own, so gaps are possible: DECK8 can load
			// without DECK7. maxDeckType ends as the last present slot checked, so with DECK7 and
			// DECK9 present it becomes DECK9.
			if( dto.DECK7 != null && dto.DECK7.cards != null && dto.DECK7.cards.Length > 0 )
			{
				userDecks.Add( GameEnum.DeckType.DECK7, new UserDeckInfo( dto.DECK7 ) );
				maxDeckType = GameEnum.DeckType.DECK7;
			}
			if( dto.DECK8 != null && dto.DECK8.cards != null && dto.DECK8.cards.Length > 0 )
			{
				userDecks.Add( GameEnum.DeckType.DECK8, new UserDeckInfo( dto.DECK8 ) );
				maxDeckType = GameEnum.DeckType.DECK8;
			}
			if( dto.DECK9 != null && dto.DECK9.cards != null && dto.DECK9.cards.Length > 0 )
			{
				userDecks.Add( GameEnum.DeckType.DECK9, new UserDeckInfo( dto.DECK9 ) );
				maxDeckType = GameEnum.DeckType.DECK9;
			}
			if( dto.DECK10 != null && dto.DECK10.cards != null && dto.DECK10.cards.Length > 0 )
			{
				userDecks.Add( GameEnum.DeckType.DECK10, new UserDeckInfo( dto.DECK10 ) );
				maxDeckType = GameEnum.DeckType.DECK10;
			}
			// An empty or missing selection falls back to DECK1, which the constructor always
			// adds.
			if (!string.IsNullOrEmpty (dto.current)) {
				this.currentDeck = GameEnumExtend.Parse<GameEnum.DeckType> (dto.current);
			} else {
				this.currentDeck = GameEnum.DeckType.DECK1;
			}
		}
		
		private Dalnomex.Api.UserDeckDeckResponseData dto { get; set; }

		public Dictionary<GameEnum.DeckType, UserDeckInfo> userDecks { get; private set; }
		public GameEnum.DeckType currentDeck { get; private set; }
		public GameEnum.DeckType maxDeckType { get; private set; }

		public UserDeckInfo GetCurrentDeck ()
		{
			// Throws KeyNotFoundException when currentDeck names an optional slot that was skipped
			// for having no cards.
			return this.userDecks [this.currentDeck];
		}
		public string GetFirstDeckLeaderId() {
			// Any non-empty table holds DECK1, because the constructor always adds it before the
			// optional slots.
			if ( userDecks != null && userDecks.Count > 0 )
			{
				return userDecks[GameEnum.DeckType.DECK1].GetDeckLeaderId();
			}
			return null;
		}
		public UserCardInfo GetFirstDeckLeaderInfo() {
			if ( userDecks != null && userDecks.Count > 0 )
			{
				return userDecks[GameEnum.DeckType.DECK1].GetDeckLeaderInfo();
			}
			return null;
		}
	}
}
